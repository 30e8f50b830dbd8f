/*
 * Draws three labels with two lines, of which exactly one is visible, driven by a value read
 * through a DigitalFunctionAddr. SetAddr must run before UpdateValue. UpdateValue turns the
 * incoming string into an int, asks the stored address object for a bool and shows TCLine for true
 * or TBLine for false.
 */
using DIDOSettingPage.Mode;
using ObsaTix.Utility;
using System.Windows;
using System.Windows.Controls;

namespace MDDIDOSettingPage.UserControl
{
    /// <summary>
    /// 设计多维输入输出的PLC接口
    /// </summary>
    public partial class DimensionDigitControl : BaseUserControl
    {
        private DigitalFunctionAddr _DigitalFunctionAddr;

        public DimensionDigitControl()
        {            
            InitializeComponent();
            this.DataContext = this; 
            Loaded += (object sender, RoutedEventArgs args) =>
            {
                // The enclosing DidoManageControl is looked up only once loaded, since before that
                // the control has no visual parent to search.
                _didoManageControl = Helper.FindVisualParent<DidoManageControl>(this);
            };            
        }

        public void SetAddr(DigitalFunctionAddr DigitalFunctionAddr)
        {
            _DigitalFunctionAddr = DigitalFunctionAddr;
            // VariableId is the address as decimal text, e.g. FuncAddr 12 gives "12".
            VariableId = DigitalFunctionAddr.FuncAddr.ToString();
        }

        public void SetLable(string strTA,string strTB,string strTC)
        {
            this.TA.Text = strTA;
            this.TB.Text = strTB;
            this.TC.Text = strTC;
        }

  
        public void SetValue(bool bValue)
        {
            if (bValue == true)
            {                
                this.TCLine.Visibility = Visibility.Visible;
                this.TBLine.Visibility = Visibility.Collapsed;              
            }
            else
            {
                this.TCLine.Visibility = Visibility.Collapsed;
                this.TBLine.Visibility = Visibility.Visible;
            }
        }



        public override void UpdateValue(string value)
        {
            // The value is parsed with int.Parse, so it must be a decimal integer string; text
            // such as "0x1F" throws FormatException.
            SetValue(_DigitalFunctionAddr.GetValue(int.Parse(value)));
        }
    }
}
