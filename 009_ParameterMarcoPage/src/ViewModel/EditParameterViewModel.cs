/*
 * Presents one EditUserVariableModel to the editing view: the text getters read fields of its
 * Param and return "" when the model or Param is null. Edits climb the parent chain, expecting
 * Parent to be an EditGroupViewModel whose Parent is a VariableListViewModel. Selecting an entry
 * counts against that list's MaxCount. A new value is range-checked against limits the list can
 * resolve, then the list adjusts its protect range, and integer values of control variables go to
 * the group. GetDriverValue and SetDriverValue convert between the text value and a UInt16 raw
 * value scaled by 10 to the power of Param.Precision.
 */
using ParameterMarcoPage.Model;
using System;

namespace ParameterMarcoPage.ViewModel
{
    public class EditParameterViewModel : ViewModelBase
    {
        /// <summary>
        /// 父控件
        /// </summary>
        private readonly ViewModelBase _parent;

        /// <summary>
        /// Backs IsReadFromDevice only; it is neither read from nor written to
        /// VariableModel.IsReadFormDevice.
        /// </summary>
        private bool _isReadFormDevice;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="variable"></param>
        public EditParameterViewModel(ViewModelBase parent, EditUserVariableModel variable)
        {
            _parent = parent;

            // A null variable leaves VariableModel null, so the getters return their fallbacks: ""
            // for text, and true for IsEnableChange and IsSelected.
            if (variable != null)
            {
                VariableModel = variable;
            }
        }

        #region Restore

        #region Property name constants

        /// <summary>
        /// Property names raised through OnPropertyChanged so bound views know which value to
        /// reread.
        /// </summary>
        private static class PropertyName
        {
            public const string Funcode = "Funcode";
            public const string FuncodeName = "FuncodeName";
            public const string IsSelected = "IsSelected";
            public const string IsReadFromDevice = "IsReadFromDevice";
            public const string IsEnable = "IsEnable";
            public const string Value = "Value";
        }

        #endregion // Property name constants
        #endregion
        public string DefaultValue
        {
            get
            {
                if (VariableModel != null && VariableModel.Param != null)
                {
                    return VariableModel.Param.DefaultValue;
                }
                return "";
            }
        }

        public string MinValue
        {
            get
            {
                if (VariableModel != null && VariableModel.Param != null)
                {
                    return VariableModel.Param.MinimumValue;
                }
                return "";
            }
        }

        public string MaxValue
        {
            get
            {
                if (VariableModel != null && VariableModel.Param != null)
                {
                    return VariableModel.Param.MaximumValue;
                }
                return "";
            }
        }

        public string Unit
        {
            get
            {
                if (VariableModel != null && VariableModel.Param != null)
                {
                    return VariableModel.Param.Unit;
                }
                return "";
            }
        }

        public string ModifyType
        {
            get
            {
                if (VariableModel != null && VariableModel.Param != null)
                {
                    return VariableModel.Param.ModifyType;
                }
                return "";
            }
        }

        public string ShowType
        {
            get
            {
                if (VariableModel != null && VariableModel.Param != null)
                {
                    return VariableModel.Param.ShowType;
                }
                return "";
            }
        }

        public string Address
        {
            get
            {
                if (VariableModel != null && VariableModel.Param != null)
                {

                    // Convert.ToString with base 16 gives lowercase hex without padding, e.g.
                    // Address 255 becomes "0xff" and 8193 becomes "0x2001".
                    return "0x" + Convert.ToString(VariableModel.Param.Address, 16);
                }
                return "";
            }
        }

        public ViewModelBase Parent
        {
            get { return _parent; }
        }

        public string Funcode
        {
            get
            {
                if (VariableModel != null && VariableModel.Param != null)
                {
                    return VariableModel.Param.ID;
                }
                return "";

            }
        }

        public string FuncodeName
        {
            get
            {
                if (VariableModel != null && VariableModel.Param != null)
                {
                    return VariableModel.Param.Name;
                }
                return "";

            }
        }

