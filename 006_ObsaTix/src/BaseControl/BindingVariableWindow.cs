using System.Collections.Generic;
using System.Windows;
using ObsaTix.View;

namespace ObsaTix.BaseControl
{
    /// <summary>
    /// A window that edits the variable of a control on a page, such as the function code options.
    /// </summary>
    public class BindingVariableWindow : System.Windows.Window
    {
        public virtual void UpdateValue(IList<string> varOptionCollection, PageView pageView, UIElement element, string address)
        {
        }
    }
}
