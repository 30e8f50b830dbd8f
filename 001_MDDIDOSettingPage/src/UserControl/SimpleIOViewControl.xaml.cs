/*
 * Shows one digital signal as an on/off flag with a title. SetAddr stores a DigitalFunctionAddr.
 * Each UpdateValue then checks the enclosing page's online state. It either clears
 * IsOn or decodes the incoming hex text and lets the address object decide the flag.
 */
using DIDOSettingPage.Mode;
using ObsaTix.Utility;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MDDIDOSettingPage.UserControl
{
    public partial class SimpleIOViewControl : BaseUserControl
    {        
        private DigitalFunctionAddr _DigitalFunctionAddr;
        private bool _isOn;

        public SimpleIOViewControl()
        {
            InitializeComponent();
            this.DataContext = this;

            Loaded += (object sender, RoutedEventArgs args) =>
            {
                _didoManageControl = Helper.FindVisualParent<ObsaTix.View.PageView>(this);
            };
        }

        public void SetAddr(DigitalFunctionAddr DigitalFunctionAddr)
        {
            _DigitalFunctionAddr = DigitalFunctionAddr;
            VariableId = DigitalFunctionAddr.FuncAddr.ToString();
        }
 

        public void SetTitle(string strTitle)
        {
            TitleLable.Text = strTitle;
        }

        public string Title
        {
            set { this.TitleLable.Text = value; }
        }

        public override void UpdateValue(string value)
        {
            // _didoManageControl is only set on Loaded, so UpdateValue must not run before then;
            // when offline, the value is not parsed at all.
            if(!_didoManageControl.IsOnline(""))
            {
                IsOn = false;
                return;
            }
            // Hex text is accepted with or without a 0x prefix, e.g. "0x1A" and "1A" both give 26.
            string hexText = value.Replace("0x","");
            IsOn = _DigitalFunctionAddr.GetValue(System.Convert.ToInt32(hexText, 16));
        }

        public bool IsOn
        {
            get { return _isOn; }
            set
            {
                _isOn = value; 
                OnPropertyChanged("IsOn");
            }
        }
    }
}
