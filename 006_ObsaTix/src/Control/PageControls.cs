using System.Collections.Generic;
using System.Windows.Controls;
using ObsaTix.BaseControl;
using ObsaTix.Model;
using ObsaTix.Utility;
using ObsaTix.View;

namespace ObsaTix.Control
{
    // The controls that a PageView translates and refreshes; each keeps the texts it shows.
    public class LabelEx : UserControl
    {
        public string ContentText { get; set; }
    }

    public class ButtonEx : UserControl
    {
        public string ButtonPressedText { get; set; }
        public string ButtonUnPressedText { get; set; }
    }

    public class ButtonFiveSegment : BindingVariableControl
    {
        public string ButtonText { get; set; }

        public VarObj GetVarInfo()
        {
            var pageView = Helper.FindVisualParent<PageView>(this);
            return pageView == null ? null : pageView.GetVarObj(VariableId);
        }

        public string ReadFivesegmentValue(string address)
        {
            var pageView = Helper.FindVisualParent<PageView>(this);
            return pageView == null ? string.Empty : pageView.ReadFivesegmentValue(address);
        }
    }

    public class ButtonGotoPage : UserControl
    {
        public string ToolTipMessage { get; set; }
    }

    public class ButtonGotoPageAuto : UserControl
    {
        public string ToolTipMessage { get; set; }
        public string GotoPageContent { get; set; }
    }

    public class ButtonPopWindow : UserControl
    {
        public string Title { get; set; }
    }

    public class ButtonSetBLinkerEx : UserControl
    {
        public string TextContent { get; set; }
    }

    public class ButtonSetKLinkerEx : UserControl
    {
        public string TextContent { get; set; }
    }

    public class OutputBLinkerButtonEx : UserControl
    {
        public string TextContent { get; set; }
    }

    public class OutputKLinkerButtonEx : UserControl
    {
        public string TextContent { get; set; }
    }

    public class FuncCodeCombo : BindingVariableControl
    {
        public Dictionary<int, string> ComboBoxDataDic { get; set; }
    }
}
