/*
 * Gives view models a PropertyChanged event and a protected way to raise it, plus a PageView field
 * for derived classes.
 */
using ObsaTix.View;
using System.ComponentModel;

namespace MDDIDOSettingPage.ViewModel
{
    /*****
     * 功能描述           : MVVM基类
     *****/
    public abstract class ViewModelBase  : INotifyPropertyChanged 
    {
        protected PageView _basePage;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first keeps a subscriber removed on another thread from causing
            // a call on null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
