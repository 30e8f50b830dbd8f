using System;
using System.Windows.Controls;
using MDDIDOSettingPage.Mode;

namespace MDDIDOSettingPage.UserControl
{
    /// <summary>
    /// One column of the setting view: the terminal function choices of the rectifier. A read
    /// refreshes each choice from the drive and adds its row to the function table; a write
    /// downloads it.
    /// </summary>
    public class RectifierSetControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The terminals of a column: channel and address of its function variable.
        /// </summary>
        private static readonly Tuple<string, string>[] Terminals =
        {
            Tuple.Create("DI1", "62464"),
            Tuple.Create("DI2", "62465"),
            Tuple.Create("DO1", "62720"),
        };

        protected DidoManageControl _didoManageControl;
        protected string _guid;
        protected readonly StackPanel _terminals = new StackPanel();

        public RectifierSetControl()
        {
            Content = _terminals;
        }

        /// <summary>
        /// The column's card in the function table: "0" for the rectifier.
        /// </summary>
        protected virtual string Card
        {
            get { return "0"; }
        }

        public void Init(DidoManageControl didoManageControl)
        {
            _didoManageControl = didoManageControl;
            _guid = didoManageControl.strGuid;
            foreach (var terminal in Terminals)
            {
                _terminals.Children.Add(new SingleSetControl { Channel = terminal.Item1, FuncAddr = terminal.Item2 });
            }
        }

        public void UpdateFunctionValue()
        {
            foreach (var terminal in _terminals.Children)
            {
                var control = terminal as SingleSetControl;
                if (control != null && control.FuncAddr != null)
                {
                    control.Init(_didoManageControl, _guid, _didoManageControl.Interop.GetVariableInfo(_guid, control.FuncAddr));
                    DIDOBingdingRecord record;
                    _didoManageControl.GetRecord(out record, Card, control.Channel);
                    record.FunctionName = control.FunctionName;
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

        protected override string Card
        {
            get { return BusId; }
        }

        public void Init(DidoManageControl didoManageControl, int shaftIndex, string guid, string busId)
        {
            Init(didoManageControl);
            ShaftIndex = shaftIndex;
            _guid = guid;
            BusId = busId;
        }
    }
}
