/*
 * Fills a function-selection control from a variable description and points it at a drive
 * variable. Init copies the variable's item list into a fresh BindingList for DIDOFunctions and
 * records the GUID and address. It then pushes the variable's current value through SetFuncVal
 * when the selection test allows. The Loaded handler separately picks up the Interop of the
 * enclosing PageView.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Timers;

using ObsaTix.Interface;
using ObsaTix.Utility;
using ObsaTix.View;
using System.Windows.Automation;
using MDDIDOSettingPage.Mode;

namespace MDDIDOSettingPage.UserControl
{
    /// <summary>
    /// 添加到XAML中接口  xmlns:UserControlForVal="clr-namespace:MDDIDOSettingPage.UserControl"
    /// 放置中XAML中界面 <UserControlForVal:SingleSetControl/>
    /// 
    /// </summary>
    public partial class SingleSetControl : BaseFunctionSetControl
    {
        public SingleSetControl()
        {
            InitializeComponent();
            this.DataContext = this;

            Loaded += (object sender, RoutedEventArgs args) =>
            {
                var page = Helper.FindVisualParent<PageView>(this);
                // Init also sets _interOp, so reads work even when Init runs before Loaded;
                // whichever runs last wins.
                if (page != null) { _interOp = page.Interop; }
            };

        }

        public void Init(PageView pageView, string guid, VariableInfo_Iner varInfoFunciton)
        {
            // A null page or variable leaves every earlier setting untouched.
            if (varInfoFunciton == null || pageView == null) { return; }
            _interOp = pageView.Interop;
            this.Guid = guid;
            this.FuncAddr = varInfoFunciton.Addr.ToString();
            FuncitonVar = varInfoFunciton;
            var functions = new BindingList<VariableItem_Iner>();
            for (int i = 0; i < FuncitonVar.Items.Count; i++)
            {
                functions.Add(FuncitonVar.Items[i]);
            }
            DIDOFunctions = functions;
            // SetFuncVal runs only when the last item index exceeds SelVal. E.g. with 4 items,
            // SelVal 2 passes (3 > 2) but SelVal 3 does not.
            if (DIDOFunctions.Count - 1 > SelVal)
            {
                SetFuncVal(varInfoFunciton.CurentVal);
            }
        }
    }
}
