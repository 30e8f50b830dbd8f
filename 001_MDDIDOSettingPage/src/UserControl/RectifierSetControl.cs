using System.Windows.Controls;

namespace MDDIDOSettingPage.UserControl
{
    /// <summary>
    /// One column of the setting view: the terminal function choices of the rectifier. A read
    /// refreshes each choice from the drive and a write downloads it.
    /// </summary>
    public class RectifierSetControl : System.Windows.Controls.UserControl
    {
        protected DidoManageControl _didoManageControl;
        protected string _guid;
        protected readonly StackPanel _terminals = new StackPanel();

        public RectifierSetControl()
        {
            Content = _terminals;
        }

        public void Init(DidoManageControl didoManageControl)
        {
            _didoManageControl = didoManageControl;
            _guid = didoManageControl.strGuid;
        }

        public void UpdateFunctionValue()
        {
            foreach (var terminal in _terminals.Children)
            {
                var control = terminal as SingleSetControl;
                if (control != null && control.FuncAddr != null)
                {
                    control.Init(_didoManageControl, _guid, _didoManageControl.GetVariableInfo(control.FuncAddr));
                }
            }
        }

        public void DownLoad()
        {
            foreach (var terminal in _terminals.Children)
            {
                var control = terminal as SingleSetControl;
                if (control != null)
                {
                    control.DownLoad();
                }
            }
        }
    }

    /// <summary>
    /// The terminal function choices of one axis, on the drive of that axis.
    /// </summary>
    public class ShaftSetControl : RectifierSetControl
    {
        public int ShaftIndex { get; private set; }
        public string BusId { get; private set; }

        public void Init(DidoManageControl didoManageControl, int shaftIndex, string guid, string busId)
        {
            Init(didoManageControl);
            ShaftIndex = shaftIndex;
            _guid = guid;
            BusId = busId;
        }
    }
}
