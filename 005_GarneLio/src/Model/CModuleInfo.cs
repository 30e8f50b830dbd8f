/*
 * Holds two strings for a module, CurrentMDS and CurrentCDS, as a settable record that
 * MainViewModel.GetModuleInfo returns from the interop.
 */
using System;

namespace GarneLio.Model
{
    public class CModuleInfo
    {
        private string _CurrentMDS;
        private string _CurrentCDS;
        /// <summary>
        /// Both start as empty strings, not null.
        /// </summary>
        public CModuleInfo()
        {
            _CurrentMDS = "";
            _CurrentCDS = "";
        }
        public String CurrentMDS
        {
            get
            {
                return _CurrentMDS;
            }
            set
            {
                _CurrentMDS = value;
            }
        }
        public String CurrentCDS
        {
            get
            {
                return _CurrentCDS;
            }
            set
            {
                _CurrentCDS = value;
            }
        }
    }
}
