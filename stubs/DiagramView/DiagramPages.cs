// Stand-in for the maker's function diagram content (InoFunctionDiagramView, and the pop-ups of
// EvbevioFunctionDiagramView in the same assembly): two pages of the stand-in drive's diagram,
// named by FunctionDiagram\MD880_INV\1.1\MD880_INV_FunctionDiagramItems.xml, and one pop-up. Each
// shows a few variables of the drive and goes to the other page or opens the pop-up.
using DIDOSettingPage.Mode;
using MDDIDOSettingPage.UserControl;
using ObsaTix.View;
using System.Windows;
using System.Windows.Controls;

namespace InoFunctionDiagramView
{
    /// <summary>
    /// A diagram page: a column of controls, then the buttons to the other page and the pop-up.
    /// </summary>
    public abstract class DiagramPage : PageView
    {
        protected readonly StackPanel Panel = new StackPanel { Margin = new Thickness(10) };

        protected DiagramPage(string title, string otherPageId, string otherPageName)
        {
            Content = Panel;
            Panel.Children.Add(new TextBlock { Text = title, FontSize = 16 });
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 10, 0, 0) };
            var goTo = new Button { Content = otherPageName, Margin = new Thickness(0, 0, 10, 0) };
            goTo.Click += (sender, e) => GoToPage(otherPageId);
            var popUp = new Button { Content = "Speed settings" };
            popUp.Click += (sender, e) => ShowDialog("SpeedPopUp", "Speed settings", "");
            buttons.Children.Add(goTo);
            buttons.Children.Add(popUp);
            Panel.Children.Add(buttons);
        }

        /// <summary>Adds a control above the buttons.</summary>
        protected T Add<T>(T control) where T : UIElement
        {
            Panel.Children.Insert(Panel.Children.Count - 1, control);
            return control;
        }

        /// <summary>A value display of 001 on a drive variable.</summary>
        protected void AddValue(string title, int address)
        {
            var value = Add(new ValueViewControl());
            value.SetTitle(title + ": ");
            value.SetAddr(new NormalFunctionAddr(title, address));
        }
    }

    public class HomePage : DiagramPage
    {
        public override string PageName { get { return "Home"; } }
        public override string PageId { get { return "主页"; } }

        public HomePage() : base("Drive overview", "DetailPage", "Detail page")
        {
            AddValue("Output frequency (Hz)", 0x7000);
            AddValue("Preset frequency (Hz)", 0xF008);
        }
    }

    public class DetailPage : DiagramPage
    {
        public override string PageName { get { return "Detail"; } }
        public override string PageId { get { return "DetailPage"; } }

        public DetailPage() : base("Drive details", "主页", "Home")
        {
            AddValue("Output current (A)", 0x7004);
            AddValue("Acceleration time (s)", 0xF011);
        }
    }
}

namespace EvbevioFunctionDiagramView.View.PopUp
{
    /// <summary>The pop-up of the diagram pages: the speed settings.</summary>
    public class SpeedPopUp : PageView
    {
        public SpeedPopUp()
        {
            Width = 320;
            Height = 160;
            var panel = new StackPanel { Margin = new Thickness(10) };
            var preset = new ValueViewControl();
            preset.SetTitle("Preset frequency (Hz): ");
            preset.SetAddr(new DIDOSettingPage.Mode.NormalFunctionAddr("Preset frequency", 0xF008));
            panel.Children.Add(preset);
            Content = panel;
        }
    }
}
