/*
 * Connects one function-diagram page to the device through an IFunctionDiagramInterop, and hands
 * itself to that page as its Interop for reads, writes, translation, navigation and pop-ups. The
 * constructor picks the page: Initialize looks it up in the function-diagram tree, while
 * InitializeEx builds one of several fixed page controls by item id. Most methods forward to the
 * interop, either with the stored ModuleGuid or with a guid argument, and return a fallback such
 * as null, NaN, false or an empty string when no interop is set. StartRefreshVariableValue drives
 * a one-second DispatcherTimer whose ticks update the page values, handle reads and refresh the
 * bottom bar.
 */
using GarneLio.Interop;
using GarneLio.Model;
using GarneLio.WindowModel;
using ObsaTix.Interface;
using ObsaTix.Model;
using ObsaTix.Utility;
using ObsaTix.View;
using EvbevioLogAnalysisContainer.Control;
using MelneLor;
using MDBlackBoxPage;
using MDDIDOSettingPage;
using MDMotorIdentificationPage;
using MDStunePage;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace GarneLio.ViewModel
{
    public class MainViewModel: IVariableInterop
    {
        private IFunctionDiagramInterop   _interop;
        /// <summary>
        /// Set by the constructors that take iLanguageLCID and passed to each page control
        /// InitializeEx creates; it stays 0 after the three-argument constructor.
        /// </summary>
        private int                      _languageLCID;
        /// <summary>
        /// Assigned only by the five-argument constructor; InitializeEx passes it to the DIDO
        /// settings page.
        /// </summary>
        private List<string>             _shaftList;
        /// <summary>
        /// Publicly settable, so the interop can be swapped or cleared after construction; the null
        /// checks in most methods cover the cleared case.
        /// </summary>
        public IFunctionDiagramInterop Interop
        {
            get { return _interop; }
            set { _interop = value; }
        }
        public UInt32 ProductLineID  //产品线ID:伺服=2, 变频器 = 0
        {
            get; set;
        }
        public UInt32 ProductModuleID //产品型号ID
        {
            get; set;
        }
        /// <summary>
        /// Null while refresh is stopped; a non-null value means a timer is running.
        /// </summary>
        private DispatcherTimer _timer = null;
        /// <summary>
        /// Holds the pop-up opened by the latest PopupWindow call, so ActiveWindow and
        /// ClosePopWindow can reach it.
        /// </summary>
        PopUpWindow.PopUp PopUpWindow;
        public string _newView;
        public uint _motorIndex;
        public uint _channelIndex;
        /// <summary>
        /// Leaves _languageLCID at 0 and _shaftList null, then binds the page found in the
        /// function-diagram tree.
        /// </summary>
        public MainViewModel(IFunctionDiagramInterop interop, string moduleGuid, string itemId)
        {
            _interop = interop;
            ModuleGuid = moduleGuid;
            Initialize(moduleGuid, itemId);
        }
        /// <summary>
        /// Builds a page control from a fixed set of item ids instead of looking one up, using the
        /// given language id.
        /// </summary>
        public MainViewModel(IFunctionDiagramInterop interop, string moduleGuid, string itemId, int iLanguageLCID)
        {
            _interop = interop;
            _languageLCID = iLanguageLCID;

            _timer = null;

            ModuleGuid = moduleGuid;
            InitializeEx(moduleGuid, itemId);
        }
        /// <summary>
        /// Takes a shaft list and language id but binds the page through Initialize, the tree
        /// lookup, not InitializeEx.
        /// </summary>
        public MainViewModel(IFunctionDiagramInterop interop, string moduleGuid, string itemId, List<string>  shaftList,  int iLanguageLCID)
        {
            _interop = interop;
            _languageLCID = iLanguageLCID;

            _timer = null;

            _shaftList = shaftList;

            ModuleGuid = moduleGuid;
            Initialize(moduleGuid, itemId);
        }
        public void StartRefreshVariableValue()
        {
            // Stopping first keeps only one timer ticking; a second Start would otherwise leave
            // the earlier timer running with its handler attached.
            StopRefreshVariableValue();
            _timer = new DispatcherTimer();
            _timer.Tick += new EventHandler(OnTimerTick);
            // 1000 ms, so OnTimerTick runs about once a second on the dispatcher of the thread
            // that called Start.
            _timer.Interval = new System.TimeSpan(0, 0, 0, 0, 1000);
            _timer.Start();
        }
        public void StopRefreshVariableValue()
        {
            if (_timer != null)
            {
                _timer.Stop();
                // Clearing the reference lets the null test above tell whether a timer is running.
                _timer = null;
            }
        }
        /// <summary>
        /// Each target is notified only if it exists; either may be null, for example when no page
        /// matched the item id.
        /// </summary>
        public void OnLanguageChanged()
        {
            if (PageView != null)
            {
                PageView.OnLanguageChanged();
            }
            if (bottomBar != null)
            {
                bottomBar.OnLanguageChanged();
            }
        }

        /// <summary>
        /// Set only inside this class by Initialize or InitializeEx, and stays null when the item
        /// id matches nothing.
        /// </summary>
        public PageView PageView
        {
            get; private set;
        }
        /// <summary>
        /// Not assigned in this class; whoever creates the view model sets it, and every use here
        /// checks for null.
        /// </summary>
        public BottomBar bottomBar
        {
            get; set;
        }

        //模块实例的GUID
        private String _moduleGuid = null;
        /// <summary>
        /// The guid used by the overloads that take no guid argument, such as GetVarObj(address)
        /// and GoToPage(pageId).
        /// </summary>
        public string ModuleGuid
        {
            set
            {
                _moduleGuid = value;
            }
            get
            {
                return _moduleGuid;
            }
        }
        public string ReadVarStr(string guid, string address, int perunit)
        {
            if (Interop != null)
            {
                return Interop.ReadVarStr(guid, address, perunit);
            }
            return null;
        }
        /// <summary>
        /// NaN marks a missing interop; callers must test it with double.IsNaN, since NaN never
        /// equals itself.
        /// </summary>
        public double ReadVarDl(string guid, string address)
        {
            if (Interop != null)
            {
                return Interop.ReadVarDl(guid, address );
            }
            return double.NaN;
        }
        /// <summary>
        /// No null check here or in GetVarDl: Interop must be set before calling them.
        /// </summary>
        public string GetVarStr(string guid, string id)
        {
            return Interop.GetVarStr(guid, id);
        }
        public double GetVarDl(string guid, string id)
        {
            return Interop.GetVarDl(guid, id);
        }
        /// <summary>
        /// The interop's bool result is dropped here; the explicit IVariableInterop versions below
        /// return it instead.
        /// </summary>
        public void WriteVarDl(string guid, string address, double value)
        {
            if (Interop != null)
            {
                Interop.WriteVarDl(guid,address, value);
            }
        }
        public void WriteVarStr(string guid,string address, string strValue)
        {
            
            if (Interop != null)
            {
                Interop.WriteVarStr(guid, address, strValue);
            }
        }
        /// <summary>
        /// Callers holding this object as IVariableInterop reach these bool-returning versions,
        /// which also require Interop to be set.
        /// </summary>
        bool IVariableInterop.WriteVarDl(string guid,string id, double value)
        {
            return Interop.WriteVarDl(guid,id,value);
        }
        bool IVariableInterop.WriteVarStr(string guid,string id, string strValue)
        {
            
            return Interop.WriteVarStr(guid,id, strValue);
        }
        /// <summary>
        /// Copies only the address and current value of each input into interop VariableInfo
        /// objects and sends them as one array; the copy is built even when no interop is set.
        /// </summary>
        public void DownloadVariables(string guid, VariableInfo_Iner[] arrVars)
        {
            Collection<VariableInfo> col = new Collection<VariableInfo>();

            foreach (VariableInfo_Iner iner in arrVars)
            {
                VariableInfo info = new VariableInfo();
                info.Addr = iner.Addr;
                info.CurrentVal = iner.CurentVal;
                col.Add(info);
            }
            if (_interop != null)
            {
                VariableInfo[] arrvars = col.ToArray();
                // Passed by ref, so the interop may change the array, but nothing is copied back
                // into arrVars.
                _interop.DownloadVariables(guid, ref arrvars);
            }
        }
        /// <summary>
        /// Returns String.Empty rather than null when no interop is set.
        /// </summary>
        public string ReadFivesegmentValue(string guid, string id)
        {
            if (Interop != null)
            {
                return Interop.ReadFivesegmentValue(guid, id);
            }
            return String.Empty;
        }
        /// <summary>
        /// Uses the stored ModuleGuid; the overload further down takes the guid explicitly.
        /// </summary>
        public IList<String> GetVariableOptionCollection(string address)
        {
            if (Interop !=null)
            {
                return  Interop.GetVariableOptionCollection(ModuleGuid, address);
            }
            return null;
        }
        public VarObj GetVarObj(string address)
        {
            if (Interop != null)
            {
                return Interop.GetVarObj(ModuleGuid, address);
            }
            return null;
        }
        public string Translate(string original)
        {
            if (Interop != null)
            {
                return Interop.Translate(original);
            }
            // Without an interop the translation is null, so PopupWindow would then set a null
            // title.
            return null;
        }
        public int GetLanguageId()
        {
            if (Interop != null)
            {
                return Interop.GetLanguageId();
            }
            // 0x0804 is the Windows LCID for Simplified Chinese (PRC), used when no interop can
            // report a language.
            return 0x0804;
        }
        /// <summary>
        /// Opens WriterLinkerVarWindow modally for the address and writes the chosen Value back as
        /// a string only when the dialog returns true; every path returns null.
        /// </summary>
        public string GetLinkerOption(string address)
        {
            var window = new WriterLinkerVarWindow();
            window.SetAddress(address);
            window.SetMainViewModel(this);
            // A window with a fixed Width and Height, neither NaN so not auto-sized, is made
            // non-resizable.
            if (!double.IsNaN(window.Width) && !double.IsNaN(window.Height))
            {
                window.ResizeMode = ResizeMode.NoResize;
            }
            // ShowDialog returns bool?, so comparing with true treats both false and null as
            // cancelled.
            if (true == window.ShowDialog())
            {
                var value = window.Value;
                if (Interop != null)
                {
                    Interop.WriteVarStr(ModuleGuid, address , value);
                }
            }
            return null;
        }
        /// <summary>
        /// Finds the leaf by page id within this module, asks the interop to navigate to the leaf's
        /// id, then selects the sub-page on its element.
        /// </summary>
        public void GoToPage(string pageId, int subPageIndex = 0)
        {
            FunctionDiagramLeafItem item = FunctionDiagramInfoManager.FindFunctionDiagramItemByPageId(ModuleGuid, pageId);
            if(item != null)
            {
                var id = item.Id;
                if (_interop != null)
                {
                    _interop.GoToPageById(ModuleGuid, id);
                    // The element is cast with as and used without a null check, so the leaf's
                    // Element must be a PageView.
                    var pageView = item.Element as PageView;
                    pageView.GotoSubPage(subPageIndex);
                }
            }            
        }
        /// <summary>
        /// Returns the interop's CModuleInfo, or null when there is no interop or it returned null.
        /// </summary>
        public CModuleInfo GetModuleInfo(string guid)
        {
            if (this.Interop != null)
            {
                CModuleInfo info = this.Interop.GetModuleInfo(guid);
                if (info != null)
                    return info;
            }
            else
            {
                return null;
            }
            return null;
        }
        public string GetAddressByVarName(string guid, string varName)
        {
            if (Interop != null)
            {
                return Interop.GetAddressByVarName(guid, varName);
            }
            return null;
        }
        /// <summary>
        /// Page ids come first, then bottom-bar ids; duplicates are kept, and the result is an
        /// empty list, not null, when neither exists.
        /// </summary>
        public IList<String> GetBindingVariableIdCollection()
        {
            List<string> listVariableID = new List<string>();
            if (PageView != null)
            {
                listVariableID.AddRange(PageView.GetBindingVariableIdCollection());
            }
            if (bottomBar != null)
            {
                listVariableID.AddRange(bottomBar.GetBindingVariableIdCollection());
            }
            return listVariableID;
        }
        /// <summary>
        /// Looks the item up by module guid and item id; if the leaf's element is a PageView it
        /// becomes this model's page and gets this object as its Interop. A missing item or a
        /// non-PageView element leaves PageView null.
        /// </summary>
        private void Initialize(string moduleGuid, string itemId)
        {
            FunctionDiagramLeafItem fdItem = FunctionDiagramInfoManager.FindFunctionDiagramItem(moduleGuid,itemId);
            if(fdItem != null)
            {
                PageView = fdItem.Element as PageView;
                if(PageView != null)
                {
                    PageView.Interop = this;
                }
            }
        }
        /// <summary>
        /// Maps fixed item ids to page controls. The ids are tested one after another without else,
        /// but since they are all distinct at most one matches; any other id leaves PageView null.
        /// </summary>
        private void InitializeEx(string moduleGuid, string itemId)
        {
            if ("MD_800DIDOSettingPage".Equals(itemId))
            {
                PageView = new DidoManageControl(this ,_languageLCID, moduleGuid ,this._shaftList);
            }
            //数据页的初始化
            //参数宏
            if ("MD_ParamterMarcoPage".Equals(itemId))
            {
                PageView = new ParameterMarcoPage.ParameterMarcoControl(this, _languageLCID ,moduleGuid);
            }
            //黑匣子
            if("MD_BlackBoxDataPage".Equals(itemId))
            {
                PageView = new MDBlackBoxControl(this, _languageLCID, moduleGuid);
            }
            if ("MD_StunePage".Equals(itemId))
            {
                PageView = new MDStuneControl(this, _languageLCID);
            }
            //参数向导
            if ("MD_ParamWizard".Equals(itemId))
            {
                PageView = new MDStunePage.MDParamWizardControl(this,_languageLCID, moduleGuid);
            }
            //电机辨识
            if("MD_MotorIdentification".Equals(itemId))
            {
                PageView = new MDMotorIdentificationControl(this, _languageLCID );
            }
            if ("MD_LogContainer".Equals(itemId))
            {
                PageView = new LogMainControl(this, _languageLCID);
            }
            if ("MD_LogAnalysisContainer".Equals(itemId))
            {
                PageView = new LogAnalysisMainControl(this, _languageLCID);
            }
            // Unlike Initialize, this also stamps the module guid onto the page's strGuid.
            if (PageView != null)
            {
                PageView.Interop = this;
                PageView.strGuid = moduleGuid;
            }
        }
        /// <summary>
        /// Reads the tag for this module from FunctionDiagramInfoManager, not from the interop, so
        /// no interop is needed.
        /// </summary>
        public string GetElectronic()
        {
            return FunctionDiagramInfoManager.GetElectronicTagByModuleGuid(ModuleGuid);
        }
        public CFiveSegmentInfo GetFiveSegmentInfo(string address)
        {
            if (this.Interop != null)
            {
                return this.Interop.GetFiveSegmentInfo(ModuleGuid, address);
            }
            else
            {
                return null;
            }
        }
        public string GetElectronicByModuleGuid(string moduleGuid)
        {
            return FunctionDiagramInfoManager.GetElectronicTagByModuleGuid(moduleGuid);
        }
        /// <summary>
        /// False when no interop is attached; IsOnline(guid) below asks the same kind of question
        /// for any guid through a different interop call.
        /// </summary>
        public bool IsModuleOnline()
        {
            return Interop == null ? false : Interop.IsModuleOnline(ModuleGuid);
        }
        public object GetFunctionParam(string guid, string key, string parameter)
        {
            if (Interop != null)
            {
               return Interop.GetFunctionParam(guid, key, parameter);
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Loads the popup view by reflection from the function diagram's view assembly in the
        /// application folder, InoFunctionDiagramView.dll, which also holds the pop-ups; the class
        /// is looked up in a device-specific PopUp namespace when deviceName is non-empty. Shows
        /// the popup modally and returns the view after the dialog closes.
        /// </summary>
        public UserControl PopupWindow(UserControl containerView, string className, string title,string deviceName)
        {
            string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InoFunctionDiagramView.dll");

            // A new PopUp replaces any earlier one in the field, so ActiveWindow and
            // ClosePopWindow act only on the latest.
            this.PopUpWindow = new PopUpWindow.PopUp();
            string nameSpace = "EvbevioFunctionDiagramView.View.PopUp";
            // For deviceName "Abc" the namespace becomes
            // EvbevioFunctionDiagramView.View.Abc.PopUp; null is not equal to "", so a null
            // deviceName gives EvbevioFunctionDiagramView.View..PopUp.
            if (deviceName != "")
            {
                nameSpace = "EvbevioFunctionDiagramView.View." + deviceName + ".PopUp";
            }
            UserControl view = ReflectionHelper.CreateInstance<UserControl>(filePath, nameSpace, className);

            // The (view as PageView) member accesses require the loaded class to derive from
            // PageView; for any other UserControl they throw.
            if (view != null)
            {
                (view as PageView).Interop = this;
                (view as PageView).strGuid = ModuleGuid;
                this.PopUpWindow.Content = view;
                this.PopUpWindow.Title = Translate(title);

                // Example: a view sized 400 by 300 gets a non-resizable 520 by 390 window, while
                // an auto-sized view leaves the window at its default size.
                if (!double.IsNaN(view.Width) && !double.IsNaN(view.Height))
                {
                    double width = view.Width; //弹出窗口宽度
                    double height = view.Height; //弹出窗口高度
                    this.PopUpWindow.Width = width * 1.3;
                    this.PopUpWindow.Height = height * 1.3;
                    this.PopUpWindow.ResizeMode = ResizeMode.NoResize;
                }

                // A direct cast: a containerView that is not a PageView throws here, while a null
                // one passes and skips the block.
                PageView pageView = (PageView)containerView;
                if(pageView != null)
                {
                    // The pop-up is registered with the container and up to two ancestors through
                    // ParientView, so the container, its parent and its grandparent each hold it.
                    pageView.SetPopUpPageView(view as PageView);
                    PageView currentPageView = pageView.ParientView;
                    if(currentPageView != null)
                    {
                        currentPageView.SetPopUpPageView(view as PageView);
                        PageView superClassView = currentPageView.ParientView;
                        if (superClassView != null)
                        {
                            superClassView.SetPopUpPageView(view as PageView);
                        }
                    }
                    pageView.strGuid = ModuleGuid;
                    var currentView = view as PageView;
                    if(currentView != null)
                    {
                        // TagView links the pop-up back to the container that opened it.
                        currentView.TagView = pageView;
                    }
                    
                }
                
                // ShowDialog blocks until the pop-up closes, so the view is returned in its final
                // state.
                this.PopUpWindow.ShowDialog();
                return view;
            }
            return null;
        }
        /// <summary>
        /// Looks the page up under this model's ModuleGuid but navigates with the guid argument,
        /// whereas the two-argument overload uses ModuleGuid for both.
        /// </summary>
        public void GoToPage(string guid ,string pageId, int subPageIndex)
        {
            FunctionDiagramLeafItem item = FunctionDiagramInfoManager.FindFunctionDiagramItemByPageId(_moduleGuid, pageId);
            if(item != null)
            {
                var id = item.Id;
                if (_interop != null)
                {
                    _interop.GoToPageById(guid, id);
                    var pageView = item.Element as PageView;
                    pageView.GotoSubPage(subPageIndex);
                }
            }
        }
        //激活子窗体
        public void ActiveWindow()
        {
            if (this.PopUpWindow != null)
            {
                this.PopUpWindow.Activate();
            }
        }
        /// <summary>
        /// Closes the pop-up stored by the latest PopupWindow call, if there is one.
        /// </summary>
        public void ClosePopWindow(string pageName)
        {
            if (this.PopUpWindow != null)
            {
                //弹出窗体关闭动作
                this.PopUpWindow.Close();
            }
        }

        /// <summary>
        /// Each tick runs three steps in this order: push values into the page controls, let the
        /// page handle read values, then refresh the bottom bar.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            UpdateControlValue();
            HandleReadValue();
            UpdateButtonBar();
        }
        private void UpdateButtonBar()
        {
            // Skipped while the bottom bar reports IsFocus, so its contents are left alone for
            // that tick.
            if(bottomBar != null && !(bottomBar.IsFocus))
            {
                bottomBar.GetVariableList();
            }
        }
        private void HandleReadValue()
        {
            if (PageView != null)
            {
                PageView.HandleReadValue();
            }
        }
        private void UpdateControlValue()
        {
            if (PageView != null)
            {
                PageView.UpdateControlValue();
            }
        }
        /// <summary>
        /// Reads the current motor and channel from the CurrentMotorIndex singleton and returns
        /// null unless both are non-empty; otherwise it returns a two-element list with the motor
        /// first.
        /// </summary>
        public List<string> GetComboBoxText()
        {
            List<string> strMotorAndChannel = new List<string>();
            if (string.IsNullOrEmpty(CurrentMotorIndex.GetInstance().MotorItem)
                || string.IsNullOrEmpty(CurrentMotorIndex.GetInstance().ChannelItem))
            {
                return null;
            }
            strMotorAndChannel.Add(CurrentMotorIndex.GetInstance().MotorItem);
            strMotorAndChannel.Add(CurrentMotorIndex.GetInstance().ChannelItem);

            return strMotorAndChannel;
        }
        public ExternGroupInfo GetExternGroupInfo(string address)
        {
            if (_interop != null)
            {
                // Uses the generic GetFunctionParam with key "ExternGroupInfo"; a null result
                // passes through the cast, but an object of another type throws
                // InvalidCastException.
                return (ExternGroupInfo)_interop.GetFunctionParam(ModuleGuid, "ExternGroupInfo", address);
            }
            return null;
        }
        public CGroupVarInfo GetGroupVarInfo(string groupName)
        {
            if (_interop != null)
            {
                // Same pattern with key "GroupVarInfo" and the group name as the parameter.
                return (CGroupVarInfo)_interop.GetFunctionParam(ModuleGuid, "GroupVarInfo", groupName);
            }
            return null;
        }
        public Dictionary<string, Tuple<string, string>> GetCommunicationParamByID(string sheetName, string id)
        {
            if (_interop != null)
            {
                return _interop.GetCommunicationParamByID(ModuleGuid, sheetName, id);
            }
            return null;
        }
        public IList<String> GetVariableOptionCollection(string guid,string address)
        {
            if (_interop != null)
            {
                return _interop.GetVariableOptionCollection(guid, address);
            }
            return null;
        }
        public VarObj GetVarObj(string guid, string address)
        {
            if (_interop != null)
            {
                return _interop.GetVarObj(guid, address);
            }
            return null;
        }
        /// <summary>
        /// Follows the same dialog flow as the one-argument overload, but writes to the given guid
        /// and then reads the variable back as a double, discarding the value.
        /// </summary>
        public string GetLinkerOption(string guid, string address)
        {
            var window = new WriterLinkerVarWindow();
            window.SetAddress(address);
            window.SetMainViewModel(this);
            if (!double.IsNaN(window.Width) && !double.IsNaN(window.Height))
            {
                window.ResizeMode = ResizeMode.NoResize;
            }
            if (true == window.ShowDialog())
            {
                var value = window.Value;
                if (_interop != null)
                {
                    _interop.WriteVarStr(guid, address ,value);
                    _interop.ReadVarDl(guid, address);
                }
            }
            return null;
        }
        public CFiveSegmentInfo GetFiveSegmentInfo(string guid,string address)
        {
            if (_interop != null)
            {
                return _interop.GetFiveSegmentInfo(guid, address);
            }
            return null;
        }
        public bool IsOnline(string guid)
        {
            return  _interop == null ? false : _interop.IsOnline(guid);
        }
        #region IVariableInterop 成员
        VarObj IVariableInterop.GetVarObj(string guid, string address)
        {
            if (_interop != null)
            {
                return _interop.GetVarObj(guid, address);
            }
            return null;
        }
        /// <summary>
        /// Converts the interop's VariableInfo into a VariableInfo_Iner field by field and copies
        /// each option item into a new collection; without an interop it returns an empty
        /// VariableInfo_Iner, not null.
        /// </summary>
        VariableInfo_Iner IVariableInterop.GetVariableInfo(string guid, string address)
        {
            VariableInfo_Iner result = new VariableInfo_Iner();
            if (_interop != null)
            {
                // info and info.Items are used without null checks, so the interop must return an
                // object whose Items array is non-null.
                VariableInfo info = _interop.GetVarInfo(guid, address) ;
                result.Name = info.Name;
                result.MinVal = info.MinVal;
                result.MaxVal = info.MaxVal;
                result.DefaultVal = info.DefaultVal;
                result.Addr = info.Addr;
                result.CurentVal = info.CurrentVal;
                result.UnitName = info.UnitName;
                result.Precision = info.Precision;
                result.Items = new Collection<VariableItem_Iner>();
                result.ModifyType = info.ModifyType;
                result.VarEnumType = info.VarEnumType;
                result.ShowType = info.ShowType;

                int nItemsCount = info.Items.Length;
                for (int i = 0; i < nItemsCount; ++i)
                {
                    VariableItem_Iner item = new VariableItem_Iner();
                    item.ItemName = info.Items[i].ItemName;
                    item.ItemVal = info.Items[i].ItemVal;
                    result.Items.Add(item);
                }
            }
            return result;
        }
        /// <summary>
        /// Forwards a read of wLen words at wAddr, letting the interop fill the ref array and size;
        /// returns false when no interop is set, otherwise the interop's result.
        /// </summary>
        public bool ReadParamCopy(string guid, UInt16 wAddr, UInt16 wLen, ref UInt16[] arrOutFileData, ref UInt16 wDataSize)
        {
            if (_interop != null)
            {
                return _interop.ReadParamCopy(guid, wAddr, wLen, ref arrOutFileData, ref wDataSize);
            }
            else
                return false;
        }

        public bool WriteParamCopy(string guid, ushort wAddr, ushort wDataLen, ushort[] lpFileData, ref ushort wDataSize)
        {
            if (_interop != null)
            {
                // Only the first wDataLen words are sent: a 100-element buffer with wDataLen 10
                // sends 10 words, and a wDataLen larger than the buffer sends all of it; wDataSize
                // is left as the caller passed it.
                ushort[] data = lpFileData.Take(wDataLen).ToArray();
                return _interop.WriteParamCopy(guid, wAddr, ref data);
            }
            else
                return false;

        }

        /// <summary>
        /// The three ReadFreeFile methods forward the open, per-frame data and close reads for a
        /// file type and index unchanged, and each returns false when no interop is set.
        /// </summary>
        public bool ReadFreeFileOpen(string strModuleGuid, ushort wFileType, ushort wFileIndex, ushort wMaxLength, ushort wMaxAnswerTimes, ref byte[] lpReturnData, ref ushort wDataSize)
        {
            if (_interop != null)
            {
                return _interop.ReadFreeFileOpen(strModuleGuid, wFileType, wFileIndex, wMaxLength, wMaxAnswerTimes, ref lpReturnData, ref wDataSize);
            }
            else
                return false;
        }

        /// <summary>
        /// wFrameIndex is a uint, wider than the ushort file fields, and is passed on as it is.
        /// </summary>
        public bool ReadFreeFileData(string strModuleGuid, ushort wFileType, ushort wFileIndex, uint wFrameIndex, ushort wMaxAnswerTimes, ref byte[] arrOutFileData, ref ushort wDataSize)
        {
            if (_interop != null)
            {
                return _interop.ReadFreeFileData(strModuleGuid, wFileType, wFileIndex, wFrameIndex, wMaxAnswerTimes, ref arrOutFileData, ref wDataSize);
            }
            else
                return false;
        }

        public bool ReadFreeFileClose(string strModuleGuid, ushort wFileType, ushort wFileIndex, ref byte[] lpReturnData, ref ushort wDataSize)
        {
            if (_interop != null)
            {
                return _interop.ReadFreeFileClose(strModuleGuid, wFileType, wFileIndex, ref lpReturnData, ref wDataSize);
            }
            else
                return false;
        }

        #endregion IVariableInterop 成员
    }
}
