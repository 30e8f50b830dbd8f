using System;

namespace MDDIDOSettingPage.Mode
{
    /// <summary>
    /// One row of the function table: the function a terminal, given by card and channel, has. Rows
    /// sort by card, then channel.
    /// </summary>
    public class DIDOBingdingRecord : IComparable<DIDOBingdingRecord>
    {
        public string CardIndex { get; set; }
        public string Channel { get; set; }
        public string FunctionName { get; set; }

        public int CompareTo(DIDOBingdingRecord other)
        {
            int result = string.CompareOrdinal(CardIndex, other.CardIndex);
            return result != 0 ? result : string.CompareOrdinal(Channel, other.Channel);
        }
    }
}
