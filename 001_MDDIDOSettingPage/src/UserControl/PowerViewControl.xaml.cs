/*
 * Holds a title text and an IsOn flag that raises change notification for bindings. MonitorFoShaft
 * sets IsOn and Title directly and calls OffLine when the axis is unreachable. UpdateRunStatus
 * maps a numeric run code to a localized title and a flag value.
 */
using System.Windows;
using System.Windows.Controls;
using ObsaTix.Utility;

namespace MDDIDOSettingPage.UserControl
{
    public partial class PowerViewControl : BaseUserControl
    {
        private bool _isOn;

        public PowerViewControl()
        {
            InitializeComponent();
            this.DataContext = this;        

            Loaded += (object sender, RoutedEventArgs args) =>
            {
                _didoManageControl = Helper.FindVisualParent<DidoManageControl>(this);
            };
        }

        public void SetValue(string strValue)
        {
        }
        public void SetTitle(string strTitle)
        {
            TitleLable.Text = strTitle;
        }

        public string Title
        {
            set { this.TitleLable.Text = value; }
        }

        public void OffLine()
        {
            this.IsOn = false;
            // Both the flag and the title change, so a later Title set is needed to restore normal
            // text, as MonitorFoShaft does with "POW".
            this.TitleLable.Text = (string)Application.Current.FindResource("Offline");
        }

        // （0:运转中停止，1：运转中正転，：2运转中逆転,：3运转中，未运转 ，：4调整模式, 5 故障状态）
        ///运转状态显示
        public void UpdateRunStatus(double code)
        {
            // Codes are compared as doubles, so only exactly 0 to 5 match; fractions,
            // double.MinValue and any other value leave the title and IsOn as they were. E.g. 2
            // shows the Reverse text with IsOn true, and 0 or 3 show Stop with IsOn false.
            if (code == 1)
            {
                ///前進
                TitleLable.Text = (string)Application.Current.FindResource("Forward");
                IsOn = true;
            }
            else if (code == 2)
            {
                ///後退
                TitleLable.Text = (string)Application.Current.FindResource("Reverse");
                IsOn = true;
            }
            else if (code == 3 || code == 0)
            {
                ///運転停止
                TitleLable.Text = (string)Application.Current.FindResource("Stop");
                IsOn = false;
            }
            else if (code == 4)
            {
                ///調整中
                TitleLable.Text = (string)Application.Current.FindResource("Tuning");
                IsOn = false;
            }
            else if (code == 5)
            {
                ///故障状态
                TitleLable.Text = (string)Application.Current.FindResource("malfunction");
                IsOn = false;
            }          
        }

        public bool IsOn
        {
            get { return _isOn; }
            set
            {
                _isOn = value;
                // OnPropertyChanged comes from BaseUserControl and notifies bindings on IsOn; it
                // fires even when the value did not change.
                OnPropertyChanged("IsOn");
            }
        }
    }
}