        /// <summary>
        /// True when there is no model or Param. Otherwise it is the model's flag, which
        /// InitEditVariables clears for control variables and InitMotorVariables clears for every
        /// motor-macro entry.
        /// </summary>
        public bool IsEnableChange
        {
            get
            {
                if (VariableModel == null || VariableModel.Param == null)
                {
                    return true;
                }
                else
                {
                    return VariableModel.IsEnableChange;
                }
            }
            set
            {
                // The setter raises no change notification and needs a non-null VariableModel.
                VariableModel.IsEnableChange = value;
            }
        }
        public bool IsSelected
        {
            get
            {
                if (VariableModel == null || VariableModel.Param == null)
                {
                    return true;
                }
                else
                {
                    return VariableModel.IsChoose;
                }
            }
            set
            {
                // Ignored when the value is unchanged or when IsEnableChange locks the entry.
                if (IsSelected == value || (IsEnableChange == false))
                {
                    return;
                }
                if (VariableModel != null && VariableModel.Param != null)
                {
                    VariableModel.IsChoose = value;
                }
                // The selection count is kept only when the parent chain is an EditGroupViewModel
                // under a VariableListViewModel; otherwise only IsChoose changes.
                var group = Parent as EditGroupViewModel;

                if (group != null)
                {
                    var list = group.Parent as VariableListViewModel;
                    if (list != null)
                    {
                        if (value)
                        {
                            // Selecting takes a slot in the list's SelectCount first and gives it
                            // back when the count passes MaxCount. With MaxCount 20 and
                            // SelectCount 20, the count goes to 21, drops back to 20 and IsChoose
                            // is reset to false.
                            list.SelectCount++;
                            if (list.SelectCount > list.MaxCount)
                            {
                                VariableModel.IsChoose = false;
                                list.SelectCount--;
                            }
                        }
                        else
                        {
                            list.SelectCount--;
                        }
                    }
                }
                // Raised even after a refused selection, so the bound check box rereads IsSelected
                // and shows it cleared.
                OnPropertyChanged(PropertyName.IsSelected);
            }
        }

        public bool IsReadFromDevice
        {
            get
            {
                return this._isReadFormDevice;
            }
            set
            {
                if (this._isReadFormDevice == value)
                {
                    return;
                }
                this._isReadFormDevice = value;

                OnPropertyChanged(PropertyName.IsReadFromDevice);
            }
        }

        /// <summary>
        /// 当前值，单位单位1。以此为基准，其他单位皆由此推导出来。
        /// 无小数点后的小数，不用乘以basicNumber
        /// </summary>
        public string Value
        {
            get
            {
                if (VariableModel != null && VariableModel.Param != null)
                {
                    // CurValue is the stored text; MarcoFileParse fills it from the variable's
                    // default value or from a macro file.
                    return VariableModel.CurValue;
                }
                return "";
                
            }
            set 
            { 
                // Blank input, or an entry without model or Param, stores nothing; the
                // notification at the end still makes the view reread the old value.
                if (VariableModel != null && VariableModel.Param != null && value.Trim() != "")
                {
                    // A rejected value raises the notification so the edit box reverts to the
                    // stored CurValue.
                    if (OutOfRange(value))
                    {
                        OnPropertyChanged(PropertyName.Value);
                        return;
                    }
                    // The list's protect range is adjusted before the new value is stored.
                    AdjustProtectRange(value);
                    VariableModel.CurValue = value;
                    if (VariableModel != null && VariableModel.IsControlVariable)
                    {
                        var group = Parent as EditGroupViewModel;
                        if (group != null)
                        {
                            try
                            {
                                // Only text that round-trips through int goes to the group. "5"
                                // gives 5; "05" and " 5" parse but print as "5", so they are not
                                // passed; "5.0" throws and lands in the catch.
                                int dec = Int32.Parse(value);
                                if(dec.ToString().Equals(value))
                                {
                                    group.UpdateProperty(VariableModel.Param.ID, dec );
                                }

                            }
                            catch (Exception e)
                            {
                                // A failed parse only raises the notification; the value stored
                                // above stays.
                                OnPropertyChanged(PropertyName.Value);
                            }
                        }
                    }
                }
                OnPropertyChanged(PropertyName.Value);

            }
        }
        /// <summary>
        /// 获取驱动值
        /// </summary>
        /// <returns></returns>
        public UInt16 GetDriverValue()
        {
            // Scales the text value by 10 to the power of Precision and rounds, e.g. "12.5" with
            // Precision 1 gives 125. Math.Round rounds halves to even, so "0.25" with Precision 1
            // gives 2. The cast through Int32 keeps the low 16 bits in the default unchecked
            // context, so -1 becomes 65535. Any parse or lookup failure, such as an empty Value,
            // returns 0.
            try
            {
                double dTempCurrVale = System.Double.Parse(Value);
                double dbasic = System.Math.Pow(10, this.Param.Precision);
                return (UInt16)(Int32)Math.Round(dTempCurrVale * dbasic);

            }
            catch (Exception ex)
            {
                return 0;
            }
        }
        /// <summary>
        /// 设置驱动值
        /// </summary>
        /// <param name="dDriverValue"></param>
        public void SetDriverValue(UInt16 dDriverValue)
        {
            // Reverse of GetDriverValue: 125 with Precision 1 gives "12.5". That text goes through
            // the Value setter, with its range check, protect-range adjustment and group update.
            // Exceptions are swallowed.
            try
            {
                double dbasic = System.Math.Pow(10, this.Param.Precision);
                double dction = (double)dDriverValue / dbasic;
                Value = dction.ToString();
            }
            catch (Exception ex)
            {
            }
        }


