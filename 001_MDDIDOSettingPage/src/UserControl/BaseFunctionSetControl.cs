using System.ComponentModel;
using ObsaTix.Interface;

namespace MDDIDOSettingPage.UserControl
{
    /// <summary>
    /// Chooses the function of one terminal among the items of its function variable, and writes
    /// the choice to the drive.
    /// </summary>
    public class BaseFunctionSetControl : BaseUserControl
    {
        protected IVariableInterop _interOp;
        private int _selVal;
        private BindingList<VariableItem_Iner> _didoFunctions;

        public string Guid { get; set; }
        public string FuncAddr { get; set; }
        public string Channel { get; set; }
        public VariableInfo_Iner FuncitonVar { get; set; }

        public BindingList<VariableItem_Iner> DIDOFunctions
        {
            get { return _didoFunctions; }
            set
            {
                _didoFunctions = value;
                OnPropertyChanged("DIDOFunctions");
            }
        }

        /// <summary>
        /// Name of the chosen function, or "" when none is chosen.
        /// </summary>
        public string FunctionName
        {
            get { return DIDOFunctions == null || SelVal < 0 || SelVal >= DIDOFunctions.Count ? "" : DIDOFunctions[SelVal].ItemName; }
        }

        /// <summary>
        /// Index of the chosen item in DIDOFunctions.
        /// </summary>
        public int SelVal
        {
            get { return _selVal; }
            set
            {
                _selVal = value;
                OnPropertyChanged("SelVal");
            }
        }

        /// <summary>
        /// Selects the item whose value is the given function value; an unknown value changes nothing.
        /// </summary>
        public void SetFuncVal(double value)
        {
            for (int i = 0; i < DIDOFunctions.Count; i++)
            {
                if (DIDOFunctions[i].ItemVal == value)
                {
                    SelVal = i;
                    return;
                }
            }
        }

        public bool DownLoad()
        {
            if (_interOp == null || DIDOFunctions == null || SelVal < 0 || SelVal >= DIDOFunctions.Count)
            {
                return false;
            }
            return _interOp.WriteVarDl(Guid, FuncAddr, DIDOFunctions[SelVal].ItemVal);
        }
    }
}
