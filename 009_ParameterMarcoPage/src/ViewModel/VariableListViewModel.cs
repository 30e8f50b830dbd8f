/*
 * Holds the editable parameter groups of one macro file and the flat list of parameters shown for
 * it. UpdateGroup builds group view models from models. Selection flags on the parameters decide
 * what UpdateCollectionVariableList puts in the shown list, and values can be read from the device
 * through the page while it runs. When a controlling parameter changes, ValueChange passes the
 * affected parameters to the shared DeviceShowTypeModel to rewrite their unit, precision and
 * ranges, then refreshes the owning page.
 */
using System.Collections.ObjectModel;
using CustomModel;
using ParameterMarcoPage.Define;
using System.Linq;
using System;
using ParameterMarcoPage.Model;
using ParameterMarcoPage.View;

namespace ParameterMarcoPage.ViewModel
{
    public class VariableListViewModel : ViewModelBase
    {

        #region data

        private EditGroupViewModel _currentGroupViewModel;

        /// <summary>
        /// Rebuilt in place by UpdateCollectionVariableList, so bindings keep the same instance.
        /// </summary>
        private readonly ObservableCollection<EditParameterViewModel> _collectionVariableList = new ObservableCollection<EditParameterViewModel>() { };

        private readonly ObservableCollection<EditGroupViewModel> _editVMCollection = new ObservableCollection<EditGroupViewModel>();

        private ParameterMarcoPage.View.EditUserVariablePage _owner;

        private int _selectCount;
        private int _maxCount;
        #endregion

        #region constructed

        /// <summary>
        /// The groups are still empty at this point, so the first rebuild leaves the list empty.
        /// </summary>
        public VariableListViewModel()
        {
            _collectionVariableList = new ObservableCollection<EditParameterViewModel>();

            this.UpdateCollectionVariableList();
        }

