/*
 * Shows a title and a numeric reading formatted by a NormalFunctionAddr. SetAddr stores the
 * address and sets VariableId to its address text. UpdateValue then parses each incoming string as
 * a double and displays whatever text the address object produces for it.
 */
using DIDOSettingPage.Mode;
using ObsaTix.Utility;
using System.Windows;
using System.Windows.Controls;

namespace MDDIDOSettingPage.UserControl
{
    public partial class ValueViewControl : BaseUserControl
    {
        private NormalFunctionAddr _normalFunctionAddr;

        public ValueViewControl()
        {
            InitializeComponent();
            this.DataContext = this;

            Loaded += (object sender, RoutedEventArgs args) =>
            {
                _didoManageControl = Helper.FindVisualParent<DidoManageControl>(this);
            };

        }

        public void SetTitle(string strTitle)
        {
            TitleLable.Text = strTitle;
        }

        public void SetAddr(NormalFunctionAddr normalFunctionAddr)
        {
            _normalFunctionAddr = normalFunctionAddr;
            VariableId = normalFunctionAddr.FuncAddr.ToString();
        }


  
        public void SetValue(string strValue)
        {
            ValueLable.Text = strValue;
        }

        public string Title
        { 
            set { this.TitleLable.Text = value; }
        }

        public string Value
        {
            set { this.ValueLable.Text = value; }
        }

        public override void UpdateValue(string value)
        {
            // double.Parse follows the current culture and throws FormatException on non-numeric
            // text; SetAddr must have run first, or _normalFunctionAddr is null.
            Value = _normalFunctionAddr.GetValue(double.Parse(value));         
        }
    }
}
