/*
 * Parses one raw log-file buffer into FileID, ChannelCount and Rows. Every rejection returns false
 * before any property is set, so a failed BuildData leaves the results of the previous parse in
 * place.
 */
using MelneLor.Interop;
using System;
using System.Collections.Generic;

namespace EvbevioLogData.Data
{
    /// <summary>
    /// One log file as the device sends it (little-endian): FileID u16, channel count u16, then
    /// rows of one Int16 sample per channel.
    /// </summary>
    public class LogFileData
    {
        public int FileID { get; private set; }
        public int ChannelCount { get; private set; }
        public List<short[]> Rows { get; } = new List<short[]>();

        public LogFileData(IProgressCallback callback)
        {
        }

        public bool BuildData(byte[] byDatas, int nLen)
        {
            if (byDatas == null || nLen < 4 || byDatas.Length < nLen)
            {
                return false;
            }
            int nChannels = BitConverter.ToUInt16(byDatas, 2);
            // The bytes after the 4-byte header must split into whole rows of 2 × nChannels bytes.
            // For example, with 3 channels, nLen 16 leaves 12 bytes and gives 2 rows, while nLen
            // 15 is rejected. A count of zero is refused before the modulo is taken.
            if (nChannels == 0 || (nLen - 4) % (2 * nChannels) != 0)
            {
                return false;
            }
            FileID = BitConverter.ToUInt16(byDatas, 0);
            ChannelCount = nChannels;
            // Clearing first makes a repeated BuildData replace the rows instead of appending to
            // them.
            Rows.Clear();
            for (int nPos = 4; nPos < nLen; nPos += 2 * nChannels)
            {
                short[] row = new short[nChannels];
                for (int i = 0; i < nChannels; i++)
                {
                    row[i] = BitConverter.ToInt16(byDatas, nPos + 2 * i);
                }
                Rows.Add(row);
            }
            return true;
        }
    }
}
