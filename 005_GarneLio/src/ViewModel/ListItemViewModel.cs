/*
 * Holds one row of the variable list: an ID, a display name and a checked flag.
 */
namespace GarneLio.ViewModel
{
    public class ListItemViewModel : ViewModelBase
    {
        private string _id;
        private string _name;
        private bool _isChecked;

        public ListItemViewModel(string id,string name)
        {
            Id = id;
            Name = name;
        }

        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Only IsChecked raises PropertyChanged, so the window can check and uncheck rows in code
        /// and bound check boxes follow; changes to Id and Name are not announced to bindings.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
    }
}
