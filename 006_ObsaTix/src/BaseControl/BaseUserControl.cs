using System.ComponentModel;
using System.Windows.Controls;

namespace ObsaTix.BaseControl
{
    /// <summary>
    /// A bound control whose own properties notify their bindings.
    /// </summary>
    public class BaseUserControl : BindingVariableControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// A view that frees what it holds when the window that shows it closes.
    /// </summary>
    public class UserControlDisposeBase : UserControl
    {
        public virtual void OnDestroyWindow()
        {
        }
    }
}
