/*
 * Builds the macro page that hosts a device tab and a server tab. The constructor makes a temp
 * folder. When it is given an interop object and a non-empty guid, it loads the language file,
 * builds the XAML, stores both values, and binds one ParameterMarcoViewModel to the page, with
 * that model's device and server parts bound to the two tab views. After that, size changes of the
 * page keep both tab views close to the page's height.
 */
using ObsaTix.View;
using ParameterMarcoPage.Model;
using ParameterMarcoPage.Define;
using System.Windows;
using System.Windows.Controls;
using ObsaTix.Interface;
using ParameterMarcoPage.ViewModel;
using CustomModel;
using ParameterMarcoPage.View;
using System.IO;


namespace ParameterMarcoPage
{
    /// <summary>
    /// ParameterMarcoControl.xaml 的交互逻辑
    /// LStart---20211104 编译宏修改2.0.0.1
    /// </summary> LEnd----20211104 编译宏修改2.0.0.1
    public partial class ParameterMarcoControl : PageView
    {
        public ParameterMarcoControl(IVariableInterop interOp, int intLanguageLCID, string guid)
        {
            // Creates the folder under the current working directory; an existing folder is left
            // as is.
            Directory.CreateDirectory("temp");
            // With a missing interop object or guid, the constructor stops here, before
            // InitializeComponent, so the page has no built content, no load handlers and no data
            // context.
            if (interOp == null || guid == null || guid.Equals(""))
            {
                return;
            }

            //LStart---20210927 宏块修改3.1.0.1
            InitLanguage(intLanguageLCID);
            //LEnd-----20210927 宏块修改3.1.0.1
            InitializeComponent();

            Interop = interOp;
            strGuid = guid;

            this.Loaded += new RoutedEventHandler(OnLoad);
            this.Unloaded += new RoutedEventHandler(OnUnLoad);

            // GetFunctionParam runs only after Interop and strGuid are set. A null result leaves
            // the page without a data context, and a result of any type other than Device makes
            // the cast throw.
            Device deviceModel = (Device)GetFunctionParam("GlobalVariable");
            if(deviceModel != null)
            {
                var viewModel = new ParameterMarcoViewModel(this, deviceModel);
                if(viewModel != null)
                {
                    // The page gets the whole view model, while each tab view gets only its own
                    // device or server part.
                    this.DataContext = viewModel;
                    DeviceView.DataContext = viewModel.DeviceViewModel;
                    ServerView.DataContext = viewModel.ServerViewModel;
                }                
            }
        }

        //LStart---20210927 宏块修改3.1.0.1
        private void InitLanguage(int intLanguageLCID)
        {
            // 中文代码
            if (intLanguageLCID == 2052)
            {
                // Only LCIDs 2052 and 2057 load a language file; any other value loads nothing
                // here.
                LanguageHelper.LoadLanguageFile("pack://siteOfOrigin:,,,../langs/zh-cn.xaml");
            }
            // 英文代码
            else if (intLanguageLCID == 2057)
            {
                LanguageHelper.LoadLanguageFile("pack://siteOfOrigin:,,,../langs/en-us.xaml");
            }
        }
        //LEnd-----20210927 宏块修改3.1.0.1

        void OnLoad(object sender,RoutedEventArgs e)
        {
            tabControl.Height = tabControl.Height;
            
        }

        void OnUnLoad(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Each tab view is sized to the page's ActualHeight minus a fixed offset. For example, a
        /// height of 600 gives MinHeight 575 and MaxHeight 576.76.
        /// </summary>
        private void PageView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            PageView currentPage = sender as PageView;
            double maxheight = currentPage.ActualHeight;
            DeviceView.MinHeight = maxheight - 25;
            ServerView.MinHeight = maxheight - 25;
            DeviceView.MaxHeight = maxheight - 23.24;
            ServerView.MaxHeight = maxheight - 23.24;
        }


    }
}
