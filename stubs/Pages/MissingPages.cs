// Stand-ins for the drive pages that GarneLio's MainViewModel opens but that are not shipped in
// these parts (black box, parameter wizard, motor identification, log analysis). Each is
// an empty page that takes the host's interop and shows its own name; none reads the drive.
using ObsaTix.Interface;
using ObsaTix.View;
using System.Windows.Controls;

namespace StubPages
{
    public class StubPage : PageView
    {
        public StubPage(IVariableInterop interop, string moduleGuid)
        {
            Interop = interop;
            strGuid = moduleGuid ?? "";
            Content = new TextBlock { Text = GetType().Name };
        }
    }
}

namespace MDBlackBoxPage
{
    public class MDBlackBoxControl : StubPages.StubPage
    {
        public MDBlackBoxControl(IVariableInterop interop, int languageLCID, string moduleGuid) : base(interop, moduleGuid) { }
    }
}

namespace MDStunePage
{
    public class MDParamWizardControl : StubPages.StubPage
    {
        public MDParamWizardControl(IVariableInterop interop, int languageLCID, string moduleGuid) : base(interop, moduleGuid) { }
    }
}

namespace MDMotorIdentificationPage
{
    public class MDMotorIdentificationControl : StubPages.StubPage
    {
        public MDMotorIdentificationControl(IVariableInterop interop, int languageLCID) : base(interop, null) { }
    }
}

namespace EvbevioLogAnalysisContainer.Control
{
    public class LogAnalysisMainControl : StubPages.StubPage
    {
        public LogAnalysisMainControl(IVariableInterop interop, int languageLCID) : base(interop, null) { }
    }
}
