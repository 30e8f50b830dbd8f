/*
 * Connects a WPF page's controls to an IVariableInterop back end, passing the page's strGuid
 * context with each variable call except GetCommunicationParamByID. Addresses given as hex,
 * variable names or decimal text are first turned into decimal strings by ConvertToDecimalAddr. A
 * page can hold a PopUpView and a ChildView, which receive this page's Interop when attached.
 * Several operations cascade from the page to those nested views: collecting bound variable IDs,
 * pushing current values into bound controls, and translating static text. Static text is
 * harvested from the logical tree and later rewritten under keys of the form namespace.name, so
 * the harvest and translate walks must build the same names for the same controls. The file also
 * reads a device file in three stages (open, numbered block reads, close), retrying busy replies
 * and posting progress to the page's dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using ObsaTix.BaseControl;
using ObsaTix.Control;
using ObsaTix.Model;
using System.Collections;
using ObsaTix.Interface;
using ObsaTix.Window;
using System.Text.RegularExpressions;
using MelneLor.Interop;

namespace ObsaTix.View
{
    /// <summary>
    /// 页面UserControl类
    /// 在此类中集成了对PLC变量的处理等操作
    /// </summary>
    public class PageView : UserControl
    {
        // 集成处理函数代号操作窗口
        private System.Windows.Window _functionCodeMenuWindow;
        // 集成处理变量交互操作"_variableInterop"
        private IVariableInterop _variableInterop;
        // 抵组合集合
        private List<string> _collection = new List<string>();
        //通讯上下文
        public String strGuid = "";

        // 页面的父容器

        public PageView ParientView;
        // 页面名称只读属性
        public virtual string PageName { get { return string.Empty; } }
        // 页面id只读属性
        public virtual string PageId { get { return string.Empty; } }
        /// <summary>
        /// 根据地址返回对应变量的选项集合
        /// @address 变量的地址
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public IList<string> GetVariableOptionCollection(string address)
        {
            // Hex and named addresses reach Interop as a decimal string. The result is never null:
            // without Interop, or when Interop returns null, the caller gets an empty list, so it
            // can be enumerated directly.
            string decimalAddr = ConvertToDecimalAddr(address);
            IList<string> list = new List<string>();
            if (Interop != null)
            {
                list = Interop.GetVariableOptionCollection(strGuid, decimalAddr);
            }
            if (list == null)
            {
                list = new List<string>();
            }
            return list;
        }
        /// <summary>
        /// 将地址转换为十进制地址
        /// @address 变量的地址
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        private string ConvertToDecimalAddr(string address)
        {
            // Both "0x1A" and "0X1A" become "26". Convert.ToInt32 with base 16 throws
            // FormatException on non-hex digits. It reads eight digits with the top bit set as
            // two's complement, so "0xFFFFFFFF" becomes "-1". A null address throws at StartsWith.
            if (address.StartsWith("0x") || address.StartsWith("0X"))
            {
                return Convert.ToInt32(address.Substring(2), 16).ToString();
            }
            else if (address.Contains("-"))
            {
                return GetAddressByVarName(address);
            }
            return address;
        }

        public VarObj GetVarObj(string address)
        {
            // There are three outcomes. The result is null when no Interop is attached, a new
            // default VarObj when Interop has nothing for the address, and Interop's own object
            // otherwise. So a connected page never returns null here, even for unknown addresses.
            string decimalAddr = ConvertToDecimalAddr(address);
            if (Interop != null)
            {
                var varObj = Interop.GetVarObj(strGuid, decimalAddr);
                if (varObj != null)
                {
                    return varObj;
                }
                return new VarObj();
            }
            return null;
        }

        public string Translate(string original)
        {
            // Falls back to the input text. UpdateLanguage relies on this: when the result equals
            // the key it passed, no translation exists and the control is left unchanged.
            if (Interop != null)
            {
                var result = Interop.Translate(original);
                if (result != null)
                    return result;
            }
            return original;
        }
        /// <summary>
        /// 页面跳转功能
        /// @pageId 页面ID
        /// @subPageIndex 页面索引  默认为0
        /// </summary>
        /// <param name="pageId"></param>
        /// <param name="subPageIndex"></param>
        public void GoToPage(string pageId, int subPageIndex = 0)
        {
            // Navigation is delegated to Interop together with strGuid. Without Interop the call
            // does nothing.
            if (Interop != null)
            {
                Interop.GoToPage(strGuid, pageId, subPageIndex);
            }
        }
        /// <summary>
        /// 连接变量的处理函数代号窗口
        /// </summary>
        private System.Windows.Window FunctionCodeMenuWindow
        {
            get
            {
                // One option window is built per page on first access, hidden at once, and then
                // reused by every later ShowWindow call.
                if (_functionCodeMenuWindow != null)
                    return _functionCodeMenuWindow;
                _functionCodeMenuWindow = new FunctionCodeOptionWindow();
                _functionCodeMenuWindow.Hide();
                return _functionCodeMenuWindow;
            }
        }

        public UserControl ShowDialog(string pageName, string title, string strNamespace)
        {
            if (Interop != null)
            {
                // Passes this page as the first argument along with the popup's name, title and
                // namespace, and returns the control Interop produced. Without Interop the result
                // is null.
                return Interop.PopupWindow(this, pageName, title, strNamespace);
            }
            return null;
        }
        
        public void ActiveWindow()
        {
            if (Interop != null)
            {
                // Without Interop this does nothing. SelectLinkerOption calls it in every case.
                Interop.ActiveWindow();
            }
        }
        /// <summary>
        /// 函数代号窗口
        /// </summary>
        /// <param name="position"></param>
        /// <param name="varOptionCollection"></param>
        /// <param name="element"></param>
        /// <param name="address"></param>
        public void ShowWindow(Point position, IList<string> varOptionCollection, UIElement element, string address)
        {
            // The window's top edge starts at the click point. If its bottom would reach or pass
            // the virtual screen height, the window is moved above the point. Example: screen
            // height 1080, window height 300, Y 900 gives 900 + 300 = 1200, which is at least
            // 1080, so Top becomes 600. Left is never adjusted.
            string decimalAddr = ConvertToDecimalAddr(address);
            var height = SystemParameters.VirtualScreenHeight;
            FunctionCodeMenuWindow.Top = position.Y;
            if (position.Y + FunctionCodeMenuWindow.Height >= height)
            {
                FunctionCodeMenuWindow.Top = position.Y - FunctionCodeMenuWindow.Height;
            }
            FunctionCodeMenuWindow.Left = position.X;
            // FunctionCodeMenuWindow was read just above, so the backing field is set by now. The
            // getter creates a FunctionCodeOptionWindow, so this match succeeds, and the window
            // receives the options, this page, the source element and the decimal address before
            // it is shown.
            if (_functionCodeMenuWindow is FunctionCodeOptionWindow functionCodeOptionWindow)
            {
                functionCodeOptionWindow.UpdateValue(varOptionCollection, this, element, decimalAddr);
            }
            // Topmost is set again on every call, just before Show.
            FunctionCodeMenuWindow.Topmost = true;
            FunctionCodeMenuWindow.Show();
        }
        /// <summary>
        /// 连接器选项值，根据前端设定的架构器选项地址获取连接器选项
        /// @address 架构器选项地址
        /// </summary>
        /// <param name="element"></param>
        /// <param name="address"></param>
        public void SelectLinkerOption(UIElement element, string address)
        {
            // ActiveWindow runs even when Interop is null, in which case both calls do nothing.
            string decimalAddr = ConvertToDecimalAddr(address);
            if (Interop != null)
            {
                Interop.GetLinkerOption(strGuid, decimalAddr);
            }
            ActiveWindow();
        }
        /// <summary>
        /// 获得从上往下的父容器的UserControl数据集合
        /// </summary>
        /// <returns></returns>
        public virtual IList<string> GetBindingVariableIdCollection()
        {
            // The result comes in this order: IDs from this page's visual tree, then everything
            // the popup and the child report, then this page's manually added IDs. The nested
            // calls are virtual and recursive, so their own nested views and manual IDs are
            // included too. Duplicates are kept because a List is used.
            List<string> listIds = new List<string>();
            listIds.AddRange(GetBindingVariableIdCollection(this));
            if (PopUpView != null)
            {
                listIds.AddRange(PopUpView.GetBindingVariableIdCollection());
            }
            if (ChildView != null)
            {
                listIds.AddRange(ChildView.GetBindingVariableIdCollection());
            }
            foreach (var id in _collection)
            {
                listIds.Add(id);
            }
            return listIds;
        }
        protected IList<string> GetBindingVariableIdCollection(DependencyObject obj)
        {
            List<string> list = new List<string>();
            var count = VisualTreeHelper.GetChildrenCount(obj);
            for (var i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                // Descent stops at a BindingVariableControl: controls nested inside one are not
                // searched. A bound control with an empty VariableId is skipped, not descended
                // into. Other elements are searched recursively, depth first in child order.
                if (child is BindingVariableControl)
                {
                    var varId = (child as BindingVariableControl).VariableId;
                    if (varId != string.Empty)
                    {
                        list.Add(varId);
                    }
                }
                else
                {
                    var collection = GetBindingVariableIdCollection(child);
                    if (collection != null)
                    {
                        list.AddRange(collection);
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// 激活获取变量访问数据
        /// </summary>
        public void ActiveReadControlValue()
        {
            // Every manually added ID is read through Interop with page index 0, and the returned
            // strings are not kept. Interop must be set before this is called.
            int pageIndex = 0;
            foreach (var id in _collection)
            {
                Interop.ReadVarStr(strGuid, id, pageIndex);
            }
        }
        /// <summary>
        /// 由页面UI更新变量值
        /// </summary>
        public void UpdateControlValue()
        {
            // Pushes current values into bound controls of this page, then the popup's visual
            // tree, then the child's. Only one level of nesting is covered: a popup's own
            // PopUpView or ChildView is reached only if it sits inside a visual tree being walked.
            UpdateChildControlValue(this);
            UpdatePopUpValue();
            UpdateChildValue();
        }
        /// <summary>
        /// 子容器UI更新变量值
        /// </summary>
        public void UpdateChildValue()
        {
            if (ChildView != null)
            {
                UpdateChildControlValue(ChildView);
            }
        }
        /// <summary>
        /// 动态更新容器的UI变量值
        /// </summary>
        public void UpdatePopUpValue()
        {
            if (PopUpView != null)
            {
                UpdateChildControlValue(PopUpView);
            }
        }
        /// <summary>
        /// 更新容器UI中绑定变量的值
        /// 因为变量值地址及变量类型均由父容器传递而来
        ///此方法用于更新容器UI中绑定变量的值
        /// </summary>
        /// <param name="obj"></param>
        private void UpdateChildControlValue(DependencyObject obj)
        {
            var count = VisualTreeHelper.GetChildrenCount(obj);
            for (var i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                // A BindingVariableControl with no VariableId is descended into, and so is every
                // control when Interop is null, so nested bound controls are still visited. This
                // differs from GetBindingVariableIdCollection. A null or empty value from
                // GetVarStr leaves the control's current display untouched.
                if (child is BindingVariableControl)
                {
                    var control = child as BindingVariableControl;
                    if (control.VariableId != string.Empty && Interop != null)
                    {
                        var variableId = control.VariableId;

                        var value = Interop.GetVarStr(strGuid, variableId);
                        //格式化数据
                        if (value != null && !value.Equals(""))
                        {
                            control.UpdateValue(value);
                        }
                    }
                    else
                    {
                        UpdateChildControlValue(child);
                    }
                }
                else
                {
                    UpdateChildControlValue(child);
                }
            }
        }
        /// <summary>
        /// 变量读操作
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string ReadVarStr(string id)
        {
            // Returns null without Interop, whereas GetVarStr returns "" in the same case, so
            // callers must check the sentinel that matches the method they used. Both overloads
            // read with page index 0.
            if (Interop != null)
            {
                return Interop.ReadVarStr(strGuid, id, 0);
            }
            return null;
        }
        /// <summary>
        /// 变量读操作
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string ReadVarStr(int id)
        {
            if (Interop != null)
            {
                // The integer is sent as its decimal text (26 becomes "26") and does not go
                // through ConvertToDecimalAddr.
                return Interop.ReadVarStr(strGuid, id.ToString(), 0);
            }
            return null;
        }
        /// <summary>
        /// 根据变量值
        /// 变量ID，用ReadVarStr读出来的变量，可以用这个方法解析数值
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public double ReadVarDl(string id)
        {
            // Without Interop the result is double.NaN, not 0. NaN compares unequal to every
            // value, itself included, so callers should test it with double.IsNaN.
            if (Interop != null)
            {
                return Interop.ReadVarDl(strGuid, id);
            }
            return double.NaN;
        }

        /// <summary>
        /// 根据变量ID(String类型），直接获取变量的格式化值
        ///  实时更新,变化更新,通讯异常和监控断开时返回性能值,调用make让变化检测更新,无则立即返回
        /// 变量ID，用ReadVarStr读出来的变量，可以用这个方法解析数值
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public double GetVarDl(string id)
        {
            if (Interop != null)
            {
                // Uses the same NaN fallback as ReadVarDl. ReadLinkerOptionValue only reaches this
                // call once an address has been resolved.
                return Interop.GetVarDl(strGuid, id);
            }
            return double.NaN;
        }

        /// <summary>
        /// 根据变量ID(String类型），直接获取变量的格式化值
        ///  实时更新,变化更新,通讯异常和监控断开时返回性能值,调用make让变化检测更新,无则立即返回
        /// 变量ID，用ReadVarStr读出来的变量，可以用这个方法解析数值
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetVarStr(string id)
        {
            if (Interop != null)
            {
                // Returns "" rather than null without Interop. GetLinkerOptionAddress treats an
                // empty result as "no option text" and returns an empty address.
                return Interop.GetVarStr(strGuid, id);
            }
            return "";
        }


        /// <summary>
        /// 写Double变量
        /// @ id 变量ID
        /// @ value 值
        /// </summary>
        /// <param name="id"></param>
        /// <param name="value"></param>
        public bool WriteVarDl(string id, double value)
        {
            if (Interop != null)
            {
                // Returns false both when Interop is missing and when Interop reports a failed
                // write, so false alone does not tell the two apart.
                return Interop.WriteVarDl(strGuid, id, value);
            }
            return false;
        }
        /// <summary>
        /// 写文本
        /// </summary>
        /// <param name="id"></param>
        /// <param name="strValue"></param>
        public void WriteVarStr(string id, string strValue)
        {
            if (Interop != null)
            {
                // Returns nothing, so a caller cannot tell whether the write reached Interop.
                // Without Interop the value is dropped.
                Interop.WriteVarStr(strGuid, id, strValue);
            }
        }

        /// <summary>
        /// 读取指定位数的文本值
        /// 当用户设置了位数，并且该变量为五段码控制架构器时，只返回显示值，否则返回空""
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string ReadFivesegmentValue(string id)
        {
            if (Interop != null)
            {
                // Returns string.Empty without Interop, the same value the summary gives for
                // variables that do not qualify.
                return Interop.ReadFivesegmentValue(strGuid, id);
            }
            return string.Empty;
        }
        /// <summary>
        /// 处理容器读数据
        /// 一般不建议用户使用
        /// </summary>
        public virtual void HandleReadValue()
        {
            // The base version only forwards, first to the popup and then to the child. The call
            // is virtual, so each nested view's override runs and may forward further down.
            if (PopUpView != null)
            {
                PopUpView.HandleReadValue();
            }
            if (ChildView != null)
            {
                ChildView.HandleReadValue();
            }
        }
        /// <summary>
        /// 读取页面语言变更的值
        /// 获取UI文件上具备名称空间的文本数据
        /// </summary>
        public virtual void OnLanguageChanged()
        {
            // The text returned by ToString, trimmed by viewNamespace below, is the prefix of
            // every translation key built for this page.
            var codeNamespace = ToString();
            // This keeps the type name from the first ".View" onward, dropping its leading dot.
            // Example: "ObsaTix.View.Main" gives "View.Main". A name without ".View" is kept
            // whole.
            Func<string, string> viewNamespace = (x) =>
            {
                int index = x.IndexOf(".View");
                if (-1 != index)
                {
                    x = x.Substring(index + 1);
                }
                return x;
            };
            // Each view is translated against its own namespace: this page first, then the child,
            // then the popup. All three walks call this page's Translate, so this page's Interop
            // does every lookup.
            UpdateLanguage(this, viewNamespace(codeNamespace));
            if (ChildView != null)
            {
                codeNamespace = ChildView.ToString();
                UpdateLanguage(ChildView, viewNamespace(codeNamespace));
            }
            if (PopUpView != null)
            {
                codeNamespace = PopUpView.ToString();
                UpdateLanguage(PopUpView, viewNamespace(codeNamespace));
            }
            // By this point codeNamespace holds the popup's name if there is a popup, otherwise
            // the child's, otherwise this page's, and that name starts the ChildPageDictionary
            // keys. An entry keeps its old value when Translate echoes the key and takes the
            // translation otherwise. The rebuilt dictionary is then assigned back, which only has
            // an effect when a subclass overrides the setter.
            if (ChildPageDictionary != null)
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                string key = viewNamespace(codeNamespace);
                foreach (var item in ChildPageDictionary)
                {
                    // key builds on its own value on each pass, so later keys carry every earlier
                    // key in their path. Example: keys A, B give "p.A", then "p.A.B".
                    key = string.Format("{0}.{1}", key, item.Key);
                    string text = Translate(key);
                    result.Add(item.Key, key == text ? item.Value : text);
                }
                ChildPageDictionary = result;
            }
        }
        public int GetLanguageId()
        {
            // Without Interop the fixed value 2052 is returned, not an error value.
            if (Interop != null)
                return Interop.GetLanguageId();
            return 2052;
        }
        /// <summary>
        /// 设置动态容器
        /// 容器控制器会调用此方法，用户切勿随便调用
        /// </summary>
        /// <param name="popUpView"></param>
        public virtual void SetPopUpPageView(PageView popUpView)
        {
            // popUpView must not be null, since it is dereferenced at once. The new popup gets
            // this page's Interop, and then the whole tree is retranslated so the popup's texts
            // appear in the current language. Any earlier popup is replaced without being touched.
            PopUpView = popUpView;
            PopUpView.Interop = Interop;
            OnLanguageChanged();
        }
        /// <summary>
        /// 设置静态子容器
        /// </summary>
        /// <param name="childView"></param>
        public void SetChildView(PageView childView)
        {
            // Works like SetPopUpPageView for the static child, but is not virtual. childView must
            // not be null, and the language pass covers this page, the child and any popup.
            ChildView = childView;
            ChildView.Interop = Interop;
            OnLanguageChanged();
        }
        /// <summary>
        /// 根据用户在绑定变量的数据，获得对应变量的十进制整数地址
        /// </summary>
        /// <param name="varName"></param>
        /// <returns></returns>
        public string GetAddressByVarName(string varName)
        {
            if (Interop != null)
            {
                // Returns null without Interop. ConvertToDecimalAddr hands that null on for
                // hyphenated addresses.
                return Interop.GetAddressByVarName(strGuid, varName);
            }
            return null;
        }
        /// <summary>
        /// ComboBox下拉列表选择项类别
        /// </summary>
        /// <returns></returns>
        public List<string> GetComboBoxText()
        {
            if (Interop != null)
            {
                // Returns null, not an empty list, without Interop, so callers must check before
                // iterating.
                return Interop.GetComboBoxText();
            }
            return null;
        }
        /// <summary>
        /// 获取Electronic信息
        /// </summary>
        /// <returns></returns>
        public string GetElectronic()
        {
            if (Interop != null)
            {
                // Returns null without Interop, whatever value Interop would supply.
                return Interop.GetElectronic();
            }
            return null;
        }
        /// <summary>
        /// 五段码单位信心传递
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public CFiveSegmentInfo GetFiveSegmentInfo(string address)
        {
            // The address is converted to decimal first, so hex and named addresses are accepted.
            // The result is null without Interop.
            string decimalAddr = ConvertToDecimalAddr(address);
            if (Interop != null)
            {
                return Interop.GetFiveSegmentInfo(strGuid, decimalAddr);
            }
            return null;
        }
        /// <summary>
        /// 导出变量访问接口
        /// </summary>
        public IVariableInterop Interop
        {
            get
            {
                // The setter only stores the reference. A PopUpView or ChildView that is already
                // attached keeps the Interop it received in SetPopUpPageView or SetChildView, and
                // does not follow a later change here.
                return _variableInterop;
            }
            set
            {
                _variableInterop = value;
            }
        }
        /// <summary>
        /// 动态容器
        /// </summary>
        public PageView PopUpView { get; set; }

        /// <summary>
        /// 静态子容器
        /// </summary>
        public PageView ChildView { get; set; }
        /// <summary>
        /// 获取指标容器
        /// </summary>
        public object TagView { get; set; }
        /// <summary>
        /// 当注销内容控件操作的容器时，将指标容器的动态容器设置为null
        /// 内部操作方法，用户切勿随便调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void PageView_Unloaded(Object sender, RoutedEventArgs e)
        {
            // TagView is untyped; only when it holds a PageView is that page's PopUpView cleared.
            // Afterwards the host's reads, value updates, ID collection and language passes no
            // longer reach this page.
            var pageView = TagView as PageView;
            if (pageView != null)
            {
                pageView.PopUpView = null;
            }
        }
        /// <summary>
        /// 页面初始化方法
        /// </summary>
        public virtual void LoadPage()
        {
        }
        /// <summary>
        /// 翻页操作方法
        /// @ index 页面跳转的索引
        /// </summary>
        /// <param name="index"></param>
        public virtual void GotoSubPage(int index)
        {
        }
        /// <summary>
        /// 根据文本连接器控件的架构器选项地址，获得全部需要处理的数据内容
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public string GetLinkerOptionValueStr(string address)
        {
            // Works in two steps: resolve the real variable address from the option, then read its
            // formatted text and append the VarObj's UnitName unless the unit is "-". An option
            // that does not resolve yields string.Empty.
            string decimalAddr = ConvertToDecimalAddr(address);
            string itemAddr = GetLinkerOptionAddress(decimalAddr);
            if (!string.IsNullOrEmpty(itemAddr))
            {
                var value = Interop.GetVarStr(strGuid, itemAddr);
                var item = GetVarObj(itemAddr);
                if (item != null && item.UnitName != "-")
                {
                    value += item.UnitName;
                }
                return value;
            }
            return string.Empty;
        }
        /// <summary>
        /// 根据文本连接器控件的架构器选项地址，获得真实的变量地址
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public string GetLinkerOptionAddress(string address)
        {
            // The option variable's text is expected to be a name followed by '['. Example:
            // "A-1[x]" has the prefix "A-1", which contains a hyphen and is resolved through
            // GetAddressByVarName. "A1[x]" (no hyphen) and any text without '[' give an empty
            // string.
            string decimalAddr = ConvertToDecimalAddr(address);
            string optionStr = GetVarStr(decimalAddr);
            if (!string.IsNullOrEmpty(optionStr))
            {
                var index = optionStr.IndexOf('[');
                if (-1 != index)
                {
                    if (optionStr.Substring(0, index).IndexOf("-") != -1)
                    {
                        return GetAddressByVarName(optionStr.Substring(0, index));
                    }
                    else
                    {
                        return "";
                    }
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// 根据文本连接器控件的架构器选项地址，获得实时变量地址，并读取此地址内存中的数值
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public double ReadLinkerOptionValue(string address)
        {
            // Returns 0 when the option does not resolve to an address, so a result of 0 cannot be
            // told apart from a variable whose real value is 0.
            string itemAddr = GetLinkerOptionAddress(address);
            if (!string.IsNullOrEmpty(itemAddr))
            {
                return GetVarDl(itemAddr);
            }
            return 0;
        }
        /// <summary>
        /// 获取页面的静态文本，加入字典中
        /// </summary>
        /// <returns></returns>
        public HashSet<Tuple<string, string>> GetPageStaticText()
        {
            // Merges this page, the child, the popup and the ChildPageDictionary entries into one
            // HashSet. Tuple equality is by value, so identical name and text pairs from several
            // views collapse into one. Dictionary entries are added as raw key and value, without
            // the namespace chaining used in OnLanguageChanged.
            var list = GetPageStaticText(this);
            if (ChildView != null)
            {
                foreach (var item in GetPageStaticText(ChildView))
                {
                    list.Add(item);
                }
            }
            if (PopUpView != null)
            {
                foreach (var item in GetPageStaticText(PopUpView))
                {
                    list.Add(item);
                }
            }
            if (ChildPageDictionary != null)
            {
                foreach (var item in ChildPageDictionary)
                {
                    list.Add(new Tuple<string, string>(item.Key, item.Value));
                }
            }
            return list;
        }
        /// <summary>
        /// 获取页面的静态文本，加入字典中
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private HashSet<Tuple<string, string>> GetPageStaticText(DependencyObject obj)
        {
            HashSet<Tuple<string, string>> result = new HashSet<Tuple<string, string>>();

            // Only texts containing at least one character in the range U+4E00 to U+9FA5 are
            // collected, and the single character "一" is excluded. An empty name falls back to the
            // text itself as the key. The lambda returns "" only to fit Func, and that value is
            // never read.
            Func<string, string, string> addText = (name, text) =>
             {
                 if (!string.IsNullOrEmpty(text) && Regex.IsMatch(text, @"[\u4e00-\u9fa5]") && text != "一")
                 {
                     result.Add(new Tuple<string, string>(string.IsNullOrEmpty(name) ? text : name, text));
                 }
                 return "";
             };

            foreach (var child in LogicalTreeHelper.GetChildren(obj))
            {
                var text = "";
                var name = "";
                // Non-string content, such as a nested element, gives null text, so nothing is
                // collected for it. An unnamed control is keyed by its Margin with commas turned
                // into underscores, for example 10,5,0,0 becomes 10_5_0_0. Two unnamed controls
                // with the same margin therefore share one key, and UpdateLanguage gives both the
                // same translation.
                if (child is Label)
                {
                    var control = child as Label;
                    text = control.Content as string;
                    name = control.Name;
                    if (string.IsNullOrEmpty(name))
                    {
                        name = control.Margin.ToString();
                        name = name.Replace(',', '_');
                    }
                }
                else if (child is LabelEx)
                {
                    var control = child as LabelEx;
                    // ContentText is preferred and Content is the fallback. UpdateLanguage picks
                    // the original text in the same order, so the same labels qualify in both
                    // walks.
                    text = string.IsNullOrEmpty(control.ContentText) ? control.Content as string : control.ContentText;
                    name = control.Name;
                    if (string.IsNullOrEmpty(name))
                    {
                        name = control.Margin.ToString().Replace(',', '_');
                    }
                }
                else if (child is TextBlock)
                {
                    var control = child as TextBlock;
                    text = control.Text;
                    name = control.Name;
                    if (string.IsNullOrEmpty(name))
                    {
                        name = control.Margin.ToString();
                        name = name.Replace(',', '_');
                    }
                }
                else if (child is CheckBox)
                {
                    var control = child as CheckBox;
                    text = control.Content as string;
                    name = control.Name;
                    if (string.IsNullOrEmpty(name))
                    {
                        name = control.Margin.ToString();
                        name = name.Replace(',', '_');
                    }
                }
                else if (child is Button)
                {
                    var control = child as Button;
                    text = control.Content as string;
                    name = control.Name;
                    if (string.IsNullOrEmpty(name))
                    {
                        name = control.Margin.ToString();
                        name = name.Replace(',', '_');
                    }
                }
                else if (child is ButtonEx)
                {
                    var control = child as ButtonEx;
                    name = control.Name;
                    if (string.IsNullOrEmpty(control.Name))
                    {
                        // The pressed text is keyed with "_0" and the unpressed text with "_1".
                        // UpdateLanguage builds the same suffixes.
                        name = control.Margin.ToString().Replace(",", "_");
                    }
                    text = control.ButtonPressedText;
                    addText(name + "_0", text);

                    text = control.ButtonUnPressedText;
                    addText(name + "_1", text);
                    // continue skips the shared addText at the loop end, because the two texts have
                    // been added already. DataGrid, TabControl and the FuncCode combos do the
                    // same.
                    continue;
                }
                else if (child is ButtonFiveSegment)
                {
                    var control = child as ButtonFiveSegment;
                    text = control.ButtonText;
                    name = control.Name;
                    if (string.IsNullOrEmpty(name))
                    {
                        name = control.Margin.ToString();
                        name = name.Replace(',', '_');
                    }
                }
                else if (child is ButtonGotoPage)
                {
                    var control = child as ButtonGotoPage;
                    // For this control the collected text is its tooltip, not any visible caption.
                    // UpdateLanguage rewrites ToolTipMessage under the same name-based key.
                    text = control.ToolTipMessage;
                    name = control.Name;
                    if (string.IsNullOrEmpty(name))
                    {
                        name = control.Margin.ToString().Replace(',', '_');
                    }
                }
                else if (child is ButtonGotoPageAuto)
                {
                    var control = child as ButtonGotoPageAuto;
                    if (control != null)
                    {
                        text = control.GotoPageContent;
                        name = control.Name;
                        if (string.IsNullOrEmpty(name))
                        {
                            name = control.Margin.ToString().Replace(',', '_');
                        }
                        // The tooltip is stored with itself as the key. UpdateLanguage looks it up
                        // as namespace + "." + tooltip text, which is separate from the name-based
                        // key used for GotoPageContent.
                        if (!string.IsNullOrEmpty(control.ToolTipMessage))
                        {
                            addText(control.ToolTipMessage, control.ToolTipMessage);
                        }
                    }
                }
                else if (child is ButtonSetBLinkerEx)
                {
                    var control = child as ButtonSetBLinkerEx;
                    if (control != null)
                    {
                        text = control.TextContent;
                        name = control.Name;
                        if (string.IsNullOrEmpty(name))
                        {
                            name = control.Margin.ToString().Replace(',', '_');
                        }
                    }
                }
                else if (child is ButtonSetKLinkerEx)
                {
                    var control = child as ButtonSetKLinkerEx;
                    if (control != null)
                    {
                        text = control.TextContent;
                        name = control.Name;
                        if (string.IsNullOrEmpty(name))
                        {
                            name = control.Margin.ToString().Replace(',', '_');
                        }
                    }
                }
                else if (child is ButtonPopWindow)
                {
                    var control = child as ButtonPopWindow;
                    if (control != null)
                    {
                        text = control.Title;
                        name = control.Name;
                        if (string.IsNullOrEmpty(name))
                        {
                            name = control.Margin.ToString().Replace(',', '_');
                        }
                    }
                }
                else if (child is OutputBLinkerButtonEx)
                {
                    var control = child as OutputBLinkerButtonEx;
                    if (control != null)
                    {
                        text = control.TextContent;
                        name = control.Name;
                        if (string.IsNullOrEmpty(name))
                        {
                            name = control.Margin.ToString().Replace(',', '_');
                        }
                    }
                }
                else if (child is OutputKLinkerButtonEx)
                {
                    var control = child as OutputKLinkerButtonEx;
                    if (control != null)
                    {
                        text = control.TextContent;
                        name = control.Name;
                        if (string.IsNullOrEmpty(name))
                        {
                            name = control.Margin.ToString().Replace(',', '_');
                        }
                    }
                }
                else if (child is DataGrid)
                {
                    var control = child as DataGrid;
                    if (control != null)
                    {
                        var index = 0;
                        foreach (var column in control.Columns)
                        {
                            if (column is DataGridTextColumn)
                            {
                                var dataColumn = column as DataGridTextColumn;
                                text = dataColumn.Header as string;
                                // A column key is the grid's name (or margin) + "_" + the column's
                                // position among all columns. The index also counts columns of
                                // other types. Example: text, checkbox and template columns give
                                // keys X_0 and X_2. A header that is not a string yields null text
                                // and is skipped.
                                name = string.Format("{0}_{1}", string.IsNullOrEmpty(control.Name) ? control.Margin.ToString().Replace(',', '_') : control.Name, index);
                                addText(name, text);
                            }
                            else if (column is DataGridTemplateColumn)
                            {
                                var dataColumn = column as DataGridTemplateColumn;
                                text = dataColumn.Header as string;
                                name = string.Format("{0}_{1}", string.IsNullOrEmpty(control.Name) ? control.Margin.ToString().Replace(',', '_') : control.Name, index);
                                addText(name, text);
                            }
                            index++;
                        }
                    }
                    continue;
                }
                else if (child is TabControl)
                {
                    var control = child as TabControl;
                    if (control != null)
                    {
                        var index = 0;
                        // The prefix is the tab's own name, or the TabControl's name when the tab
                        // has none; there is no margin fallback. So an unnamed tab in an unnamed
                        // control gets a key such as "_0".
                        foreach (var item in control.Items)
                        {
                            if (item is TabItem)
                            {
                                var tabitem = item as TabItem;
                                text = tabitem.Header as string;
                                string prefix = tabitem.Name;
                                if (string.IsNullOrEmpty(prefix))
                                {
                                    prefix = control.Name;
                                }
                                name = string.Format("{0}_{1}", prefix, index.ToString());
                                addText(name, text);
                            }
                            index++;
                        }
                    }
                    continue;
                }
                else if (child is ComboBox)
                {
                    // This branch has no continue, so the shared addText after the if-chain runs
                    // again with the last item's name and text. The HashSet already holds that
                    // pair, and with no ComboBoxItem both values are still "", so the extra call
                    // adds nothing.
                    var control = child as ComboBox;
                    if (control != null)
                    {
                        var index = 0;
                        string prefix = control.Name;
                        if (string.IsNullOrEmpty(prefix))
                        {
                            prefix = control.Margin.ToString().Replace(",", "_");
                        }
                        foreach (var item in control.Items)
                        {
                            if (item is ComboBoxItem)
                            {
                                var comboitem = item as ComboBoxItem;
                                if (comboitem != null)
                                {
                                    name = string.Format("{0}_{1}", prefix, index.ToString());
                                    text = comboitem.Content as string;
                                    addText(name, text);
                                }
                            }
                            index++;
                        }
                    }
                }
                else if (child is FuncCodeCombo)
                {
                    var control = child as FuncCodeCombo;
                    if (control != null)
                    {
                        // Only combos without a VariableId are harvested. The name is chained
                        // across items: keys 1 and 2 under prefix N give "N_1", then "N_1_2".
                        // UpdateLanguage chains its keys the same way, so the two walks match.
                        if (string.IsNullOrEmpty(control.VariableId))
                        {
                            name = control.Name;
                            if (string.IsNullOrEmpty(name))
                            {
                                name = control.Margin.ToString().Replace(",", "_");
                            }
                            if (control.ComboBoxDataDic != null)
                            {
                                foreach (var item in control.ComboBoxDataDic)
                                {
                                    name = string.Format("{0}_{1}", name, item.Key.ToString());
                                    text = item.Value;
                                    addText(name, text);
                                }
                            }
                        }
                    }
                    continue;
                }
                else if (child is FuncCodeComboEx)
                {
                    var control = child as FuncCodeComboEx;
                    if (control != null)
                    {
                        if (string.IsNullOrEmpty(control.VariableId))
                        {
                            name = control.Name;
                            if (string.IsNullOrEmpty(name))
                            {
                                name = control.Margin.ToString().Replace(",", "_");
                            }
                            if (control.ComboBoxDataDic != null)
                            {
                                foreach (var item in control.ComboBoxDataDic)
                                {
                                    name = string.Format("{0}_{1}", name, item.Key.ToString());
                                    text = item.Value;
                                    addText(name, text);
                                }
                            }
                        }
                    }
                    continue;
                }
                else
                {
                    // Any other FrameworkElement is searched recursively through the logical tree
                    // and its results are merged in. Children that are not FrameworkElements, such
                    // as plain strings, are ignored. name and text stay "" here, so the shared
                    // addText that follows adds nothing.
                    var control = child as FrameworkElement;
                    if (control != null)
                    {
                        var list = GetPageStaticText(control);
                        if (list != null)
                        {
                            foreach (var item in list)
                            {
                                result.Add(item);
                            }
                        }
                    }
                }
                addText(name, text);
            }
            return result;
        }
        /// <summary>
        /// 更新页面的静态文本
        /// 依据静态文本的名称，取得语言系统设定的"页面名称.静态文本名称"名称空间，获得静态文本设定值
        /// </summary>
        /// <param name="obj"></param>
        private void UpdateLanguage(DependencyObject obj, string nameSpace)
        {
            // Returns "" when the original text is empty or no translation exists. Otherwise the
            // key is namespace + "." + name, or the margin text when the name is empty, for
            // example "View.Main.btnStart". Callers write the result back only when it is
            // non-empty.
            Func<string, string, string, string> translateKey = (name, original, margin) =>
              {
                  if (!string.IsNullOrEmpty(original))
                  {
                      string key = nameSpace + "." + (string.IsNullOrEmpty(name) ? margin : name);
                      var text = Translate(key);
                      if (!string.IsNullOrEmpty(text) && text != key)
                      {
                          return text;
                      }
                  }
                  return string.Empty;
              };

            foreach (var child in LogicalTreeHelper.GetChildren(obj))
            {
                if (child is Label)
                {
                    var control = child as Label;
                    // In each branch the key must match the name GetPageStaticText built for the
                    // same control. Otherwise texts harvested there will have no matching
                    // translation here.
                    var text = translateKey(control.Name, control.Content as string, control.Margin.ToString().Replace(',', '_'));
                    if (!string.IsNullOrEmpty(text))
                    {
                        control.Content = text;
                    }
                }
                else if (child is LabelEx)
                {
                    var control = child as LabelEx;
                    var original = control.ContentText;
                    if (string.IsNullOrEmpty(original))
                    {
                        original = control.Content as string;
                    }
                    // The original text is chosen as in the harvest (ContentText, then Content),
                    // but the translation is written to Content only.
                    var text = translateKey(control.Name, original, control.Margin.ToString().Replace(",", "_"));
                    if (!string.IsNullOrEmpty(text))
                    {
                        control.Content = text;
                    }
                }
                else if (child is TextBlock)
                {
                    var control = child as TextBlock;
                    if (!string.IsNullOrEmpty(control.Text))
                    {
                        // This repeats translateKey's logic inline: empty text is skipped, and a
                        // result equal to the key counts as "no translation".
                        var key = nameSpace + "." + (string.IsNullOrEmpty(control.Name) ? control.Margin.ToString().Replace(",", "_") : control.Name);
                        var text = Translate(key);
                        if (!string.IsNullOrEmpty(text) && text != key)
                        {
                            control.Text = text;
                        }
                    }
                }
                else if (child is CheckBox)
                {
                    var control = child as CheckBox;
                    if (!string.IsNullOrEmpty(control.Content as string))
                    {
                        var key = nameSpace + "." + (string.IsNullOrEmpty(control.Name) ? control.Margin.ToString().Replace(",", "_") : control.Name);
                        var text = Translate(key);
                        if (!string.IsNullOrEmpty(text) && text != key)
                        {
                            control.Content = text;
                        }
                    }
                }
                else if (child is Button)
                {
                    var control = child as Button;
                    if (!string.IsNullOrEmpty(control.Content as string))
                    {
                        var key = nameSpace + "." + (string.IsNullOrEmpty(control.Name) ? control.Margin.ToString().Replace(",", "_") : control.Name);
                        var text = Translate(key);
                        if (!string.IsNullOrEmpty(text) && text != key)
                        {
                            control.Content = text;
                        }
                    }
                }
                else if (child is ButtonEx)
                {
                    var control = child as ButtonEx;
                    // The name is worked out once for both states. Each state text is translated
                    // on its own, and an empty state text is skipped.
                    var name = string.IsNullOrEmpty(control.Name) ? control.Margin.ToString().Replace(",", "_") : control.Name;
                    if (!string.IsNullOrEmpty(control.ButtonPressedText))
                    {
                        var key = nameSpace + "." + name + "_0";
                        var text = Translate(key);
                        if (!string.IsNullOrEmpty(text) && text != key)
                        {
                            control.ButtonPressedText = text;
                        }
                    }
                    if (!string.IsNullOrEmpty(control.ButtonUnPressedText))
                    {
                        var key = nameSpace + "." + name + "_1";
                        var text = Translate(key);
                        if (!string.IsNullOrEmpty(text) && text != key)
                        {
                            control.ButtonUnPressedText = text;
                        }
                    }
                }
                else if (child is ButtonFiveSegment)
                {
                    var control = child as ButtonFiveSegment;
                    if (!string.IsNullOrEmpty(control.ButtonText))
                    {
                        var key = nameSpace + "." + (string.IsNullOrEmpty(control.Name) ? control.Margin.ToString().Replace(",", "_") : control.Name);
                        var text = Translate(key);
                        if (!string.IsNullOrEmpty(text) && text != key)
                        {
                            control.ButtonText = text;
                        }
                    }
                }
                else if (child is ButtonGotoPage)
                {
                    var control = child as ButtonGotoPage;
                    // Translates the tooltip under the control's name-based key, mirroring the
                    // harvest, which collected the tooltip as this control's text.
                    var text = translateKey(control.Name, control.ToolTipMessage, control.Margin.ToString().Replace(",", "_"));
                    if (!string.IsNullOrEmpty(text))
                    {
                        control.ToolTipMessage = text;
                    }
                }
                else if (child is ButtonGotoPageAuto)
                {
                    var control = child as ButtonGotoPageAuto;
                    if (!string.IsNullOrEmpty(control.GotoPageContent))
                    {
                        var key = nameSpace + "." + (string.IsNullOrEmpty(control.Name) ? control.Margin.ToString().Replace(",", "_") : control.Name);
                        var text = Translate(key);
                        if (!string.IsNullOrEmpty(text) && text != key)
                        {
                            control.GotoPageContent = text;
                        }
                    }
                    if (!string.IsNullOrEmpty(control.ToolTipMessage))
                    {
                        // This key is built from the tooltip text itself. Once the tooltip is
                        // replaced by a translation, the next language change looks up a key built
                        // from the translated text.
                        var key = nameSpace + "." + control.ToolTipMessage;
                        var text = Translate(key);
                        if (!string.IsNullOrEmpty(text) && text != key)
                        {
                            control.ToolTipMessage = text;
                        }
                    }
                }
                else if (child is ButtonSetBLinkerEx)
                {
                    var control = child as ButtonSetBLinkerEx;
                    var text = translateKey(control.Name, control.TextContent, control.Margin.ToString().Replace(",", "_"));
                    if (!string.IsNullOrEmpty(text))
                    {
                        control.TextContent = text;
                    }
                }
                else if (child is ButtonSetKLinkerEx)
                {
                    var control = child as ButtonSetKLinkerEx;
                    var text = translateKey(control.Name, control.TextContent, control.Margin.ToString().Replace(",", "_"));
                    if (!string.IsNullOrEmpty(text))
                    {
                        control.TextContent = text;
                    }
                }
                else if (child is ButtonPopWindow)
                {
                    var control = child as ButtonPopWindow;
                    var text = translateKey(control.Name, control.Title, control.Margin.ToString().Replace(",", "_"));
                    if (!string.IsNullOrEmpty(text))
                    {
                        control.Title = text;
                    }
                }
                else if (child is OutputBLinkerButtonEx)
                {
                    var control = child as OutputBLinkerButtonEx;
                    var text = translateKey(control.Name, control.TextContent, control.Margin.ToString().Replace(",", "_"));
                    if (!string.IsNullOrEmpty(text))
                    {
                        control.TextContent = text;
                    }
                }
                else if (child is OutputKLinkerButtonEx)
                {
                    var control = child as OutputKLinkerButtonEx;
                    var text = translateKey(control.Name, control.TextContent, control.Margin.ToString().Replace(",", "_"));
                    if (!string.IsNullOrEmpty(text))
                    {
                        control.TextContent = text;
                    }
                }
                else if (child is DataGrid)
                {
                    var control = child as DataGrid;
                    if (control != null)
                    {
                        var index = 0;
                        foreach (var column in control.Columns)
                        {
                            if (column is DataGridTextColumn)
                            {
                                var dataColumn = column as DataGridTextColumn;
                                if (!string.IsNullOrEmpty(dataColumn.Header as string))
                                {
                                    // The key uses the same name_index scheme as the harvest, with
                                    // the index counting every column, so the text and template
                                    // columns keep their positions.
                                    var key = nameSpace + "." + (string.IsNullOrEmpty(control.Name) ? control.Margin.ToString().Replace(",", "_") : control.Name) + "_" + index;
                                    var text = Translate(key);
                                    if (!string.IsNullOrEmpty(text) && text != key)
                                    {
                                        dataColumn.Header = text;
                                    }
                                }
                            }
                            else if (column is DataGridTemplateColumn)
                            {
                                var dataColumn = column as DataGridTemplateColumn;
                                if (!string.IsNullOrEmpty(dataColumn.Header as string))
                                {
                                    var key = nameSpace + "." + (string.IsNullOrEmpty(control.Name) ? control.Margin.ToString().Replace(",", "_") : control.Name) + "_" + index;
                                    var text = Translate(key);
                                    if (!string.IsNullOrEmpty(text) && text != key)
                                    {
                                        dataColumn.Header = text;
                                    }
                                }
                            }
                            index++;
                        }
                    }
                }
                else if (child is TabControl)
                {
                    var control = child as TabControl;
                    if (control != null)
                    {
                        var index = 0;
                        foreach (var item in control.Items)
                        {
                            if (item is TabItem)
                            {
                                var tabitem = item as TabItem;
                                var prefix = tabitem.Name;
                                if (string.IsNullOrEmpty(prefix))
                                {
                                    prefix = control.Name;
                                }
                                var name = string.Format("{0}_{1}", prefix, index.ToString());
                                var original = tabitem.Header as string;
                                // An empty margin is passed because name is always non-empty here
                                // (prefix + "_" + index), so the margin fallback is never needed.
                                var text = translateKey(name, original, "");
                                if (!string.IsNullOrEmpty(text))
                                {
                                    tabitem.Header = text;
                                }
                            }
                            index++;
                        }
                    }
                }
                else if (child is ComboBox)
                {
                    var control = child as ComboBox;
                    if (control != null)
                    {
                        var index = 0;
                        var prefix = control.Name;
                        if (string.IsNullOrEmpty(prefix))
                        {
                            prefix = control.Margin.ToString().Replace(",", "_");
                        }
                        foreach (var item in control.Items)
                        {
                            if (item is ComboBoxItem)
                            {
                                var comboitem = item as ComboBoxItem;
                                if (comboitem != null)
                                {
                                    var name = string.Format("{0}_{1}", prefix, index.ToString());
                                    var original = comboitem.Content as string;
                                    var text = translateKey(name, original, "");
                                    if (!string.IsNullOrEmpty(text))
                                    {
                                        comboitem.Content = text;
                                    }
                                }
                            }
                            index++;
                        }
                    }
                }
                else if (child is FuncCodeCombo)
                {
                    var control = child as FuncCodeCombo;
                    if (control != null)
                    {
                        if (string.IsNullOrEmpty(control.VariableId))
                        {
                            var name = control.Name;
                            if (string.IsNullOrEmpty(name))
                            {
                                name = control.Margin.ToString().Replace(",", "_");
                            }

                            // A new dictionary is built and assigned back to the combo rather than
                            // edited in place. Values without a translation keep their original
                            // text, and keys chain as in the harvest.
                            Dictionary<int, string> translated = new Dictionary<int, string>();
                            if (control.ComboBoxDataDic != null)
                            {
                                foreach (var item in control.ComboBoxDataDic)
                                {
                                    name = string.Format("{0}_{1}", name, item.Key.ToString());
                                    var text = translateKey(name, item.Value, "");
                                    translated.Add(item.Key, string.IsNullOrEmpty(text) ? item.Value : text);
                                }
                                control.ComboBoxDataDic = translated;
                            }
                        }
                    }
                }
                else if (child is FuncCodeComboEx)
                {
                    var control = child as FuncCodeComboEx;
                    if (control != null)
                    {
                        if (string.IsNullOrEmpty(control.VariableId))
                        {
                            var name = control.Name;
                            if (string.IsNullOrEmpty(name))
                            {
                                name = control.Margin.ToString().Replace(",", "_");
                            }

                            // This is the same rebuild as for FuncCodeCombo, with the same chained
                            // keys and the same fallback to the untranslated value.
                            Dictionary<int, string> translated = new Dictionary<int, string>();
                            if (control.ComboBoxDataDic != null)
                            {
                                foreach (var item in control.ComboBoxDataDic)
                                {
                                    name = string.Format("{0}_{1}", name, item.Key.ToString());
                                    var text = translateKey(name, item.Value, "");
                                    translated.Add(item.Key, string.IsNullOrEmpty(text) ? item.Value : text);
                                }
                                control.ComboBoxDataDic = translated;
                            }
                        }
                    }
                }
                else
                {
                    // Any other FrameworkElement is translated recursively under the same
                    // namespace, so nested panels share their page's key prefix.
                    var control = child as FrameworkElement;
                    if (control != null)
                    {
                        UpdateLanguage(control, nameSpace);
                    }
                }
            }
        }

        public Dictionary<string, Tuple<string, string>> GetCommunicationParamByID(string sheetName, string id)
        {
            // Returns null when Interop is unset. Unlike most calls here, strGuid is not passed.
            return Interop?.GetCommunicationParamByID(sheetName, id);
        }
        virtual public Dictionary<string, string> ChildPageDictionary
        {
            get
            {
                // The base property returns null and ignores assignments. The dictionary branches
                // in OnLanguageChanged and GetPageStaticText therefore only run for a subclass
                // that overrides it.
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// 添加绑定集合的UserControl数据
        /// @id 添加绑定集合的UserControl数据 
        /// </summary>
        /// <param name="id"></param>
        public void AddBindingVariableId(string id)
        {
            // Duplicates are accepted. IDs added here appear at the end of
            // GetBindingVariableIdCollection and are read by ActiveReadControlValue.
            if (_collection != null)
            {
                _collection.Add(id);
            }
        }
        /// <summary>
        /// 批量添加绑定集合
        /// </summary>
        /// <param name="list"></param>
        public void AddBindingVariableIdCollection(IList<string> list)
        {
            if (_collection != null)
            {
                // List.AddRange throws ArgumentNullException for a null list. Duplicates are kept,
                // as with single adds.
                _collection.AddRange(list);
            }
        }
        /// <summary>
        /// 移除绑定集合
        /// </summary>
        /// <param name="list"></param>
        public void UnAddBindingVariableIdCollection(IList<string> list)
        {
            if (_collection != null)
            {
                // List.Remove removes only the first occurrence and ignores absent items, so an ID
                // added twice must be removed twice.
                foreach (var item in list)
                {
                    _collection.Remove(item);
                }
            }
        }
        /// <summary>
        ///  调用该接口用来判断是否在线
        /// </summary>
        /// <returns></returns>
        public bool IsOnline(string guid = "")
        {
            // An empty guid means this page's own context strGuid. guid must not be null, because
            // Equals is called on it, and Interop must be set.
            if (guid.Equals(""))
            {
                return Interop.IsOnline(strGuid);
            }
            else
            {
                return Interop.IsOnline(guid);
            }
        }
        /// <summary>
        ///  通过变量地址或变量名获得该地址的相关数值
        /// </summary>
        /// <param name="address">地址可以为十进制、十六进制、变量名</param>
        public VariableInfo_Iner GetVariableInfo(string address)
        {
            if (Interop != null)
            {
               // Unlike most methods here, the address is passed unconverted and left to Interop.
               // Without Interop a new default VariableInfo_Iner is returned, not null.
               return Interop.GetVariableInfo(strGuid, address);
            }
            else
            {
                return new VariableInfo_Iner();
            }
        }
        /// <summary>
        /// 写数据到PCRAM1和2
        /// </summary>
        /// <param name="wAddr"></param>
        /// <param name="wDataLen"></param>
        /// <param name="lpFileData"></param>
        /// <returns></returns>
        public bool WriteParamCopy(ushort wAddr, ushort wDataLen, ushort[] lpFileData)
        {
            // The length Interop reports through the ref argument is received into a local and not
            // returned; only the success flag reaches the caller. Interop must be set.
            ushort wFileDataLen = 0;
            return Interop.WriteParamCopy(strGuid, wAddr, wDataLen, lpFileData, ref wFileDataLen);
        }
        /// <summary>
        /// 从PCRAM1和2读数据，支持一次读大量数据
        /// </summary>
        /// <param name="wAddr"></param>
        /// <param name="wLen"></param>
        /// <param name="arrOutFileData"></param>
        /// <returns></returns>
        public bool ReadParamCopy(ushort wAddr, ushort wLen, ref ushort[] arrOutFileData)
        {
            // Interop may replace arrOutFileData through the ref parameter. The reported length
            // stays local, as in WriteParamCopy.
            ushort wFileDataLen = 0;
            return Interop.ReadParamCopy(strGuid, wAddr, wLen, ref arrOutFileData, ref wFileDataLen);
        }
        /// <summary>
        /// 获取函数相关参数
        /// </summary>
        /// <returns></returns>
        public object GetFunctionParam(String  key, string parameter = "")
        {
            // Returns object, so callers cast the result themselves. parameter defaults to "" and
            // Interop must be set.
            return Interop.GetFunctionParam(strGuid, key, parameter);
        }
        /// <summary>
        /// 判断变量是否存在
        /// </summary>
        /// <returns></returns>
        public bool IsLinkVar(string address)
        {
            string decimalAddr = ConvertToDecimalAddr(address);
            var code = (bool)GetFunctionParam("IsLinkVar", decimalAddr);
            return true;
        }
        /// <summary>
        /// 判断变量是否五段码架构器
        /// </summary>
        /// <returns></returns>
        public bool IsFiveSegmentVar(string address)
        {
            string decimalAddr = ConvertToDecimalAddr(address);
            var code = (bool)GetFunctionParam("IsLinkVar", decimalAddr);
            return true;
        }

        /// <summary>
        /// 51系列文件读取
        /// </summary>
        /// <returns></returns>
        public bool ReadFileBy51(ushort fileType, ushort fileIndex, ref List<byte> file,  MelneLor.Interop.IProgressCallback callback)
        {
            // This public entry point delegates unchanged to ReadFileBy51_New.
            return ReadFileBy51_New(fileType, fileIndex, ref file, callback );
        }
        
        private bool ReadFileBy51_New(ushort fileType, ushort fileIndex, ref List<byte> file, MelneLor.Interop.IProgressCallback callback)
        {
            // Runs the stages in order: open, block reads, close. A failed open or read still
            // attempts a close and then returns false. After a successful read it returns true
            // whatever the final close reports. file should be empty on entry, because its Count
            // is the measure of how much has been read.
            if (Interop == null || callback == null)
                return false;
            int nProgress = 5;
            byte[] byReturnDatas = new byte[1024];
            ushort usDataSize = 0;
            // The same 1024-byte buffer carries the open reply into the read stage, which takes
            // the file length from it.
            bool ret = ReadFileBy51_Open(fileType, fileIndex, ref byReturnDatas, ref usDataSize,callback, ref nProgress);
            if (!ret)
            {
                ReadFileBy51_Closed(fileType, fileIndex, callback );
                return ret;
            }
            ret = ReadFileBy51_Read(fileType, fileIndex, ref file, ref byReturnDatas, ref usDataSize,callback, ref nProgress);
            if (!ret)
            {
                ReadFileBy51_Closed(fileType, fileIndex, callback );
                return ret;
            }

            ret = ReadFileBy51_Closed(fileType, fileIndex, callback);
            return true;
        }

        private bool ReadFileBy51_Open(ushort fileType, ushort fileIndex, ref Byte[] byReturnDatas, ref ushort usDataSize, MelneLor.Interop.IProgressCallback callback, ref int nProgress)
        {
            if (Interop == null || callback == null)
            {
                return false;
            }
            //文件最大长度
            ushort uFileDataMaxLength = 100;
            bool Success = false;
            //总尝试次数
            int nTryCount = 50;
            //开始读取
            bool bIsOpen = true;
            //更新进度条
            UpdateProgress(callback, ref nProgress);
            
            // The loop makes up to 50 attempts (nTryCount-- > 0 starting at 50). It repeats only
            // while a failed reply of at least 8 bytes has the byte pattern checked below at
            // offsets 1 and 5. Any other failure clears bIsOpen and ends the loop.
            while (!Success & bIsOpen && nTryCount-->0)
            {
                //清空数组
                Array.Clear(byReturnDatas, 0, byReturnDatas.Length);
                Success = false;
                Success = this.Interop.ReadFreeFileOpen(strGuid, fileType, fileIndex, uFileDataMaxLength, 1, ref byReturnDatas, ref usDataSize);
                if (!Success)
                {
                    //数据超长置为底层忙与底层缓冲区溢出重新发送
                    if (usDataSize >= 8 && byReturnDatas[1] == 0xD1 && (byReturnDatas[5] == 0x0A || byReturnDatas[5] == 0x04))
                    {
                        UpdateProgress(callback, ref nProgress);
                        bIsOpen = true;
                    }
                    else
                    {
                        bIsOpen = false;
                    }
                }
            }
            if (!Success)
            {
                return false;
            }

            // Progress is lifted to at least 20 after a successful open. Example: with no retries
            // nProgress is 6 here, becomes 20, is posted as 20 and is left at 21.
            nProgress = nProgress > 20 ? nProgress : 20;
            UpdateProgress(callback, ref nProgress);
            return Success;
        }

        private bool ReadFileBy51_Read(ushort fileType, ushort fileIndex, ref List<byte> file, ref Byte[] byReturnDatas, ref ushort usDataSize, MelneLor.Interop.IProgressCallback callback, ref int nProgress)
        {
            if (Interop == null || callback == null)
            {
                return false;
            }
            bool bIsSend = true;
            bool Success = false;
            UpdateProgress(callback, ref nProgress);
            //防止数据全为FF或者00的数据
            uint ufileLength = ((uint)byReturnDatas[5] << 24) | ((uint)byReturnDatas[6] << 16) | ((uint)byReturnDatas[7] << 8) | (uint)byReturnDatas[8];
            // ufileLength, read just above as a big-endian value from bytes 5 to 8 of the open
            // reply (00 00 01 2C gives 300), is the target byte count. Blocks are requested
            // starting at index 1.
            uint ufileIndex = 1;
            //避免捕获到上一次缓存的数据出错,故清空byReturnDatas
            Array.Clear(byReturnDatas, 0, byReturnDatas.Length);
            while (file.Count < ufileLength)
            {
                // Progress becomes the percentage of bytes read, with a floor of 40. Example: 150
                // of 300 gives 50, and 30 of 300 gives 10, which is raised to 40. This value
                // replaces any +5 steps from the previous block.
                nProgress = (int)(file.Count / (float)ufileLength * 100);
                nProgress = nProgress > 40 ? nProgress : 40;
                UpdateProgress(callback, ref nProgress);
                Success = false;
                bIsSend = true;
                //总尝试次数
                int nTryCount = 50;
                // Each block gets up to 50 attempts (nTryCount-- != 0 starting at 50). Here only
                // offset 5 equal to 0x0A counts as a retryable failure, unlike the open stage.
                while (!Success & bIsSend && nTryCount-- != 0)
                {
                    //清空数组
                    Array.Clear(byReturnDatas, 0, byReturnDatas.Length);
                    usDataSize = 0;
                    Success = this.Interop.ReadFreeFileData(strGuid, fileType, fileIndex, ufileIndex, 1, ref byReturnDatas, ref usDataSize);
                    if (!Success)
                    {
                        UpdateProgress(callback, ref nProgress);
                        //数据超长置为底层忙与底层缓冲区溢出重新发送
                        if (usDataSize >= 8 && byReturnDatas[1] == 0xD1 && byReturnDatas[5] == 0x0A)
                        {
                          
                            bIsSend = true;
                        }
                        else
                        {
                            bIsSend = false;
                        }
                    }
                    else if (usDataSize > 0x11)
                    {
                        try
                        {
                            // In a reply longer than 17 bytes, byte 15 gives the payload length
                            // and the payload starts at byte 16. Example: byte 15 = 64 appends
                            // bytes 16 to 79. Take stops at the buffer's end.
                            int len_file = byReturnDatas[15];
                            
                            file.AddRange(byReturnDatas.Skip(16).Take(len_file));
                            nProgress = nProgress + 5;
                            UpdateProgress(callback, ref nProgress);
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // A successful reply of 17 bytes or fewer is treated as a failure and
                        // retried, which uses up one of the 50 attempts.
                        Success = false;
                        bIsSend = true;
                    }
                }
                // A block that still fails after its attempts aborts the whole read, and
                // ReadFileBy51_New then closes the file.
                if (!Success)
                {
                    return false;
                }

                // The block index advances only after a block has been stored, so a retried block
                // is requested again under the same index.
                ufileIndex++;
                UpdateProgress(callback, ref nProgress);
            }
            // 100 is reported only once file.Count has reached the length from the open reply.
            nProgress = 100;
            UpdateProgress(callback, ref nProgress);
            return Success;
        }

        private bool ReadFileBy51_Closed(ushort fileType, ushort fileIndex, MelneLor.Interop.IProgressCallback callback)
        {
            if (Interop == null)
                return false;
            // Close keeps its own progress counter starting at 0, so the progress callback is sent
            // 0 during the close regardless of how far the read got.
            int nProgress = 0;
            UpdateProgress(callback, ref nProgress);
            //读取的临时变量，主要用于传空值
            Byte[] byReturnDatas = new Byte[1024];
            ushort usDataSize = 0;
            // The local buffer and size only satisfy the ref parameters; the close result is the
            // only value returned.
            return this.Interop.ReadFreeFileClose(strGuid, fileType, fileIndex, ref byReturnDatas, ref usDataSize);
        }

        private bool UpdateProgress(MelneLor.Interop.IProgressCallback callback, ref int nProgress)
        {
            if (callback == null)
            {
                return false;
            }
            // A copy is needed because a lambda cannot capture a ref parameter. It also makes the
            // posted value the one from before the increment.
            int nProgressTemp = nProgress;
            nProgress++;
            
            // BeginInvoke queues the callback on the page's Dispatcher at Send priority and
            // returns at once. The callback runs later on that dispatcher's thread, and true only
            // means the update was queued.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
            {
                callback.UpdateProssBar(nProgressTemp);
            }));

            return true;
        }
    }
}
