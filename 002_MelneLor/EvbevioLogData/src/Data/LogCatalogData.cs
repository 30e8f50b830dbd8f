using MelneLor.Interop;
using System;
using System.Text;

namespace EvbevioLogData.Data
{
    /// <summary>
    /// One catalog record as the device sends it (little-endian): FileID u16, year u16, month,
    /// day, hour, minute, second, event flags u16 (bit i-1 set when event type i occurred), then
    /// the sub-device name in ASCII.
    /// </summary>
    public class LogCatalogData
    {
        public ushort FileID { get; private set; }
        public DateTime DateTime { get; private set; }
        public ushort EventFlags { get; private set; }
        public string SubType { get; private set; }

        public LogCatalogData(IProgressCallback callback)
        {
        }

        public bool BuildData(byte[] byDatas, int nLen)
        {
            if (byDatas == null || nLen < 11 || byDatas.Length < nLen)
            {
                return false;
            }
            try
            {
                DateTime = new DateTime(BitConverter.ToUInt16(byDatas, 2), byDatas[4], byDatas[5], byDatas[6], byDatas[7], byDatas[8]);
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
            FileID = BitConverter.ToUInt16(byDatas, 0);
            EventFlags = BitConverter.ToUInt16(byDatas, 9);
            SubType = Encoding.ASCII.GetString(byDatas, 11, nLen - 11).TrimEnd('\0');
            return true;
        }
    }
}
