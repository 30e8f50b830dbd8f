/*
 * Checks that each mode name in StaticData.ModeList converts to its index and back. An index
 * outside the list gives an empty string, and an unknown name gives mode 0.
 */
using IxvoDor.Utility;
using Xunit;

public class IxvoDorTests
{
    [Fact]
    public void ChannelModeRoundTripsAndUnknownValuesFallBack()
    {
        for (int mode = 0; mode < StaticData.ModeList.Count; mode++)
        {
            Assert.Equal(mode, Helper.ConvertStringToMode(Helper.ConvertModeToString(mode)));
        }
        Assert.Equal(string.Empty, Helper.ConvertModeToString(-1));
        Assert.Equal(string.Empty, Helper.ConvertModeToString(StaticData.ModeList.Count));
        Assert.Equal(0, Helper.ConvertStringToMode("no such mode"));
    }
}
