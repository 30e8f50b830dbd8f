using DIDOSettingPage.Mode;
using MDStunePage.UserControl;
using ObsaTix.Interface;
using ObsaTix.View;
using System.Windows;
using System.Windows.Controls;

namespace MDStunePage
{
    /// <summary>
    /// The tuning page: the speed loop's gain and integral time, which the user types in, and the
    /// switch of inertia auto-tuning, each refreshed from the drive by the page.
    /// </summary>
    public class MDStuneControl : PageView
    {
        public MDStuneControl(IVariableInterop interop, int languageLCID)
        {
            Interop = interop;
            var panel = new StackPanel { Margin = new Thickness(10), Width = 360, HorizontalAlignment = HorizontalAlignment.Left };
            panel.Children.Add(NewValue("Speed loop gain", 0xF200, ""));
            panel.Children.Add(NewValue("Speed loop integral time", 0xF201, "s"));
            var autoTuning = new SliderCheckBox();
            autoTuning.SetTip("Inertia auto-tuning");
            autoTuning.SetAddr(new NormalFunctionAddr("Inertia auto-tuning off", 0xF20A));
            panel.Children.Add(autoTuning);
            Content = panel;
        }

        private static ValueViewControl NewValue(string tip, int address, string unit)
        {
            var value = new ValueViewControl { Unit = unit };
            value.SetTip(tip);
            value.SetAddr(new NormalFunctionAddr(tip, address));
            return value;
        }
    }
}
