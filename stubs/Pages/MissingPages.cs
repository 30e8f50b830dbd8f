// Stand-ins for the drive pages that GarneLio's MainViewModel opens but that are not shipped in
// these parts (black box, tuning, parameter wizard, motor identification, log analysis). Each is
// an empty page that takes the host's interop and shows its own name; none reads the drive.
using ObsaTix.Interface;
using ObsaTix.View;
using System.Windows.Controls;

namespace MDBlackBoxPage
{
    public class MDBlackBoxControl : PageView
    {
        public MDBlackBoxControl(IVariableInterop interop, int languageLCID, string moduleGuid)
        {
            Interop = interop;
            strGuid = moduleGuid;
            Content = new TextBlock { Text = GetType().Name };
        }
    }
}

namespace MDStunePage
{
    public class MDStuneControl : PageView
    {
        public MDStuneControl(IVariableInterop interop, int languageLCID)
        {
            Interop = interop;
            Content = new TextBlock { Text = GetType().Name };
        }
    }

    public class MDParamWizardControl : PageView
    {
        public MDParamWizardControl(IVariableInterop interop, int languageLCID, string moduleGuid)
        {
            Interop = interop;
            strGuid = moduleGuid;
            Content = new TextBlock { Text = GetType().Name };
        }
    }
}

namespace MDMotorIdentificationPage
{
    public class MDMotorIdentificationControl : PageView
    {
        public MDMotorIdentificationControl(IVariableInterop interop, int languageLCID)
        {
            Interop = interop;
            Content = new TextBlock { Text = GetType().Name };
        }
    }
}

namespace EvbevioLogAnalysisContainer.Control
{
    public class LogAnalysisMainControl : PageView
    {
        public LogAnalysisMainControl(IVariableInterop interop, int languageLCID)
        {
            Interop = interop;
            Content = new TextBlock { Text = GetType().Name };
        }
    }
}
