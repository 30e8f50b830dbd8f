/*
 * Bottom navigation bar page that shows a panel for the detected drive type, fills the motor and
 * control-group combo boxes and keeps their selection in the shared CurrentMotorIndex singleton.
 * On load the drive type is looked up once through the view model and cached. GetVariableList
 * builds the lists, and SetSelectedIndex restores the stored texts or falls back to a starred
 * entry or the first item. Selection changes turn the chosen item back into plain text with
 * DataConvert and write it to the singleton, so the choice outlives this page instance. Navigation
 * buttons forward to the view model or to SwitchPageManger.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarneLio.Interop;
using GarneLio.Model;
using GarneLio.ViewModel;
using ObsaTix.Utility;
using ObsaTix.View;

namespace GarneLio
{
    /// <summary>
    /// BottomBar.xaml 的交互逻辑
    /// </summary>
   
    public partial class BottomBar:PageView
    {

        public delegate void ChangeTextHandler(string comboxBox1, string comboBox2);//定义一个事件委托


        //定义事子类的事件
        public static event ChangeTextHandler ChangeTextEvent;
       

        private IFunctionDiagramInterop Interop;
        private readonly string ModuleGuid;
        private readonly string ItemId;
        /// <summary>
        /// Drive type for ModuleGuid, filled lazily by GetElectronic and reused afterwards; null
        /// until the first lookup.
        /// </summary>
        private string Electronic;
        private MainViewModel viewModel;
        private List<string> _comboBoxTextList;
        private Dictionary<int, string> _comboBoxDataDic;//电机下拉框数据源
        private Dictionary<int, string> _comboBoxDataDicNext;//通道下拉框数据源
        private int _index;
        private int Num;

        public List<string> ComboBoxTextList
        {
            get
            {
                // Yields null rather than an empty list; Selector_OnSelectionChanged swaps in a
                // new empty list, so the getter returns null after each selection change unless
                // items are added.
                if (_comboBoxTextList == null || _comboBoxTextList.Count==0)
                {
                    return null;
                }
                return _comboBoxTextList;
            }
        }

        public Dictionary<int,string> ComboBoxDataDic
        {
            get { return _comboBoxDataDic; }
            set { _comboBoxDataDic = value; }
        }

        public Dictionary<int,string> ComboBoxDataDicNext
        {
            get { return _comboBoxDataDicNext; }
            set { _comboBoxDataDicNext = value; }
        }

        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }


        public BottomBar(IFunctionDiagramInterop interop, MainViewModel mainViewModel, string moduleGuid, string itemId)
        {
            Interop = interop;
            ModuleGuid = moduleGuid;
            ItemId = itemId;
            viewModel = mainViewModel;
            // DataContext is set before InitializeComponent so bindings created while loading the
            // XAML already resolve against the shared view model.
            DataContext = viewModel;
            InitializeComponent();

        }

 
        private void Page_OnLoaded(object sender, RoutedEventArgs e)
        {
            Electronic = GetElectronic(ModuleGuid);
            // Only the two known drive types reveal a panel; any other value, including null,
            // leaves both hidden.
            switch (Electronic)
            {
                case ElectronicInfo.MD880_INV_Electronic:/*INV-N*/
                    InvElectronic.Visibility = Visibility.Visible;
                    break;
                case ElectronicInfo.MD880_mini_INV_Electronic:/*MiniINV*/
                    MiniInvElectroni.Visibility = Visibility.Visible;
                    break;
                default:break;
            }
            // GetVariableList already restores the selection; the first box is reset to 0 and both
            // are restored again from the singleton here.
            GetVariableList();
            InvElecComboBox1.SelectedIndex = 0 ;
            SetSelectedIndex(InvElecComboBox1, ComboBoxDataDic, CurrentMotorIndex.GetInstance().MotorItem, 1);
            SetSelectedIndex(InvElecComboBox2, ComboBoxDataDicNext, CurrentMotorIndex.GetInstance().ChannelItem, 2);

        }

        /// <summary>
        /// 设置下拉框选中项
        /// </summary>
        /// <param name="cmb"></param>
        /// <param name="cmbDic"></param>
        /// <param name="MotorOrChannelItem"></param>
        /// <param name="IsMotorOrChannel"></param>
        public static void SetSelectedIndex(ComboBox cmb,Dictionary<int,string > cmbDic,string MotorOrChannelItem,int IsMotorOrChannel)
        {
            if (cmbDic == null) return;
            if (string.IsNullOrEmpty(MotorOrChannelItem))
            {
                List<string> strList=new List<string>();
                foreach (var keyValue in cmbDic.Values)
                {
                    strList.Add(keyValue);
                }
                // With nothing stored, the first value whose '*' appears after position 0 wins; a
                // value that begins with '*' does not match because IndexOf returns 0 for it.
                var index = strList.FindIndex(x => x.IndexOf('*') > 0);
                if (index == -1)
                {
                    cmb.SelectedIndex = 0;
                }
                else
                {
                    cmb.SelectedIndex = index;
                    if (IsMotorOrChannel == 1)
                    {
                        // The found position is used as the dictionary key, and the stored text
                        // loses '*' and spaces at both ends, e.g. "1 [X] *" becomes "1 [X]".
                        CurrentMotorIndex.GetInstance().MotorItem = cmbDic[index].Trim(new[] { '*' }).Trim();
                    }
                    else if (IsMotorOrChannel == 2)
                    {
                        CurrentMotorIndex.GetInstance().ChannelItem = cmbDic[index].Trim(new[] {'*'}).Trim();
                    }
                }
            }
            else
            {
                List<string> strList = new List<string>();
                foreach (var keyValue in cmbDic.Values)
                {
                    strList.Add(keyValue);
                }

                // A stored text must equal a value exactly; when none does, FindIndex gives -1,
                // which clears the selection.
                cmb.SelectedIndex = strList.FindIndex(x => x.Equals(MotorOrChannelItem));
            }
        }
         /// <summary>
        /// 获取电机和通道下拉框数据
        /// </summary>
        public void GetVariableList()
        {
            // Both sources are rebuilt on each call with only the default entry at key 0, so no
            // value carries a '*' and an empty stored text always selects index 0.
            ComboBoxDataDic=new Dictionary<int, string>();
            ComboBoxDataDicNext = new Dictionary<int, string>();

            ComboBoxDataDic.Add(0,"0[默认电机]");
            ComboBoxDataDicNext.Add(0,"0[默认电机控制组]");
           
            if (ComboBoxDataDic != null && ComboBoxDataDicNext != null)
            {
                    // Binding a Dictionary makes each item a KeyValuePair<int,string>, which is
                    // why DataConvert has to strip the key from the item's text.
                    InvElecComboBox1.ItemsSource =ComboBoxDataDic ;
                    InvElecComboBox1.SelectedIndex = 0;

                    InvElecComboBox2.ItemsSource = ComboBoxDataDicNext;
         
            }

            SetSelectedIndex(InvElecComboBox1, ComboBoxDataDic, CurrentMotorIndex.GetInstance().MotorItem, 1);
            SetSelectedIndex(InvElecComboBox2, ComboBoxDataDicNext, CurrentMotorIndex.GetInstance().ChannelItem, 2);
        }

     

        public override IList<string> GetBindingVariableIdCollection()
        {
            var list = new List<string>();
            list.AddRange(base.GetBindingVariableIdCollection());
            return list;
        }

        public string GetElectronic(string moduleGuid)
        {
            // The lookup through the view model runs only while Electronic is null; a null result
            // means the lookup is repeated on the next call.
            return Electronic ?? (Electronic = viewModel.GetElectronicByModuleGuid(moduleGuid));
        }

        private void btnMain_Click(object sender, RoutedEventArgs e)
        {
            // BeginInvoke queues the navigation so it runs after the click handler has returned.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                var mvm = DataContext as MainViewModel;
                if (mvm != null)
                {
                    mvm.GoToPage("主页",0);
                }
            }));
        }
        
        /// <summary>
        /// The refresh button calls PreviousPage on SwitchPageManger, while the forward button
        /// below calls BackPage.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            SwitchPageManger.Instance().PreviousPage();
        }

        private void BtnForward_Click(object sender, RoutedEventArgs e)
        {
            SwitchPageManger.Instance().BackPage();
        }

        /// <summary>
        /// 选择不同的轴通道或者电机通道后，记录当前选中的电机和通道
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each stored text is rewritten only from a combo box that has a selection; a box with
            // no selected item leaves its previous stored value.
            _comboBoxTextList=new List<string>();
            if (InvElecComboBox1.SelectedItem != null)
            {
                CurrentMotorIndex.GetInstance().MotorItem = DataConvert(InvElecComboBox1.SelectedItem.ToString());
            }

            if (InvElecComboBox2.SelectedItem != null)
            {
                CurrentMotorIndex.GetInstance().ChannelItem = DataConvert(InvElecComboBox2.SelectedItem.ToString());
            }

        }

     

        /// <summary>
        /// Turns a KeyValuePair's text into its value: "[0, 0[默认电机]]" loses any '*', splits at the
        /// comma into "[0" and " 0[默认电机]]", has its last character ']' cut from the second piece
        /// and is trimmed to "0[默认电机]".
        /// </summary>
        public string DataConvert(string item)
        {
            string result = "";
            item = item.Replace("*", "");
            string[] words=Regex.Split(item, ",", RegexOptions.IgnoreCase); 
            // Text without a comma yields an empty string; with more commas only the piece between
            // the first two is kept, minus its last character.
            if (words.Length > 1)
            {
                result = words[1].Substring(0, words[1].Length - 1);
            }
            result = result.Trim();//去除前后空格
            return result;
        }
    

        private bool _isFocus;
        public bool IsFocus
        {
            get { return _isFocus; }
            private set { _isFocus = value; }
        }
        public override void OnLanguageChanged()
        {
            
        }
    }
}
