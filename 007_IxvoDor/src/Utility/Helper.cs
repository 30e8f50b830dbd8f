/*
 * Maps channel modes between their integer index and their text in StaticData.ModeList in both
 * directions, so a pulldown choice can become a mode number and back.
 */
using System;
using System.Linq;

namespace IxvoDor.Utility
{
    ////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    public static class Helper
    {
        public static string ConvertModeToString(int mode)
        {
            // Any index outside the list, such as -1 or 6 with the six entries, gives an empty
            // string.
            if (mode<0 || mode>= Utility.StaticData.ModeList.Count)
            {
                return String.Empty;
            }
            return Utility.StaticData.ModeList[mode];
        }
        public static int ConvertStringToMode(string modeString)
        {
            int count = 0;
            foreach (string str in Utility.StaticData.ModeList)
            {
                if (str == modeString)
                {
                    return count;
                }
                count++;
            }
            // An unmatched string falls back to 0, so it cannot be told apart from a match on the
            // first entry.
            return 0;
        }
    }
}
