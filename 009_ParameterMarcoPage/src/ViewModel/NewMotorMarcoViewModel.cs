using System;
using System.Collections.ObjectModel;
using ParameterMarcoPage.Model;

namespace ParameterMarcoPage.ViewModel
{
    /// <summary>
    /// State for creating a new motor macro: the selected group number and its rows.
    /// </summary>
    class NewMotorMarcoViewModel : ViewModelBase
    {
        public NewMotorMarcoViewModel()
        {
            _groupNo = 0;
            _motorMarcoGroup = new System.Collections.Generic.List<System.Collections.Generic.IList<string>>();
        }

        public ObservableCollection<NewMotorMarcoItemViewModel> NewMotorMarcoItemCollection
        {
            get { return _groupItemCollection; }
        }

        public int GroupNo
        {
            get { return _groupNo; }
            set
            {
                if (_groupNo == value)
                {
                    return;
                }
                _groupNo = value;
                // The notification fires only on a real change, avoiding redundant view refreshes.
                OnPropertyChanged(PropertyName.GroupNo);
            }
        }

        #region Restore


        #region Property name constants

        private static class PropertyName
        {
            public const string GroupNo = "GroupNo";
        }

        #endregion // Property name constants
        #endregion

        private System.Collections.Generic.List<System.Collections.Generic.IList<System.String>> _motorMarcoGroup;

        private ObservableCollection<NewMotorMarcoItemViewModel> _groupItemCollection = new ObservableCollection<NewMotorMarcoItemViewModel>();
        private int _groupNo;
    }
}
