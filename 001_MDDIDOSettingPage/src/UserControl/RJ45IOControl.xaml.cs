/*
 * Builds an RJ45 port indicator with a value label and two ellipses. Once loaded, it records the
 * enclosing DidoManageControl in the base class field.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DIDOSettingPage.Mode;
using ObsaTix.Interface;
using ObsaTix.Utility;
using ObsaTix.View;
using System.Windows.Automation;


namespace MDDIDOSettingPage.UserControl
{
    /// <summary>
    /// 添加到XAML中接口  xmlns:UserControlForVal="clr-namespace:MDDIDOSettingPage.UserControl"
    /// 放置中XAML中界面 <UserControlForVal:RJ45IO/>
    /// 
    /// </summary>
    public partial class RJ45IO : BaseUserControl
    {
        public RJ45IO()
        {
            InitializeComponent();
            // Setting DataContext to the control itself lets bindings in its own XAML resolve
            // against its own properties rather than an inherited context.
            this.DataContext = this;

            Loaded += (object sender, RoutedEventArgs args) =>
            {
                _didoManageControl = Helper.FindVisualParent<DidoManageControl>(this);
            };
        }


        public void SetName(string strName)
        {
        }




        public void RestToggle()
        {

        }


        //****点击 Checked事件
        private void userControlSwitchToggle1_Checked(object sender, RoutedEventArgs e)
        {

        }
    }
}
