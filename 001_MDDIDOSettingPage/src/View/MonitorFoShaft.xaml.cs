/*
 * Shows one axis's power, run and error lights and refreshes them once a second from live drive
 * variables. The constructor stores the GUID and bus id and waits for Loaded. Loaded sets the
 * group header and starts a DispatcherTimer. Each tick runs on the UI thread and finds the
 * enclosing PageView. It then either switches every light to its offline look, or reads three
 * variables through the page's Interop and hands them to the three light controls. Stop halts the
 * timer and drops it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ObsaTix.BaseControl;
using MDDIDOSettingPage.UserControl;
using System.Windows.Automation;
using ObsaTix.Interface;
using ObsaTix.View;
using ObsaTix.Utility;

namespace MDDIDOSettingPage.View
{
    /// <summary>
    /// MonitorFoShaft.xaml 的交互逻辑
    /// </summary>
    public partial class MonitorFoShaft : UserControlDisposeBase
    {
        private DispatcherTimer _timer;

        private string _shaftIndex = "";

        private string _shaftGuid = "";

        /// <summary>
        /// Variable ids read on every tick for the run state and the main and sub error codes; they
        /// are sent to GetVarDl as decimal strings, e.g. 28733 becomes "28733".
        /// </summary>
        private int addRun = 28733;

        private int addMainErr = 28717;

        private int addSubErr = 28718;

        private string _busId = "";
        public MonitorFoShaft(int shaftIndex, string shaftGuid, string busId)
            : base()
        {
            InitializeComponent();

            // 绑定控轴名称
            _shaftIndex = shaftIndex.ToString();
            _shaftGuid = shaftGuid;
            _busId = busId;
            // Header and timer start on Loaded. A tick before the control sits in a PageView's
            // visual tree would find no page and do nothing.
            this.Loaded += OnLoad;
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            InitUI();
            Start();
        }


        private void InitUI()
        {
            string axis = (string)Application.Current.FindResource("axis");
            // Header becomes the localized axis text followed by the bus id in brackets, e.g. bus
            // id "2" gives "<axis text>[2]"; FindResource throws if the key "axis" is missing.
            this.ShaftIndex.Header = axis + "[" + _busId + "]";
            // Power light starts lit, so the control shows power before the first tick, one second
            // after Loaded.
            this.PowerLight.IsOn = true;
        }

        //****启动UI控件定时更新线程
        public bool Start()
        {
            // A timer left from an earlier load is stopped first, so only one timer ticks.
            Stop();
            _timer = new DispatcherTimer();
            _timer.Tick += new EventHandler(OnTimerTick);
            //刷新频率
            _timer.Interval = new TimeSpan(0, 0, 0, 0, 1000);

            // 启动线程
            _timer.Start();

            return true;
        }

        //****终止UI控件定时更新线程
        public void Stop()
        {
            if (_timer != null)
            {
                _timer.Stop();
                // Clearing the field lets a later Start build a fresh timer; Stop on an already
                // stopped control does nothing.
                _timer = null;
            }
        }

        /// <summary>
        /// 定时器时间到时的处理
        /// </summary>
        /// <param name="sender">事件发生的对象</param>
        /// <param name="e">事件参数</param>
        private void OnTimerTick(object sender, EventArgs e)
        {
            var pageView = Helper.FindVisualParent<PageView>(this);
            // Without an enclosing PageView there is no Interop to read from, so the tick leaves
            // every light as it was.
            if (pageView == null) { return; }            
            //Shaft ノードを削除したら、GUID はすぐに置換できない場合があります。
            //Shaftを削除する前に、UI スレッドが更新する場合、すぐに値を取得するこができず、初期化された値を更新します。
            //GUID が置換できない場合、値は 0 です。
            if(!pageView.IsOnline(_shaftGuid))
            {
                this.PowerLight.OffLine();
                this.ErrLight.OffLine();
                this.RunLight.OffLine();
                return;
            }
            // Back online: restore the title that OffLine replaced with the offline text.
            this.PowerLight.Title = "POW";
            IVariableInterop interOp = pageView.Interop;
            double runVal = interOp.GetVarDl(_shaftGuid, addRun.ToString());
            // Error codes are read as doubles and cast to int, which drops any fraction.
            int mainErr = (int)interOp.GetVarDl(_shaftGuid, addMainErr.ToString());
            int subErr = (int)interOp.GetVarDl(_shaftGuid, addSubErr.ToString());

            // POW
            if(runVal == double.MinValue)
            {
                // 未连接
                this.PowerLight.IsOn = false;
            }
            else
            {
                // double.MinValue from GetVarDl marks the run value as unavailable and turns power
                // off; any other value, including 0, counts as powered.
                this.PowerLight.IsOn = true;
            }

            // ERR 
            this.ErrLight.UpdateErrorStatus(mainErr, subErr);

            // RUN
            this.RunLight.UpdateRunStatus(runVal);

        }
    }
}
