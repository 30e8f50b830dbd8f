/*
 * Wraps one group of editable parameters and exposes its number, name and combined labels for
 * binding. The constructor builds one EditParameterViewModel per valid variable of the model,
 * preselects those listed in Constants.ControlFunctions and makes the first one current. Range
 * limits set by another parameter are applied through AdjustProtectRange, and value changes pass
 * up through UpdateProperty to a parent VariableListViewModel. The name and number setters keep
 * the combined name and number text in step and raise its change notice.
 */
using ParameterMarcoPage.Common;
using ParameterMarcoPage.Define;
using ParameterMarcoPage.Model;
using System;
using System.Collections.ObjectModel;

namespace ParameterMarcoPage.ViewModel
{
    /// <summary>
    /// 在 FileGroupViewModel 中设置参数属性
    /// </summary>
    public class EditGroupViewModel : ViewModelBase
    {
        /// <summary>
        /// Any ViewModelBase, but UpdateProperty forwards changes only when it is a
        /// VariableListViewModel.
        /// </summary>
        private readonly ViewModelBase _parent;


        /// <summary>
        /// 当前选定的参数
        /// </summary>
        private EditParameterViewModel _currentParameterViewModel;

        #region 文件分组属性 标题

        /// <summary>
        /// 文件分组编号
        /// </summary>
        private string _id;
        /// <summary>
        /// 文件分组名称
        /// </summary>
        private string _name;
        /// <summary>
        /// 编号+内容
        /// </summary>
        private string _nameID;




        #endregion

        /// <summary>
        /// 变量列表，并参考配置文件，更改文件中参数的有效性
        /// </summary>
        private readonly ObservableCollection<EditParameterViewModel> _collectionParam = new ObservableCollection<EditParameterViewModel>();

        /// <summary>
        /// Backs Selected; changes only through its setter, which always raises the notice even
        /// when the value is the same.
        /// </summary>
        bool _selected;

        public EditGroupViewModel(ViewModelBase parent, EditGroupModel group)
        {
            this._parent = parent;


            this._id = group.Id;
            this._name = group.Name;
            // The number and name are joined with no separator: "01" and "Base" give "01Base".
            this._nameID = _id + _name;

            foreach (var item in group.CollectionEditVariable)
            {
                // Variables that are null or have no parameter are skipped, so the group can hold
                // fewer entries than the model.
                if (item != null && item.Param != null)
                {
                    EditParameterViewModel parameterViewModel = new EditParameterViewModel(this, item);

                    if (Constants.ControlFunctions.ContainsKey(item.Param.ID))
                    {
                        parameterViewModel.IsSelected = true;
                    }

                    _collectionParam.Add(parameterViewModel);
                }
            }


            // An empty group leaves no current parameter, so the current one stays null.
            if (this._collectionParam.Count > 0)
            {
                _currentParameterViewModel = this.CollectionParam[0];
            }

        }


        /// <summary>
        /// Treats id as the function code of a limit parameter. Each parameter whose MinValue names
        /// it is raised to value if lower, and each whose MaxValue names it is lowered if higher.
        /// With MinValue "P01", Value "5" and value "10", Value becomes "10". Double.Parse uses the
        /// current culture and throws on text that is not a number. The result is false in every
        /// case.
        /// </summary>
        public bool AdjustProtectRange(string id, string value)
        {
            for (int i = 0, size = this._collectionParam.Count; i < size; i++)
            {
                EditParameterViewModel parameter = this._collectionParam[i];
                if (parameter != null)
                {
                    if (parameter.MinValue.Equals(id))
                    {
                        if (Double.Parse(value) > Double.Parse(parameter.Value))
                        {
                            parameter.Value = value;
                        }
                    }
                    if (parameter.MaxValue.Equals(id))
                    {

                        if (Double.Parse(value) < Double.Parse(parameter.Value))
                        {
                            parameter.Value = value;
                        }
                    }


                }
            }
            return false;
        }

