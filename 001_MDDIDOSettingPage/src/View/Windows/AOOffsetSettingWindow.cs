/*
 * Opens a small dialog, centered on screen, for an analog output offset. The constructor takes the
 * starting offset and stores it in OffsetVal. OK makes ShowDialog return true and Cancel makes it
 * return false.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace MDDIDOSettingPage.View.Windows
{
    /// <summary>
    /// AOOffsetSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AOOffsetSettingWindow : Window, INotifyPropertyChanged
    {
        public AOOffsetSettingWindow(int iOffset)
        {           
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            InitializeComponent();       
            this.DataContext = this;        
            // OffsetVal is set after DataContext, so the starting value is in place when bindings
            // read the window.
            this.OffsetVal = iOffset;
        }

        private int _offset;
        public int OffsetVal 
        {
            get { return _offset; }
            set
            {
                _offset = value;
                this.OnPropertyChanged("OffsetVal");
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window; this only works when it was opened with
            // ShowDialog.
            DialogResult = true;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
