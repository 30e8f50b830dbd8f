/*
 * Declares the controls a PageView works with. Most only hold the texts they show, for the page to
 * set. ButtonFiveSegment and FuncCodeCombo derive from BindingVariableControl, so they carry a
 * VariableId. ButtonFiveSegment does all its reading and writing through the PageView that
 * encloses it, found in the visual tree at each call.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using ObsaTix.BaseControl;
using ObsaTix.Model;
using ObsaTix.Utility;
using ObsaTix.View;
using ObsaTix.Window;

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

    /// <summary>
    /// A button that edits a five-segment variable digit by digit in a FiveSegmentWindow and
    /// writes the value picked.
    /// </summary>
    public class ButtonFiveSegment : BindingVariableControl
    {
        private readonly Button _button = new Button();

        public ButtonFiveSegment()
        {
            _button.Click += (sender, e) => ShowFiveSegmentWindow();
            Content = _button;
        }

        public string ButtonText
        {
            get { return _button.Content as string; }
            set { _button.Content = value; }
        }

        private void ShowFiveSegmentWindow()
        {
            // The page is looked up on every click rather than stored, so a button outside any
            // PageView simply ignores the click.
            var pageView = Helper.FindVisualParent<PageView>(this);
            if (pageView == null)
            {
                return;
            }
            // The dialog edits the variable named by VariableId and is owned by this button's
            // window. It is filled from the page's five-segment info for that variable before it
            // is shown.
            var window = new FiveSegmentWindow(this) { Address = VariableId, Owner = System.Windows.Window.GetWindow(this) };
            window.UpdateDataContext(pageView.GetFiveSegmentInfo(VariableId));
            window.InitialData();
            window.UpdateLanguage();
            // Only a dialog result of true writes, sending the window's Value as a string.
            // Cancelling or closing leaves the drive untouched.
            if (window.ShowDialog() == true)
            {
                pageView.WriteVarStr(VariableId, window.Value);
            }
        }

        public VarObj GetVarInfo()
        {
            var pageView = Helper.FindVisualParent<PageView>(this);
            // The result is null when the button has no PageView ancestor.
            return pageView == null ? null : pageView.GetVarObj(VariableId);
        }

        public string ReadFivesegmentValue(string address)
        {
            var pageView = Helper.FindVisualParent<PageView>(this);
            // The given address is read rather than VariableId, so any variable can be queried.
            // The result is an empty string when the button is not on a page.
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
