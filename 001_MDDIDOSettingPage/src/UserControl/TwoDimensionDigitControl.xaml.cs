/*
 * Shows two independent lines, TBLine and TCLine, beneath three labels. Each line is driven by its
 * own DigitalFunctionAddr, read from the same incoming value. SetAddr ties the control's
 * VariableId to the first address only. The second address may be null, in which case TCLine stays
 * hidden. Unlike DimensionDigitControl, both lines can be visible or hidden at once.
 */
using DIDOSettingPage.Mode;
using ObsaTix.Utility;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MDDIDOSettingPage.UserControl
{
    /// <summary>
    /// 设计多维输入输出的PLC接口
    /// </summary>
    public partial class TwoDimensionDigitControl : BaseUserControl
    {
        private DigitalFunctionAddr _DigitalFunctionAddr1;
        private DigitalFunctionAddr _DigitalFunctionAddr2;
        public TwoDimensionDigitControl()
        {            
            InitializeComponent();
            this.DataContext = this;  
            Loaded += (object sender, RoutedEventArgs args) =>
            {
                _didoManageControl = Helper.FindVisualParent<DidoManageControl>(this);
            };
        }

        public void SetAddr(DigitalFunctionAddr DigitalFunctionAddr1,DigitalFunctionAddr DigitalFunctionAddr2)
        {
            _DigitalFunctionAddr1 = DigitalFunctionAddr1;
            _DigitalFunctionAddr2 = DigitalFunctionAddr2;
            // Only the first address decides which variable id the control reports.
            VariableId = DigitalFunctionAddr1.FuncAddr.ToString();
        }

        public void SetLable(string strTA, string strTB, string strTC)
        {
            this.TA.Text = strTA;
            this.TB.Text = strTB;
            this.TC.Text = strTC;
        }

  
        public void SetLine1Value(bool bValue)
        {
            if (bValue == true)
            {
                this.TBLine.Visibility = Visibility.Visible;
            }
            else
            {
                this.TBLine.Visibility = Visibility.Collapsed;
            }
        }
       
        public void SetLine2Value(bool bValue)
        {
            if (bValue == true)
            {
                this.TCLine.Visibility = Visibility.Visible;
            }
            else
            {
                this.TCLine.Visibility = Visibility.Collapsed;
            }
        }

        public override void UpdateValue(string value)
        {
            // The value is parsed as hexadecimal, so "10" means 16 here; a null second address
            // short-circuits to false without parsing again.
            bool bRetVal1 = _DigitalFunctionAddr1.GetValue(System.Convert.ToInt32(value, 16));

            bool bRetVal2 = _DigitalFunctionAddr2 != null && _DigitalFunctionAddr2.GetValue(System.Convert.ToInt32(value, 16));
          
            SetLine1Value(bRetVal1);
            SetLine2Value(bRetVal2);
        }
    }
}
