/*
 * Gives derived view models a PropertyChanged event and a virtual raiser that copies the handler
 * locally, so a concurrent unsubscribe cannot null it mid-call.
 */
namespace GarneLio.ViewModel
{
    using System.ComponentModel;

    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