        public CustomModel.Variable Param
        {
            get 
            {
                // Shortcut to VariableModel.Param; null when no model is set.
                if (VariableModel != null)
                    return VariableModel.Param;
                else
                    return null;
            }
        }

        public EditUserVariableModel VariableModel
        {
            get
            {
                return _variableModel;
            }
            // Plain setter: replacing the model raises no notification, so bound views keep the
            // old values until some property is raised.
            set
            {
                _variableModel = value;
            }
        }
        private EditUserVariableModel _variableModel;

        /// <summary>
        /// Passes this entry's Funcode and the new text to
        /// VariableListViewModel.AdjustProtectRange. It does nothing outside that parent chain and
        /// always returns true.
        /// </summary>
        private bool AdjustProtectRange(string strValue)
        {
            var group = Parent as EditGroupViewModel;
            if (group != null)
            {
                var model = group.Parent as VariableListViewModel;
                if (model != null)
                {
                    model.AdjustProtectRange(Funcode, strValue);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true to reject. Non-numeric text is always rejected; a number is accepted only
        /// within the inclusive bounds.
        /// </summary>
        private bool OutOfRange(string strValue)
        {
            double dValue =0;
            if (Double.TryParse(strValue, out dValue))
            {
                double dMin = double.MinValue;
                double dMax = double.MaxValue;
                // A limit that is not a number is treated as a reference that the list resolves
                // through findValue. If that also fails, or there is no list, that side is
                // unbounded. For example, a MaxValue that resolves to "500" accepts "500" and
                // rejects "600".
                if (!Double.TryParse(MinValue, out dMin))
                {
                    // The reset is needed because a failed TryParse sets its out value to 0, which
                    // would otherwise become the limit.
                    dMin = double.MinValue;
                    var group = Parent as EditGroupViewModel;
                    if (group != null)
                    {
                        var model = group.Parent as VariableListViewModel;
                        if (model != null)
                        {
                            if (!Double.TryParse(model.findValue(MinValue), out dMin))
                            {
                                dMin = double.MinValue;
                            }
                        }
                    }
                    else
                    {
                        dMin = double.MinValue;
                    }
                }
                if (!Double.TryParse(MaxValue, out dMax))
                {
                    dMax = double.MaxValue;
                    var group = Parent as EditGroupViewModel;
                    if (group != null)
                    {
                        var model = group.Parent as VariableListViewModel;
                        if (model != null)
                        {
                            if (!Double.TryParse(model.findValue(MaxValue), out dMax))
                            {
                                dMax = double.MaxValue;
                            }
                        }
                    }
                    else
                    {
                        dMax = double.MaxValue;
                    }
                }

                if (dValue >= dMin && dValue <= dMax)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
