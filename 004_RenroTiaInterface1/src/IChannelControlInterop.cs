/*
 * Declares a two-method contract, with no implementation, keyed by module identifier and channel
 * index.
 */
namespace RenroTia.Interface1
{
    public interface IChannelControlInterop
    {
        bool OnSelect(string moduleId, int channelIndex);
        bool OnUnSelect(string moduleId, int channelIndex);
    }
}
