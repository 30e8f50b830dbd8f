using System.Windows;
using System.Windows.Controls;

namespace MDDIDOSettingPage.UserControl
{
    /// <summary>
    /// The error light of an axis: lit while the drive reports a main or sub error code.
    /// </summary>
    public class ErrorViewControl : BaseUserControl
    {
        private readonly TextBlock _titleLabel = new TextBlock { Text = "ERR" };
        private bool _isOn;

        public ErrorViewControl()
        {
            Content = _titleLabel;
            DataContext = this;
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

        public void OffLine()
        {
            IsOn = false;
            _titleLabel.Text = (string)Application.Current.FindResource("Offline");
        }

        /// <summary>
        /// Shows "ERR" and the codes as main.sub, e.g. "ERR 12.3", while either is not 0.
        /// </summary>
        public void UpdateErrorStatus(int mainErr, int subErr)
        {
            IsOn = mainErr != 0 || subErr != 0;
            _titleLabel.Text = IsOn ? string.Format("ERR {0}.{1}", mainErr, subErr) : "ERR";
        }
    }
}
