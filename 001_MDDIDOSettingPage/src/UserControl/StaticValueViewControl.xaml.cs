/*
 * Pairs a title label with a value label, setting either through a method or a write-only
 * property. Unlike the sibling controls, it derives from plain UserControl and, once loaded,
 * stores the enclosing PageView instead of a DidoManageControl.
 */
using ObsaTix.Utility;
using System.Windows;
using System.Windows.Controls;

namespace MDDIDOSettingPage.UserControl
{
    public partial class StaticValueViewControl : System.Windows.Controls.UserControl
    {
        ObsaTix.View.PageView PageView;
        public StaticValueViewControl()
        {
            InitializeComponent();
            this.DataContext = this;

            Loaded += (object sender, RoutedEventArgs args) =>
            {
                PageView = Helper.FindVisualParent<ObsaTix.View.PageView>(this);
            };
        }

        public void SetTitle(string strTitle)
        {
            TitleLable.Text = strTitle;
        }

        public void SetValue(string strValue)
        {
            ValueLable.Text = strValue;
        }

        /// <summary>
        /// Title and Value are write-only aliases of SetTitle and SetValue.
        /// </summary>
        public string Title
        {
            set { this.TitleLable.Text = value; }
        }
        public string Value
        {
            set { this.ValueLable.Text = value; }
        }
        /// <summary>
        /// 值更新
        /// </summary>
        /// <param name="value"></param>
        public virtual void UpdateValue(double value)
        {
        }
    }
}
