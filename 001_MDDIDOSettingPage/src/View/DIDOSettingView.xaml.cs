/*
 * Builds the Read/Write panel with one rectifier column and up to eight axis columns, and moves
 * function values between those controls and the device. On first load it finds the parent
 * DidoManageControl, builds the axis controls from the list given to Init, and queues one read on
 * the UI thread. A read empties the function table, has each control refresh its values, then
 * rebinds the table. A write runs only when the device is online and tells each control to
 * download.
 */
using ObsaTix.BaseControl;
using ObsaTix.Utility;
using MDDIDOSettingPage.UserControl;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MessageBox = System.Windows.Forms.MessageBox;

namespace MDDIDOSettingPage.View
{
    /// <summary>
    ///     DIDOSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class DIDOSettingView : UserControlDisposeBase
    {
        /// <summary>
        /// Copy of the axis list; each entry is split on '_' and needs at least four parts, of
        /// which the third and fourth are passed to the axis control.
        /// </summary>
        List<string> _lstShaftList;
        DidoManageControl _didoManageControl;
        /// <summary>
        /// Holds only the enabled axis controls, in column order; placeholders are not added, so
        /// reads and writes skip them.
        /// </summary>
        List<ShaftSetControl> _shaftControlList = new List<ShaftSetControl>();
        /// <summary>
        /// Set on the first InitUI that has a parent, so the controls are built once even if Loaded
        /// fires again.
        /// </summary>
        bool isLoaded;

        public DIDOSettingView()
        {
            InitializeComponent();
            DataContext = this;
            Loaded += OnLoad;
            Unloaded += OnUnLoad;
        }

        /// <summary>
        ///     页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            DataContext = this;
            // Replaces the reference set by Init with the ancestor found in the visual tree.
            _didoManageControl = Helper.FindVisualParent<DidoManageControl>(this);
            InitUI();
            // The thread only posts the read back to the dispatcher, so the read itself runs on
            // the UI thread after the load work.
            var readThread = new Thread(AutoUpdate);
            readThread.Start();
        }

        /// <summary>
        ///     页面释放
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUnLoad(object sender, RoutedEventArgs e)
        {
        }

        public void Init(List<string> shaftList, DidoManageControl didoManageControl)
        {
            // A null list is ignored, and then the parent reference is not stored either.
            if (shaftList == null)
            {
                return;
            }
            _lstShaftList = new List<string>(shaftList);
            _didoManageControl = didoManageControl;
        }

        public void InitUI()
        {
            // Because isLoaded is set before the axis list is checked, a list that arrives after
            // the first successful call never produces axis columns.
            if (isLoaded || _didoManageControl == null)
            {
                return;
            }

            isLoaded = true;
            RectifierSetControl.Init(_didoManageControl);
            if (_lstShaftList == null)
            {
                return;
            }

            int total = _lstShaftList.Count;

            // Walks the eight axis columns 2 to 9; with three valid entries, columns 2 to 4 get
            // active controls and columns 5 to 9 get disabled placeholders, while an entry with
            // fewer than four parts leaves its column empty.
            for (int i = 0; i < 8; i++)
            {
                if (i < total)
                {
                    string[] parameters = _lstShaftList[i].Split('_');
                    if (parameters.Length >= 4)
                    {
                        var newUserControl = new ShaftSetControl();
                        Grid.SetColumn(newUserControl, i + 2);
                        Grid.SetRow(newUserControl, 1);
                        Grid.SetRowSpan(newUserControl, 19);
                        DIOSettingGrid.Children.Add(newUserControl);
                        newUserControl.Margin = new Thickness(5, 1, 5, 1);
                        newUserControl.Init(_didoManageControl, i, parameters[2], parameters[3]);
                        newUserControl.IsEnabled = true;
                        _shaftControlList.Add(newUserControl);

                        // Finds the header TextBlock in row 0 of the same column and labels it
                        // with the localized axis text followed by the fourth part in brackets,
                        // for example "[3]" for an entry whose fourth part is 3.
                        var item = DIOSettingGrid.Children.Cast<UIElement>().FirstOrDefault(e => Grid.GetRow(e) == 0 && Grid.GetColumn(e) == (i + 2));
                        if (item != null)
                        {
                            var textBlock = item as TextBlock;
                            if (textBlock != null)
                            {
                                textBlock.Text = (string)Application.Current.FindResource("axis") + "[" + parameters[3] + "]";
                            }
                        }

                    }
                }
                else
                {
                    var newUserControl = new ShaftSetControl();
                    Grid.SetColumn(newUserControl, i + 2);
                    Grid.SetRow(newUserControl, 1);
                    Grid.SetRowSpan(newUserControl, 19);
                    newUserControl.Margin = new Thickness(5, 1, 5, 1);
                    newUserControl.IsEnabled = false;
                    DIOSettingGrid.Children.Add(newUserControl);
                }
            }
        }

        public void ReadDIDOFunction()
        {
            Read_Click(null, null);
        }

        private void Read_Click(object sender, RoutedEventArgs e)
        {
            if (_didoManageControl != null)
            {
                // Order matters: the table collection is replaced first, every control then
                // refreshes, and only then is the grid rebound to the new collection.
                _didoManageControl.ClearFunctionGridView();

                RectifierSetControl.UpdateFunctionValue();

                int total = _shaftControlList.Count;
                for (int i = 0; i < total; i++)
                {
                    _shaftControlList[i].UpdateFunctionValue();
                }
                _didoManageControl.UpdateFunctionGridView();
            }
        }

        private void Write_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is written while offline; the localized offline message is shown instead.
            if (!_didoManageControl.IsOnline(""))
            {
                MessageBox.Show((string)Application.Current.FindResource("RectificationOffline"));
                return;
            }

            RectifierSetControl.DownLoad();

            int total = _shaftControlList.Count;
            for (int i = 0; i < total; i++)
            {
                _shaftControlList[i].DownLoad();
            }
        }

        public void AutoUpdate()
        {
            // BeginInvoke queues the read on the UI thread without blocking the calling thread,
            // since WPF controls must be touched on their dispatcher thread.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    ReadDIDOFunction();
                }
            ));
        }
    }
}
