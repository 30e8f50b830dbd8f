/*
 * Two WPF user controls bind to themselves and, once loaded, find their enclosing PageView,
 * through which they write and read one variable keyed by VariableId, which SetAddr sets from a
 * function address. SliderCheckBox turns a polled value into its Enable flag (1 gives false,
 * anything else true), and when clicked it writes 0 if checked or 1 if unchecked, then asks for
 * the value to be read back. ValueViewControl shows polled values only while its input box is
 * unfocused, and when focus leaves it writes the typed number. SetAddr has to run before a write
 * so that VariableId holds the address.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DIDOSettingPage.Mode;
using ObsaTix.BaseControl;
using ObsaTix.Utility;
using ObsaTix.View;

namespace MDStunePage.UserControl
{
    /// <summary>
    /// Check box that writes 0 when checked and 1 when unchecked
    /// </summary>
    public partial class SliderCheckBox : BaseUserControl
    {
        /// <summary>
        /// Tip is a dependency property, so XAML bindings see its changes without
        /// OnPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty TipProperty = DependencyProperty.Register("Tip", typeof(string),
           typeof(SliderCheckBox), new PropertyMetadata(null));
        private string       _tip         = "Tip";
        private bool         _enable      = false;
        private NormalFunctionAddr _normalFunctionAddr         = null;
        protected PageView   _pageView    = null;

        public SliderCheckBox()
        {
            InitializeComponent();
            // Binding to itself lets the XAML reach Tip and Enable directly.
            this.DataContext = this;
            this.Loaded += new RoutedEventHandler((sender, args) =>
            {
                // The parent lookup waits for Loaded because the control is not in the visual tree
                // before then; until it runs, _pageView is null and clicks write nothing.
                _pageView = Helper.FindVisualParent<PageView>(this);
            });
        }

        public void SetTip(string strTitle)
        {
            Tip = strTitle;
        }

        public void SetAddr(NormalFunctionAddr normalFunctionAddr)
        {
            _normalFunctionAddr = normalFunctionAddr;
            // VariableId is the address as text, so a FuncAddr of 4096 becomes "4096", the key for
            // every write and read.
            this.VariableId     = normalFunctionAddr.FuncAddr.ToString();
        }

        public override void UpdateValue(string value)
        {
            // The text is parsed as a number, so "1" and "1.0" both clear Enable while "0" or "2"
            // set it; text that is not a number makes double.Parse throw.
            if (double.Parse(value) == 1)
            {
                Enable = false;
            }
            else
            {
                Enable = true;
            }
        }

        public string Tip
        {
            get { return this.GetValue(TipProperty) as string; }
            set
            {
                // Skips SetValue when the text is unchanged.
                if (!string.Equals(Tip, value))
                {
                    SetValue(TipProperty, value);
                }
            }
        }


        public bool Enable
        {
            get
            {
                return this._enable;
            }
            set
            {
                // Notifies only on a real change, so repeated polls of the same value do not
                // refresh bindings.
                if(!_enable.Equals(value))
                {
                    _enable = value;
                    OnPropertyChanged("Enable");

                }
            }
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if(_pageView != null)
            {
                // The mapping is inverted: checked writes 0 and unchecked writes 1, matching
                // UpdateValue, where 1 means not enabled.
                if (CheckBox.IsChecked == true)
                {
                    _pageView.WriteVarDl(this.VariableId, 0);
                    // Reading right after the write brings the stored value back through
                    // UpdateValue.
                    _pageView.ReadVarDl(this.VariableId);
                }
                else
                {
                    _pageView.WriteVarDl(this.VariableId, 1);
                    _pageView.ReadVarDl(this.VariableId);
                }
            }
        }
    }

    /// <summary>
    /// value view control
    /// </summary>
    public partial class ValueViewControl : BaseUserControl
    {
        public static readonly DependencyProperty TipProperty = DependencyProperty.Register("Tip", typeof(string),
      typeof(ValueViewControl), new PropertyMetadata(null));
        public static readonly DependencyProperty EnableInputProperty = DependencyProperty.Register("EnableInput", typeof(bool),
      typeof(ValueViewControl), new PropertyMetadata(true));

        public bool EnableInput
        {
            get{ return (bool)GetValue(EnableInputProperty); }
            set{ SetValue(EnableInputProperty, value); }
        }

        /// <summary>
        /// True while the input box has focus, so polled updates do not overwrite what the user is
        /// typing.
        /// </summary>
        bool _focusFlag     = false;

        private string _unit = "Unit";
        private string _tip = "Tip";
        private string _value = "Value";
        private bool _enable = true;

        private NormalFunctionAddr     _normalFunctionAddr  = null;
        protected PageView  _pageView   = null;

        public ValueViewControl()
        {
            InitializeComponent();
            this.DataContext = this;
            this.Loaded += new RoutedEventHandler((sender, args) =>
            {
                _pageView = Helper.FindVisualParent<PageView>(this);
            });
        }

        public void SetTip(string strTitle)
        {
            Tip = strTitle;
        }

        public void SetAddr(NormalFunctionAddr normalFunctionAddr)
        {
            _normalFunctionAddr = normalFunctionAddr;
            this.VariableId     = normalFunctionAddr.FuncAddr.ToString();
        }

        public void SetValue(string strValue)
        {
            // Writes the field directly, so bound views get no change notice, unlike the Value
            // setter.
            _value = strValue;
        }

        public override void UpdateValue(string value)
        {
            // Updates that arrive during editing are dropped, not queued; the box catches up with
            // the next update after focus leaves.
            if (!_focusFlag)
            {
                Value = value;
            }
        }
        
        public string Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        public string Tip
        {
            get { return this.GetValue(TipProperty) as string; }
            set
            {
                if (!string.Equals(Tip, value))
                {
                    SetValue(TipProperty, value);
                }
            }
        }

        public string Value
        {
            get
            {
                return this._value;
            }
            set
            {
                // Raises "Value" only when the text differs from the current one.
                if (!Value.Equals(value))
                {
                    _value = value;
                    OnPropertyChanged("Value");

                }
            }
        }

        public bool Enable2
        {
            get
            {
                return this._enable;
            }
            set
            {
                if (!_enable.Equals(value))
                {
                    _enable = value;
                    OnPropertyChanged("Enable2");

                }
            }
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                double number = 0;
                // Text that does not parse, such as "abc", writes nothing and leaves Value as it
                // was; "2.5" writes 2.5 and shows "2.5".
                if (Double.TryParse(InputBox.Text, out number))
                {
                    _pageView.WriteVarDl(this.VariableId, number);
                    Value = number.ToString();
                }
            }
            catch(Exception except)
            {
                Console.WriteLine(except.Message);
                _focusFlag = false;
            }

            // The flag is cleared on every path, so polling resumes once editing ends.
            _focusFlag = false;
        }

        private void OnGetFocus(object sender, RoutedEventArgs e)
        {
            _focusFlag = true;
        }
    }
}
