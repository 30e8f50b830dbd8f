/*
 * Holds the server-side macro tree: two top-level groups, user macros and motor macros, each
 * filled from a server file list. UpdateTreeFromServer rebuilds the tree nodes and, in parallel,
 * one ParameterMarcoFileViewModel per file, kept in two collections. A double-clicked tree item is
 * matched back to its file view model by title through UpdateCurrentSelectFile, searching user
 * macros before motor macros.
 */
using CustomModel;

using ParameterMarcoPage.Common;

using ParameterMarcoPage.Define;
using ParameterMarcoPage.Model;


using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ParameterMarcoPage.ViewModel
{
    /// <summary>
    /// 标识和服务器相关的树控件
    /// </summary>
    public class ParameterMarcoServerTreeViewModel : ViewModelBase
    {
        private Device device;
        private string _curFileName;
        /// <summary>
        /// Rebuilt on every server refresh; UpdateCurrentSelectFile searches it before the motor
        /// collection.
        /// </summary>
        private readonly ObservableCollection<ParameterMarcoFileViewModel> _collectionFileTreeFile; // 表示左侧可以被选择的Marco集合 -- 服务器
        private readonly ObservableCollection<ParameterMarcoFileViewModel> _collectionMotorTreeFile; // 表示左侧可以被选择的Marco集合 -- 服务器
        ParameterMarcoFileViewModel _curMarcoFileViewModel;
        private object _parent;

        public ParameterMarcoServerTreeViewModel(object parent, Device device)
        {
            _parent = parent;
            // The file view models read the device through the page, as on the device side.
            if (parent is ViewModelBase)
            {
                // The page reference is copied only when the parent is a ViewModelBase; otherwise
                // it is left as is.
                _basePage = ((ViewModelBase)parent)._basePage;
            }
            this.Device = device; //设置设备参数
            // 构造Tree
            UpdateFileTree();

            _collectionFileTreeFile = new ObservableCollection<ParameterMarcoFileViewModel>();
            _collectionMotorTreeFile = new ObservableCollection<ParameterMarcoFileViewModel>();


        }

        public Device Device
        {
            get
            {
                return device;
            }
            set
            {
                device = value;
            }
        }




        #region  树控件来源
        /// <summary>
        /// Clears the tree and both collections before rebuilding, so each call fully replaces the
        /// previous server view. The user group is added first, then the motor group, each titled
        /// from a language resource with a Chinese default.
        /// </summary>
        public void UpdateTreeFromServer(List<FileModel> UserFiles, List<FileModel> MotorFiles)
        {
            this._fileTreeOfDevice.Clear();
            this._collectionFileTreeFile.Clear();
            this._collectionMotorTreeFile.Clear();
            DeviceMarcoModel deviceMarcoModelFileMarco = new DeviceMarcoModel(UserFiles, LanguageHelper.GetStringResource("Txt_StringA000230", "用户宏"));
            DeviceMarcoModel deviceMarcoModelMotorMarco = new DeviceMarcoModel(MotorFiles, LanguageHelper.GetStringResource("Txt_StringA000231", "电机宏"));



            if (FileTreeOfDevice != null)
            {
                FileTreeOfDevice.Add(deviceMarcoModelFileMarco);
                FileTreeOfDevice.Add(deviceMarcoModelMotorMarco);
            }


            if (this._collectionFileTreeFile != null)
            {
                foreach (var item in deviceMarcoModelFileMarco.ListAddress)
                {
                    // One view model per address of the group, created with this tree as parent
                    // and the current device.
                    ParameterMarcoFileViewModel fileTreeViewFile = new ParameterMarcoFileViewModel(this, item, FileType.FileMarco, this.Device);
                    this._collectionFileTreeFile.Add(fileTreeViewFile);
                }
            }
            if (this._collectionMotorTreeFile != null)
            {
                foreach (var item in deviceMarcoModelMotorMarco.ListAddress)
                {
                    ParameterMarcoFileViewModel fileTreeViewFile = new ParameterMarcoFileViewModel(this, item, FileType.MotorMarco, this.Device);
                    this._collectionMotorTreeFile.Add(fileTreeViewFile);
                }
            }
        }



        #endregion

        #region 树控件来源 服务器选择右侧标识

        public object Parent { get { return this._parent; } }

        /// <summary>
        /// The new entry has no address and is added to the motor collection, which is also the one
        /// CollectionTreeFile exposes.
        /// </summary>
        public ParameterMarcoFileViewModel AddFileTree(FileType fileType)
        {
            ParameterMarcoFileViewModel fileTreeViewFile = new ParameterMarcoFileViewModel(this, null, fileType, this.Device);
            this._collectionMotorTreeFile.Add(fileTreeViewFile);
            return fileTreeViewFile;
        }

        public ObservableCollection<ParameterMarcoFileViewModel> CollectionTreeFile { get { return _collectionMotorTreeFile; } }



        public ParameterMarcoFileViewModel CurrentFileViewModel
        {
            get { return this._curMarcoFileViewModel; }
            private set
            {
                this._curMarcoFileViewModel = value;
                this.OnPropertyChanged(PropertyName.CurrentFileViewModel);
            }
        }
        #endregion



        /// <summary>
        /// Title
        /// </summary>
        public string CurrentFileName
        {
            get { return this._curFileName; }
            private set
            {
                this._curFileName = value;
                this.OnPropertyChanged(PropertyName.CurrentFileName);
            }
        }

        #region 树控件数据源数据块

        private ObservableCollection<DeviceMarcoModel> _fileTreeOfDevice = new ObservableCollection<DeviceMarcoModel>();
        /// <summary>
        /// 树控件数据源
        /// </summary>
        public ObservableCollection<DeviceMarcoModel> FileTreeOfDevice
        {
            get
            {
                return this._fileTreeOfDevice;
            }
            set
            {
                this._fileTreeOfDevice = value;
                this.OnPropertyChanged(PropertyName.FileTreeOfDevice);
            }
        }

        public void UpdateFileTree()
        {

        }

        #endregion



        /// <summary>
        /// 服务器：通过双击 Tree 事件 进行更新右侧界面窗口
        /// </summary>
        /// <param name="selectItem"></param>
        /// <returns></returns>
        public ParameterMarcoFileViewModel UpdateCurrentSelectFile(Address selectItem)
        {
            // The first file whose FileName equals the title wins, so duplicate names across or
            // within groups return the user-macro match first.
            string curAddressTitle = selectItem.Title;

            foreach (ParameterMarcoFileViewModel item in _collectionFileTreeFile)
            {
                if (item != null && item.FileName.Equals(curAddressTitle))
                {
                    // The field is set directly, so no CurrentFileViewModel change notice is
                    // raised here.
                    _curMarcoFileViewModel = item;
                    return item;
                }
            }
            foreach (ParameterMarcoFileViewModel item in _collectionMotorTreeFile)
            {
                if (item != null && item.FileName.Equals(curAddressTitle))
                {
                    _curMarcoFileViewModel = item;
                    return item;
                }
            }
            // No match returns null and keeps the previous current file.
            return null;

        }

        /// <summary>
        /// Property names for OnPropertyChanged; only CurrentFileViewModel, CurrentFileName and
        /// FileTreeOfDevice are raised in this class.
        /// </summary>
        private static class PropertyName
        {
            public const string CurrentVariableGroup = "CurrentVariableGroup";
            public const string CurrentFileName = "CurrentFileName";
            public const string CurrentVariableListViewModel = "CurrentVariableListViewModel";
            public const string CurrentFileViewModel = "CurrentFileViewModel";
            public const string MotorMarcoCollection = "MotorMarcoCollection";
            public const string FileMarcoCollection = "FileMarcoCollection";
            public const string FileTreeOfDevice = "FileTreeOfDevice";
        }

    }
}
