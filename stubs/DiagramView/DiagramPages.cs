// Stand-in for the maker's function diagram content (InoFunctionDiagramView, and the pop-ups of
// EvbevioFunctionDiagramView in the same assembly): two pages of the stand-in drive's diagram,
// named by FunctionDiagram\MD880_INV\1.1\MD880_INV_FunctionDiagramItems.xml, and one pop-up. They
// place the page controls of ObsaTix and 001 once each on variables of the drive, and each page
// goes to the other one or opens the pop-up.
using DIDOSettingPage.Mode;
using MDDIDOSettingPage.UserControl;
using MDDIDOSettingPage.View.Windows;
using ObsaTix.Control;
using ObsaTix.Model;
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
            Panel.Children.Add(buttons);
            Button goTo = NewButton(otherPageName);
            goTo.Click += (sender, e) => GoToPage(otherPageId);
            Button popUp = NewButton("Speed settings");
            popUp.Click += (sender, e) => ShowDialog("SpeedPopUp", "Speed settings", "");
            buttons.Children.Add(goTo);
            buttons.Children.Add(popUp);
        }

        /// <summary>Adds a control above the buttons.</summary>
        protected T Add<T>(T control) where T : UIElement
        {
            Panel.Children.Insert(Panel.Children.Count - 1, control);
            return control;
        }

        protected static Button NewButton(string text)
        {
            return new Button { Content = text, Margin = new Thickness(0, 4, 10, 4), HorizontalAlignment = HorizontalAlignment.Left };
        }

        /// <summary>A row of a control and its text.</summary>
        protected void AddLabelled(UIElement control, string text)
        {
            var row = Add(new StackPanel { Orientation = Orientation.Horizontal });
            row.Children.Add(control);
            row.Children.Add(new TextBlock { Text = " " + text });
        }

        /// <summary>A value display of 001 on a drive variable.</summary>
        protected void AddValue(string title, int address)
        {
            var value = Add(new ValueViewControl());
            value.SetTitle(title + ": ");
            value.SetAddr(new NormalFunctionAddr(title, address));
        }
    }

    /// <summary>
    /// The drive's settings: ObsaTix's controls, the function-code menu (whose "Other" option
    /// links the output to a monitor variable) and the analog output offset.
    /// </summary>
    public class HomePage : DiagramPage
    {
        private readonly DispLedGreenEx _running = new DispLedGreenEx { VariableId = "0xF700", TextContent = "" };

        public override string PageName { get { return "Home"; } }
        public override string PageId { get { return "主页"; } }

        public HomePage() : base("Drive overview", "DetailPage", "Detail page")
        {
            AddValue("Output frequency (Hz)", 0x7000);
            AddValue("Preset frequency (Hz)", 0xF008);
            Add(new FuncCodeComboEx { VariableId = "0xF001", TextPosition = TextDirection.Left, TextContent = "Speed unit" });
            AddLabelled(new CheckBoxEx { VariableId = "0xF701" }, "Output enable");
            AddLabelled(_running, "Running (status word bit 0)");
            Add(new ButtonFiveSegment { VariableId = "0xF800", ButtonText = "Protection options...", HorizontalAlignment = HorizontalAlignment.Left });
            Button menu = Add(NewButton("AO1 output source..."));
            menu.Click += (sender, e) => ShowWindow(menu.PointToScreen(new Point(0, menu.ActualHeight)), GetVariableOptionCollection("0xF60A"), menu, "0xF60A");
            Add(NewButton("AO1 offset...")).Click += (sender, e) => SetAoOffset();
        }

        /// <summary>The status LED shows bit 0 of the status word.</summary>
        public override void HandleReadValue()
        {
            base.HandleReadValue();
            _running.IsPressed = ((int)GetVarDl(_running.VariableId) & 1) != 0;
        }

        private void SetAoOffset()
        {
            var window = new AOOffsetSettingWindow((int)GetVarDl("0xF60B")) { Owner = Window.GetWindow(this) };
            if (window.ShowDialog() == true)
            {
                WriteVarDl("0xF60B", window.OffsetVal);
            }
        }
    }

    /// <summary>The drive's states: 001's value controls.</summary>
    public class DetailPage : DiagramPage
    {
        private readonly StaticValueViewControl _aoSource = new StaticValueViewControl();

        public override string PageName { get { return "Detail"; } }
        public override string PageId { get { return "DetailPage"; } }

        public DetailPage() : base("Drive details", "主页", "Home")
        {
            AddValue("Output current (A)", 0x7004);
            AddValue("Acceleration time (s)", 0xF011);
            var running = Add(new SimpleIOViewControl());
            running.SetTitle("Running (status word bit 0)");
            running.SetAddr(new DigitalFunctionAddr("Running", 0xF700, 0));
            var enable = Add(new DimensionDigitControl());
            enable.SetLable("Output enable", "off", "on");
            enable.SetAddr(new DigitalFunctionAddr("Output enable", 0xF701, 0));
            var status = Add(new TwoDimensionDigitControl());
            status.SetLable("Status word", "bit 0", "bit 2");
            status.SetAddr(new DigitalFunctionAddr("Running", 0xF700, 0), new DigitalFunctionAddr("Ready", 0xF700, 2));
            _aoSource.SetTitle("AO1 output source: ");
            Add(_aoSource);
            Add(new RJ45IO());
        }

        /// <summary>The static value shows the analog output's source.</summary>
        public override void HandleReadValue()
        {
            base.HandleReadValue();
            _aoSource.SetValue(GetVarStr("0xF60A"));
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
            var preset = new ValueViewControl { Margin = new Thickness(10) };
            preset.SetTitle("Preset frequency (Hz): ");
            preset.SetAddr(new NormalFunctionAddr("Preset frequency", 0xF008));
            Content = preset;
        }
    }
}
