/*
 * Host control that builds a MainViewModel, docks its page view and, depending on the constructor,
 * adds or hides a BottomBar. The four-argument constructor loads the page, starts variable refresh
 * and creates a BottomBar that shares the same view model, which is also given the bar. The LCID
 * constructor passes the language on, switches the application to explicit shutdown and hides the
 * bar. Each initializer follows one pattern: create the view model, make it the DataContext,
 * detach its PageView from any Grid parent and add it to DockContainer. Later calls reach the view
 * model through DataContext and do nothing when it is not a MainViewModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarneLio.Interop;
using GarneLio.ViewModel;
using ObsaTix.BaseControl;
using ObsaTix.Utility;
using ObsaTix.View;

namespace GarneLio
{
    /// <summary>
    /// MainControl.xaml 的交互逻辑
    /// </summary>
    public partial class MainControl
    {
        private Thread _mainThread;
        public int _languageLCID;
        List<string> _shaftList;
        /// <summary>
        /// Holds the ids from the last queued refresh in GetBindingVariableIdCollection; it is
        /// cleared and refilled, never replaced.
        /// </summary>
        private readonly List<string> _collection = new List<string>();
        private BottomBar _bottomBar;

        public MainControl(IFunctionDiagramInterop interop, string moduleGuid, string itemId)
        {
            InitializeComponent();
            Initialize(interop, moduleGuid, itemId);
            // The refresh is queued on the dispatcher, so it starts only after this constructor
            // has finished.
            StartRefreshVariableValue();
            if (_bottomBar == null)
            {
                _bottomBar = new BottomBar(interop, DataContext as MainViewModel, moduleGuid, itemId);
            }
            // The bar is shown through a Frame in the BottomBar area, and the view model is then
            // handed the same instance.
            this.BottomBar.Content = new Frame { Content = _bottomBar };
            (DataContext as MainViewModel).bottomBar = _bottomBar;
            bottom.Visibility = Visibility.Visible;
        }

        public MainControl(IFunctionDiagramInterop interop, string moduleGuid, string itemId, int iLanguageLCID)
        {
            InitializeComponent();
            _languageLCID = iLanguageLCID;
            InitializeEx(interop, moduleGuid, itemId);
       
            if (Application.Current != null)
            {
                // OnExplicitShutdown keeps the WPF application running after its windows close,
                // until Shutdown is called.
                Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            }
            // This path starts no variable refresh and shows no bottom bar.
            bottom.Visibility = Visibility.Collapsed;
        }

        public void StartRefreshVariableValue()
        {
            Dispatcher.BeginInvoke((Action) (() =>
            {
                var mvm = DataContext as MainViewModel;
                if (mvm != null)
                {
                    mvm.StartRefreshVariableValue();
                }
            }));
        }

        public void StopRefreshVariableValue()
        {
            Dispatcher.BeginInvoke((Action) (() =>
            {
                var mvm = DataContext as MainViewModel;
                if (mvm != null)
                {
                    mvm.StopRefreshVariableValue();
                }
            }));
        }



        private void InitializeEx(IFunctionDiagramInterop interop, string moduleGuid, string itemId)
        {
       

            _mainThread = Thread.CurrentThread;
            var mainVm = new MainViewModel(interop, moduleGuid, itemId, _languageLCID);
          

            DataContext = mainVm;
            var pageView = mainVm.PageView;
            
            if (pageView != null)
            {
                try
                {
                    // A WPF element can have only one parent, so the page view is taken out of an
                    // earlier Grid first; adding it while it is still attached would throw.
                    var parent = pageView.Parent as Grid;
                    if (parent != null)
                    {
                        parent.Children.Remove(pageView);
                    }


                    DockContainer.Children.Add(pageView);
                }
                catch (Exception ex)
                {
                    // Failures are only written to the console, and the control stays up without
                    // the page view.
                    Console.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// 子轴模组打开需要初始页面
        /// </summary>
        /// <param name="interop"></param>
        /// <param name="moduleGuid"></param>
        /// <param name="itemId"></param>
        private void InitializeWithShaftModule(IFunctionDiagramInterop interop, string moduleGuid, string itemId)
        {
            _mainThread = Thread.CurrentThread;
            // Same docking steps as InitializeEx, but the view model also receives _shaftList.
            var mainVm = new MainViewModel(interop, moduleGuid, itemId, _shaftList,_languageLCID);
            DataContext = mainVm;
            var pageView = mainVm.PageView;
            
            if (pageView != null)
            {
                try
                {
                    var parent = pageView.Parent as Grid;
                    if (parent != null)
                    {
                        parent.Children.Remove(pageView);
                    }


                    DockContainer.Children.Add(pageView);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        private void InitializeBlank(IFunctionDiagramInterop interop, string itemId)
        {
            _mainThread = Thread.CurrentThread;
            // This variant takes no module guid and passes the language id as a string.
            var mainVm = new MainViewModel(interop, itemId, (_languageLCID).ToString());
            DataContext = mainVm;
            var pageView = mainVm.PageView;
            
            if (pageView != null)
            {
                try
                {
                    var parent = pageView.Parent as Grid;
                    if (parent != null)
                    {
                        parent.Children.Remove(pageView);
                    }


                    DockContainer.Children.Add(pageView);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        public void DestroyWindow()
        {
            // ToList snapshots the found controls before any OnDestroyWindow runs, so tree changes
            // made during those calls do not disturb the loop.
            var userControlDisposeBaseList =
                Helper.FindVisualChild<UserControlDisposeBase>(this).ToList();

            foreach (UserControlDisposeBase userControlDisposeBase in userControlDisposeBaseList)
            {


                userControlDisposeBase.OnDestroyWindow();
            }
        }

        public void SetWrapperInterop()
        {
            var mvm = DataContext as MainViewModel;
            if (mvm != null)
            {
                // Detaches the view model from its interop object; nothing else on the view model
                // is changed here.
                mvm.Interop = null;
            }
        }

        /// <summary>
        /// 界面中语言的切换
        /// </summary>
        public void OnLanguageChanged()
        {
            var mvm = DataContext as MainViewModel;
            if (mvm != null)
            {
                mvm.OnLanguageChanged();
            }
        }


        public IList<string> GetBindingVariableIdCollection()
        {
            // BeginInvoke only queues the refresh, so when this is called on the UI thread the
            // copy below holds what _collection had at the call, the ids from an earlier call, and
            // is empty the first time.
            Dispatcher.BeginInvoke((Action) (() =>
            {
                var mvm = DataContext as MainViewModel;
                if (mvm != null&&_collection!=null)
                {
                    _collection.Clear();
                    _collection.AddRange(mvm.GetBindingVariableIdCollection());
                }
            }));
            // Callers get a new list, so later refills of _collection do not change it.
            var list = new List<string>();
            list.AddRange(_collection);
            return list;
        }



        private void Initialize(IFunctionDiagramInterop interop, string moduleGuid, string itemId)
        {
            var mainVm = new MainViewModel(interop, moduleGuid, itemId);
            DataContext = mainVm;
            var pageView = mainVm.PageView;
            if (pageView != null)
            {
                try
                {
                    var parent = pageView.Parent as Grid;
                    if (parent != null)
                    {
                        parent.Children.Remove(pageView);
                    }


                    DockContainer.Children.Add(pageView);
                    // Only this initializer loads the page, tags it with the module guid and
                    // applies the current language right after docking.
                    pageView.LoadPage();
                    pageView.strGuid = moduleGuid;
                    OnLanguageChanged();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }




        public void SwitchPageToPushStack()
        {
            var mvm = DataContext as MainViewModel;
            if (mvm != null)
            {
                var pageView = mvm.PageView;
                if (pageView != null)
                {
                    // Pushes the current page id with PushStack as the callback, so
                    // SwitchPageManger can later bring this page back through GoToPage.
                    SwitchPageManger.Instance().Push<string>(PushStack, pageView.PageId);
                }
            }
        }
        private void PushStack(string PageId)
        {
            var mvm = DataContext as MainViewModel;
            if (mvm != null)
            {
                mvm.GoToPage(PageId, 0);
            }
        }
        private void btnMain_Click(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                var mvm = DataContext as MainViewModel;
                if (mvm != null)
                {
                    // This control's main button goes to "SpeedLimitView", while BottomBar's goes
                    // to "主页".
                    mvm.GoToPage("SpeedLimitView", 0);
                }
            }));
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
        
        }
    }
}
