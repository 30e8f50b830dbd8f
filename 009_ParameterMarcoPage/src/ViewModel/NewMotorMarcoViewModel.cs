/*
 * Builds the motor-macro group table for a view: the constructor turns the function names of each
 * group in the static motor configuration into rows of NewMotorMarcoItemViewModel, one column per
 * group. The rows are built once, so later changes to the configuration do not show. GroupNo is a
 * separate value that raises a change notification when it is set.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ParameterMarcoPage.Define;
using ParameterMarcoPage.Model;

namespace ParameterMarcoPage.ViewModel
{
    class NewMotorMarcoViewModel : ViewModelBase
    {
        public NewMotorMarcoViewModel()
        {
            _groupNo = 0;
            _motorMarcoGroup = new System.Collections.Generic.List<System.Collections.Generic.IList<string>>();
            // Row i holds the i-th function of each group, "" past a group's end.
            foreach (MotorMarcoGroups group in MotorMarcoGroups)
            {
                _motorMarcoGroup.Add(group.FunctionNames);
            }
            // Max throws on an empty sequence, hence the zero guard. There are as many rows as the
            // longest group has names: groups with 3 and 1 names give 3 rows, the last holding the
            // first group's third name and "".
            int rows = _motorMarcoGroup.Count == 0 ? 0 : _motorMarcoGroup.Max(g => g.Count);
            for (int i = 0; i < rows; i++)
            {
                var item = new NewMotorMarcoItemViewModel(null, _motorMarcoGroup.Count);
                for (int j = 0; j < _motorMarcoGroup.Count; j++)
                {
                    item.Group[j] = i < _motorMarcoGroup[j].Count ? _motorMarcoGroup[j][i] : "";
                }
                _groupItemCollection.Add(item);
            }
        }

        /// <summary>
        /// The motor groups of the device's macro configuration.
        /// </summary>
        public ObservableCollection<MotorMarcoGroups> MotorMarcoGroups
        {
            // Reads the static configuration on every access. The constructor needs
            // Constants.ParameterMarcoModel, its MotorMarcoModel and the group list to be set, or
            // it throws.
            get { return Constants.ParameterMarcoModel.MotorMarcoModel.ListMotorMarcoGroup; }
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
                // Setting the same number raises no notification.
                if (_groupNo == value)
                {
                    return;
                }
                _groupNo = value;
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
