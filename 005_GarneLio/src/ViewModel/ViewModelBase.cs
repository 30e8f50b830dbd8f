/*
 * An abstract base that gives view models INotifyPropertyChanged support through a protected
 * OnPropertyChanged helper.
 */
using System.ComponentModel;

namespace GarneLio.ViewModel
{
    /// <summary>
    /// ViewModel 基类
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local keeps an unsubscribe between the null check and the
            // call from causing a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion INotifyPropertyChanged Members
    }
}