        /// <summary>
        /// Returns the value of the first parameter whose Funcode equals id, or an empty string if
        /// none does.
        /// </summary>
        public string findValue(string id)
        {
            for (int i = 0, size = this._collectionParam.Count; i < size; i++)
            {
                EditParameterViewModel parameter = this._collectionParam[i];
                if (parameter != null)
                {
                    if (parameter.Funcode.Equals(id))
                    {

                        return parameter.Value;

                    }

                }
            }
            return "";
        }

        public void UpdateProperty(string functionID, int value)
        {
            VariableListViewModel viewModel = this.Parent as VariableListViewModel;
            if (viewModel != null)
            {
                viewModel.ValueChange(functionID, value);

            }

        }

        public ViewModelBase Parent
        {
            get { return this._parent; }
        }

        /// <summary>
        /// 文件分组 - 参数 集合
        /// </summary>
        public ObservableCollection<EditParameterViewModel> CollectionParam
        {
            get
            {
                return this._collectionParam;
            }
        }

        /// <summary>
        /// 文件 - 当前参数
        /// </summary>
        public EditParameterViewModel CurrentParameterViewModel
        {
            get
            { return this._currentParameterViewModel; }
            private set
            {
                this._currentParameterViewModel = value;
                this.OnPropertyChanged(PropertyName.CurrentParameterViewModel);
            }
        }

        /// <summary>
        /// Returns early for the same instance, so no change notice is raised for a repeated
        /// selection.
        /// </summary>
        public void UpdateCurrentParameterViewModel(EditParameterViewModel curViewModel)
        {
            if (this._currentParameterViewModel == curViewModel)
            {
                return;
            }
            this.CurrentParameterViewModel = curViewModel;
        }

        #region 文件分组属性 标题

        /// <summary>
        /// 文件分组名称
        /// </summary>
        public string GroupName
        {
            get { return this._name; }
            set
            {
                if (this._name == value)
                {
                    return;
                }
                this._name = value;
                // False tells UpdateNameAndID that the text is the new name, so it is joined after
                // the current number.
                UpdateNameAndID(this._name, false);
                this.OnPropertyChanged(PropertyName.GroupName);

            }
        }

        /// <summary>
        /// 文件分组编号
        /// </summary>
        public string GroupNo
        {
            get { return this._id; }
            set
            {
                if (this._id == value)
                {
                    return;
                }
                this._id = value;
                // The combined name and id are refreshed, and GroupNameAndID is raised with them.
                UpdateNameAndID(this._id, true);
                this.OnPropertyChanged(PropertyName.GroupNo);
            }
        }

        /// <summary>
        /// A number of two or more characters is shown in front of the bracketed name, as
        /// "01[Base]"; a shorter number is dropped and only the name is shown.
        /// </summary>
        public string GroupFullName
        {
            get
            {
                if (GroupNo.Length >= 2)
                {
                    return GroupNo + "[" + GroupName + "]";
                }

                else
                {
                    return GroupName;
                }
            }
        }


        /// <summary>
        /// With bID true, str is the new number and goes in front of the current name; otherwise it
        /// is the new name and goes after the current number.
        /// </summary>
        private void UpdateNameAndID(string str, bool bID)
        {
            if (bID)
            {
                _nameID = str + _name;
            }
            else
            {
                _nameID = _id + str;
            }
            this.OnPropertyChanged(PropertyName.GroupNameAndID);

        }

        /// <summary>
        /// 编号+ 内容
        /// </summary>
        public string GroupNameAndID
        {
            get { return this._nameID; }
            // Setting the combined text directly does not change the number or name it was built
            // from.
            set
            {
                if (this._nameID == value)
                {
                    return;
                }
                this._nameID = value;
                this.OnPropertyChanged(PropertyName.GroupNameAndID);
            }
        }


        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                _selected = value;
                this.OnPropertyChanged(PropertyName.Selected);
            }
        }
        #endregion
        /// <summary>
        /// Property names passed to OnPropertyChanged, kept in one place so bindings and notices
        /// use the same text.
        /// </summary>
        private static class PropertyName
        {
            public const string CurrentParameterViewModel = "CurrentParameterViewModel";
            public const string GroupName = "GroupName";
            public const string GroupNo = "GroupNo";
            public const string GroupNameAndID = "GroupNameAndID";
            public const string Selected = "Selected";
        }

    }
}
