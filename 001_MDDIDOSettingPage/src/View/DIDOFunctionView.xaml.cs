/*
 * Holds the binding records shown in the read-only function table, one per card and channel.
 * GetRecord creates records on demand and keeps them sorted, and ClearAll swaps in a new empty
 * collection. UpdateGrid rebinds the grid to the current collection, so a clear shows only after
 * the next UpdateGrid.
 */
using System.Collections.ObjectModel;
using System.Windows;
using ObsaTix.BaseControl;
using ObsaTix.Utility;
using MDDIDOSettingPage.Mode;
using MDDIDOSettingPage.Utility;


namespace MDDIDOSettingPage.View
{
    /// <summary>
    /// DIDOFunctionView.xaml 的交互逻辑
    /// </summary>
    public partial class DIDOFunctionView : UserControlDisposeBase
    {
        /// <summary>
        /// Created empty here and anew by ClearAll; GetRecord adds records to it.
        /// </summary>
        ObservableCollection<DIDOBingdingRecord> memberData = new ObservableCollection<DIDOBingdingRecord>();

        public DIDOFunctionView()
        {
             InitializeComponent();

            DataContext = this;
            Loaded += OnLoad;
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
        }

        public void ClearAll()
        {
            memberData = new ObservableCollection<DIDOBingdingRecord>();
        }

        public void GetRecord(out DIDOBingdingRecord record, string card, string channel)
        {
            if (memberData != null)
            {
                int total = memberData.Count;
                for (int i = 0; i < total; i++)
                {
                    // Card and channel are compared as exact, case-sensitive strings, and the
                    // first match is returned.
                    if (memberData[i].CardIndex.Equals(card) && memberData[i].Channel.Equals(channel))
                    {
                        record = memberData[i];
                        return;
                    }
                }
            }

            var recordObj = new DIDOBingdingRecord();
            recordObj.CardIndex = card;
            recordObj.Channel = channel;

            memberData.Add(recordObj);
            // Utility.Sort is applied after every insert.
            Utility.Utility.Sort(memberData);

            record = recordObj;
        }

       private void Read_Click(object sender, RoutedEventArgs e)
       {
            // Clears before asking the parent to read and rebinds afterwards, the same sequence
            // that the setting view's read follows.
            ClearAll();

            var parentCtrl = Helper.FindVisualParent<DidoManageControl>(this);
            if (parentCtrl != null)
            {
                parentCtrl.ReadDIDOFunction();
            }

            UpdateGrid();
       }

       public void UpdateGrid()
       {
           // Sets DataContext rather than ItemsSource, because the grid's ItemsSource is bound to
           // its DataContext and so picks up the new collection.
           DIFuncStatusGrid.DataContext = memberData;
       }

    }
}
