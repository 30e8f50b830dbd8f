/*
 * Hosts the monitor, setting and function views of the page and keeps the list of variable
 * addresses that the page binds. The constructor picks the language, reads the axis list through
 * GetFunctionParam, and on Loaded hands that list to the monitor and setting views. Child views
 * call back into it to add or remove bind variables, to trigger a read, and to clear, fill and
 * refresh the function table, which it forwards to DIDOFunctionView.
 */
using System.Collections.Generic;
using System.Windows;
using MDDIDOSettingPage.ViewModel;
using ObsaTix.Model;

namespace MDDIDOSettingPage
{
    /// <summary>
    /// mddidomanagecontrol.xaml 的交互逻辑
    /// </summary>
    public partial class DidoManageControl : ObsaTix.View.PageView
    {
        /// <summary>
        /// Every read and change of this list goes through _lockBindVars.
        /// </summary>
        List<string> _lstBindVar = new List<string>();
        List<string> _lstShaftList = new List<string>();
        object _lockBindVars = new object();

        public DidoManageControl(ObsaTix.Interface.IVariableInterop interOp, int intLanguageLCID, string guid, List<string> shaftList)
        {
            // The language is chosen before the views are built.
            initLanguage(intLanguageLCID);
            InitializeComponent();
            DataContext = this;
            Interop = interOp;
            strGuid = guid;
            // A null result leaves the empty list in place, so the views are initialised with no
            // axes.
            var wrapper = (ObsaTix.Model.StringListWrapper)GetFunctionParam("MD800ShaftList","");
            if (wrapper != null)
            {
                _lstShaftList = wrapper.stringList;
            }
            Loaded += DidoManageControl_Loaded;
        }
        
        private void initLanguage(int intLanguageLCID)
        {
            // 0x804 and 0x809 are the Chinese (PRC) and English (UK) locale IDs; any other value
            // loads no language file.
            if (intLanguageLCID == 0x804)
            {
                LanguageHelper.LoadLanguageFile("pack://siteOfOrigin:,,,../langs/zh-cn.xaml");
            }
            else if (intLanguageLCID == 0x809)
            {
                LanguageHelper.LoadLanguageFile("pack://siteOfOrigin:,,,../langs/en-us.xaml");
            }
        }

        private void DidoManageControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Deferred to Loaded so that the named child views exist; the setting view also
            // receives this control directly.
            DIDOMonitorView.Init(_lstShaftList);
            DIDOSettingView.Init(_lstShaftList, this);
        }


        /// <summary>
        /// 打开配置窗口时，确定页面所有的Bind属性
        /// </summary>
        /// <returns></returns>
        public override IList<string> GetBindingVariableIdCollection()
        {
            IList<string> lstBindVars = null;

            lock (_lockBindVars)
            {
                // Returns a copy made under the lock, so callers can enumerate it while the list
                // changes.
                lstBindVars = new List<string>(_lstBindVar);
            }
            return lstBindVars;
        }

        public void AddBindVar(string strAddr)
        {
            lock (_lockBindVars)
            {
                _lstBindVar.Add(strAddr);
            }
        }

        public void RemoveAllVar()
        {
            lock (_lockBindVars)
            {
                _lstBindVar.Clear();                
            }
        }

        public void RemoveVar(string strAddr)
        {
            lock (_lockBindVars)
            {
                // Removes only the first matching entry if the same address was added more than
                // once.
                _lstBindVar.Remove(strAddr);
            }
        }
        
        public void ReadDIDOFunction()
        {
            DIDOSettingView.ReadDIDOFunction(); 
        }

        /// <summary>
        /// 清空界面绑定状态
        /// </summary>
        public void ClearFunctionGridView()
        {
            DIDOFunctionView.ClearAll();
        }

        public void GetRecord(out MDDIDOSettingPage.Mode.DIDOBingdingRecord record, string card, string channel)
        {
            DIDOFunctionView.GetRecord(out record, card, channel);
        }

        public void UpdateFunctionGridView()
        {
            DIDOFunctionView.UpdateGrid();
        }
    }
}
