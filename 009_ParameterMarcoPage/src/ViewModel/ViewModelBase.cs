/*
 * Base class for the page's view models. It carries the shared PageView field and raises
 * PropertyChanged by name when there are subscribers.
 */
using ObsaTix.View;
using System.ComponentModel;

namespace ParameterMarcoPage.ViewModel
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public PageView _basePage;
        
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (null != this.PropertyChanged)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));//此处提示属性更改
            }
        }
    }
}
