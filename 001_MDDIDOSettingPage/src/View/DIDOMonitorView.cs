using System.Collections.Generic;
using System.Windows.Controls;
using ObsaTix.BaseControl;

namespace MDDIDOSettingPage.View
{
    /// <summary>
    /// Shows the power, run and error lights of each axis in the list, side by side. An entry is
    /// split on '_' and needs four parts: the third is the axis GUID and the fourth its bus id.
    /// </summary>
    public class DIDOMonitorView : UserControlDisposeBase
    {
        private readonly StackPanel _shafts = new StackPanel { Orientation = Orientation.Horizontal };

        public DIDOMonitorView()
        {
            Content = _shafts;
        }

        public void Init(List<string> shaftList)
        {
            _shafts.Children.Clear();
            for (int i = 0; i < shaftList.Count; i++)
            {
                string[] parameters = shaftList[i].Split('_');
                if (parameters.Length >= 4)
                {
                    _shafts.Children.Add(new MonitorFoShaft(i, parameters[2], parameters[3]));
                }
            }
        }

        public override void OnDestroyWindow()
        {
            foreach (var shaft in _shafts.Children)
            {
                (shaft as MonitorFoShaft).Stop();
            }
        }
    }
}
