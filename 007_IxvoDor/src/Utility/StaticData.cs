/*
 * Holds the fixed list of channel mode strings for a pulldown; each entry's position is its mode
 * number, which Helper converts to and from text.
 */
using System.Collections.Generic;

namespace IxvoDor.Utility
{
    ////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    public static class StaticData
    {
        /// <summary>
        /// プルダウン選択リスト
        /// </summary>
        private static IList<string> _modeList;
        public static IList<string> ModeList
        {
            get
            {
                // Built on the first read and kept, so every later read returns the same list
                // instance. The order of the entries fixes the mode numbers, so reordering them
                // changes what a stored mode number means.
                if (_modeList == null)
                {
                    _modeList = new List<string>()
                    {
                        "CH1:16 CH2:16 CH3:16 CH4:16",
                        "CH1:32 CH2:------ CH3:16 CH4:16",
                        "CH1:32 CH2:------ CH3:32 CH4:------",
                        "CH1:16 CH2:------ CH3:------ CH4:------",
                        "CH1:32 CH2:------ CH3:------ CH4:------",
                        "CH1:32 CH2:32 CH3:32 CH4:32",
                    };
                }
                return _modeList;
            }
        }
    }
}