        /// <summary>
        /// Selects every parameter of the group whose GroupNo equals groupId, and deselects the
        /// selected parameters of all other groups. IsEnableChange is set true around each
        /// IsSelected write and left false afterwards.
        /// </summary>
        public void ChangeMortorGroup(String groupId)
        {
            if(null!=this.CollectionGroup)
            {
                foreach (var eGroup in CollectionGroup)
                {
                    foreach (var eParameter in eGroup.CollectionParam)
                    {
                        if (null != eGroup && groupId.Equals(eGroup.GroupNo))
                        {
                            eParameter.IsEnableChange = true;
                            eParameter.IsSelected = true;
                            eParameter.IsEnableChange = false;
                        }
                        else if (eParameter.IsSelected)
                        {
                            eParameter.IsEnableChange = true;
                            eParameter.IsSelected = false;
                            eParameter.IsEnableChange = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only parameters affected by some strategy are passed on. The owner page, if set, is then
        /// refreshed to show the new units and ranges.
        /// </summary>
        public void ValueChange(string funcode,int value)
        {
            // 数据源里面一定要包含
            ObservableCollection<EditParameterViewModel> variableList = GetEffectCollectionVariableList();

            Constants.DeviceShowTypeModel.ShowTypeUpgrate(funcode, value,variableList,_basePage);

            if (null != this.Owner)
            {
                Owner.Refresh();
            }

        }

        public ObservableCollection<EditParameterViewModel> CollectionVariableList
        {
            get
            {
                return _collectionVariableList;
            }
        }
        #endregion

        #region Methods

        // 当文件改变时候，进行上下限的调整
        public bool AdjustProtectRange(string id,string value)
        {
            // Forwards the id and value to every group and always reports true.
            int iCount = this.CollectionGroup.Count;

            for (int i = 0; i < iCount; i++)
            {
                EditGroupViewModel groupModel = this.CollectionGroup[i];
                
                if(null != groupModel)
                {
                    groupModel.AdjustProtectRange(id, value);
                }
            }

            return true;
        }


        /// <summary>
        /// Returns the first non-empty value any group reports for id, or an empty string when none
        /// does.
        /// </summary>
        public string findValue(string id)
        {
            int iCount = this.CollectionGroup.Count;

            for (int i = 0; i < iCount; i++)
            {
                EditGroupViewModel groupModel = this.CollectionGroup[i];
                if (null != groupModel)
                {
                    string sValue = groupModel.findValue(id);
                    if (!sValue.Equals(""))
                    {
                        return sValue;
                    }
                }
            }
            return "";
        }

        public void UpdateGroup(EditGroupModel[] editGroup)
        {
            // A null array leaves the groups unchanged. Otherwise the groups are replaced and the
            // first becomes current through the field, which raises no notification. An empty
            // array clears the groups but keeps the old current group.
            if (null == editGroup || null == this.CollectionGroup)
            {
                return;
            }
            this.CollectionGroup.Clear();
            foreach (var groupModel in editGroup)
            {
                EditGroupViewModel groupViewModel = new EditGroupViewModel(this,groupModel);
                this.CollectionGroup.Add(groupViewModel);
            }
            if(this.CollectionGroup.Count>0)
            {
                _currentGroupViewModel = this.CollectionGroup[0];
            }
        }


        public ObservableCollection<EditGroupViewModel> CollectionGroup
        {
            get { return _editVMCollection; }
        }

        /// <summary>
        /// Builds a new collection on each call, holding the parameters whose Funcode some strategy
        /// lists as affected. Nothing is added when no show-type model is loaded.
        /// </summary>
        private ObservableCollection<EditParameterViewModel> GetEffectCollectionVariableList()
        {
            ObservableCollection<EditParameterViewModel> variableList = new ObservableCollection<EditParameterViewModel>();

            foreach (EditGroupViewModel group in CollectionGroup)
            {
                if (group != null)
                {
                    foreach (EditParameterViewModel parameter in group.CollectionParam)
                    {
                        if (parameter != null 
                            && null != Constants.DeviceShowTypeModel
                            && Constants.DeviceShowTypeModel.IsEffectFunction(parameter.Funcode))
                        {
                            variableList.Add(parameter);
                        }
                    }
                }
            }
            return variableList;
        }

        /// <summary>
        /// Rebuilds the shown list from the selected parameters. Those that cannot be changed are
        /// inserted at the front in their group order. Changeable ones are appended and counted in
        /// _selectCount through the field, so SelectCount raises no change here.
        /// </summary>
        public void UpdateCollectionVariableList()
        {
            _selectCount = 0;

            CollectionVariableList.Clear();

            int iShowCount = 0;

            bool bCanInsert = false;

            foreach (var eGroup in this.CollectionGroup)
            {
                if (null != eGroup)
                {
                    foreach (EditParameterViewModel parameterVM in eGroup.CollectionParam)
                    {
                        if(null == parameterVM)
                        {
                            continue;
                        }

                        if (parameterVM.IsSelected)
                        {

                            // If no group is current yet, the first group holding a selected
                            // parameter becomes current.
                            if (null == CurrentGroupViewModel)
                            {
                                CurrentGroupViewModel = eGroup;
                            }
                            if (parameterVM.IsReadFromDevice && null != parameterVM.Param)
                            {
                                // A device read uses the parameter's address through the page; a
                                // NaN result falls back to the default value.
                                double dvalue = _basePage.ReadVarDl(parameterVM.Param.Address.ToString());
                                if (dvalue.Equals(Double.NaN))
                                {
                                    parameterVM.Value = parameterVM.Param.DefaultValue;
                                }
                                else
                                {
                                    parameterVM.Value = dvalue.ToString();
                                }

                            }

                            if (!parameterVM.IsEnableChange)
                            {
                                CollectionVariableList.Insert(iShowCount++, parameterVM);
                            }
                            else
                            {
                                _selectCount++;
                                CollectionVariableList.Add(parameterVM);
                                bCanInsert = true;
                            }

                        }
                    }
                }
            }

            // If only fixed parameters are selected and their number equals the control function
            // count, nothing is shown. Example: with three control functions, three fixed entries
            // and no changeable selection give an empty list.
            if(!bCanInsert && iShowCount == Constants.ControlFunctions.Count)
            {
                CollectionVariableList.Clear();
            }
        }

        // 获取当前参数的选中个数量
        private int GetSelectCount()
        {
            // Counts selected parameters in all groups, fixed and changeable alike.
            int nCount = 0;
            foreach (var eGroup in CollectionGroup)
            {
                if (null != eGroup)
                {
                    foreach (EditParameterViewModel parameterVM in eGroup.CollectionParam)
                    {
                        if (null != parameterVM && parameterVM.IsSelected)
                            nCount++;
                    }
                }
            }

            return nCount;
        }

        public EditGroupViewModel CurrentGroupViewModel
        {
            get { return _currentGroupViewModel; }
            private set
            {
                _currentGroupViewModel = value;
                OnPropertyChanged(PropertyName.CurrentGroupViewModel);
            }
        }

        public EditUserVariablePage Owner
        {
            get { return this._owner; }
            set { this._owner = value; }
        }

        public void UpdateCurrentGroupViewModel(EditGroupViewModel curGroup)
        {
            // Skips the assignment, and so the notification, when the same group is passed.
            if (ReferenceEquals(_currentGroupViewModel, curGroup))
            {
                return;
            }
            this.CurrentGroupViewModel = curGroup;
        }


        // 清理选择
        public void ClearAllSelcted()
        {
            // Changeable parameters are deselected. Fixed ones are forced back to selected, using
            // the same IsEnableChange toggle as ChangeMortorGroup. Every parameter stops reading
            // from the device and returns to its default value.
            if (null != CollectionGroup)
            {
                foreach (var eGroup in CollectionGroup)
                {
                    foreach (var eParameter in eGroup.CollectionParam)
                    {
                        if (eParameter.IsEnableChange)
                        {
                            eParameter.IsSelected = false;
                            eParameter.IsReadFromDevice = false;
                        }
                        else
                        {
                            eParameter.IsEnableChange = true;
                            eParameter.IsSelected = true;
                            eParameter.IsReadFromDevice = false;
                            eParameter.IsEnableChange = false;
                        }
                        eParameter.Value = eParameter.DefaultValue;
                    }
                }
            }
        }
        /// <summary>
        /// 将当前选择的所有参数全部设置为需要从下位机上读取
        /// </summary>
        public void CheckAllReadValue()
        {
            if (null != CollectionGroup)
            {
                foreach (var eGroup in CollectionGroup)
                {
                    foreach (var eParameter in eGroup.CollectionParam)
                    {
                        if (eParameter.IsSelected)
                        {
                            eParameter.IsReadFromDevice = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 将当前选择的所有参数全部设置为需要从本地读取
        /// </summary>
        public void UnCheckAllReadValue()
        {
            if (null != CollectionGroup)
            {
                foreach (var eGroup in CollectionGroup)
                {
                    foreach (var eParameter in eGroup.CollectionParam)
                    {
                        if (eParameter.IsSelected)
                        {
                            eParameter.IsReadFromDevice = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects every parameter of the current group, without the IsEnableChange toggle and
        /// without rebuilding the shown list.
        /// </summary>
        public void SelctedCurrentGroup()
        {
            if(null!=CurrentGroupViewModel && null !=CurrentGroupViewModel.CollectionParam)
            {
                foreach(EditParameterViewModel parameter in CurrentGroupViewModel.CollectionParam)
                {
                    parameter.IsSelected = true;
                }
            }
        }

        // 高亮选择中的状态
        public void HighLightCurrentSelectGroup()
        {
            // Only the current group, matched by reference, ends with Selected set to true.
            foreach (var group in CollectionGroup)
            {
                if (null != group)
                {
                    if (ReferenceEquals(group, CurrentGroupViewModel))
                    {
                        group.Selected = true;
                    }
                    else
                    {
                        group.Selected = false;
                    }
                }
            }
        }

        public int SelectCount
        {
            get { return this._selectCount; }
            // Raises SelectCount, unlike the direct field updates in UpdateCollectionVariableList.
            set 
            { 
                this._selectCount = value;
                OnPropertyChanged(PropertyName.SelectCount);
            }
        }

        public int MaxCount
        {
            get { return _maxCount; }
            set { _maxCount = value;  }
        }
        #endregion

        #region PropertyName

        private static class PropertyName
        {
            public const string CollectionVariableList = "CollectionVariableList";
            public const string CurrentGroupViewModel = "CurrentGroupViewModel";
            public const string SelectCount = "SelectCount";
        }

        #endregion
    }
}
