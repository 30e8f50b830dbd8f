/*
 * Builds and maintains the device-side file tree of the parameter macro page. The constructor
 * takes the page from the parent view model. It then fills two lists of file view models, one for
 * user macro files and one for motor macro files, from the shared Constants.ParameterMarcoModel,
 * which the parent must have loaded first. Selecting an Address looks up its file view model by
 * title in those lists. UpdateTreeList reads each file's backup flag variable from the page and
 * turns it into the Status text shown beside the file.
 */
using CustomModel;
using ObsaTix.View;
using EvbevioRemoteDebug;
using EvbevioRemoteDebug.Core;
using ParameterMarcoPage.Define;
using ParameterMarcoPage.Model;
using System;
using System.Collections.ObjectModel;

namespace ParameterMarcoPage.ViewModel
{
    public class ParameterMarcoDeviceTreeViewModel : ViewModelBase
    {
        // 这个设备总共有哪些文件可以配置，会分成用户宏和电机宏，
        //每个用户宏和电机宏里面会列出各自宏下面可以设置的文件（里面包括了文件所在CPU的地址）
        ObservableCollection<DeviceMarcoModel> _fileTreeOfDevice = new ObservableCollection<DeviceMarcoModel>();
        private ObservableCollection<ParameterMarcoFileViewModel> _collectionFileTreeFile;//用户宏变量列表

        private ObservableCollection<ParameterMarcoFileViewModel> _collectionMotorTreeFile;//电机宏变量列表

        private ParameterMarcoFileViewModel _curMarcoFileViewModel;//当前选择文件

        private ParameterMarcoViewModel _parent;

        Device device;//当前设备

        /// <summary>
        /// The page is copied from the parent because UpdateTreeList works through it. With a null
        /// parent, UpdateFileTree adds nothing.
        /// </summary>
        public ParameterMarcoDeviceTreeViewModel(ParameterMarcoViewModel parent, Device device)
        {
            if(null != parent)
            {
                _parent = parent;
                _basePage = parent._basePage;
            }
            _collectionFileTreeFile = new ObservableCollection<ParameterMarcoFileViewModel>();
            _collectionMotorTreeFile = new ObservableCollection<ParameterMarcoFileViewModel>();


            Device = device;
            this.UpdateFileTree();
        }


        /// <summary>
        /// 通过选择的文件名获取文件VM
        /// </summary>
        /// <param name="selectItem"></param>
        public ParameterMarcoFileViewModel UpdateCurrentSelectFile(Address selectItem)
        {
            // Searches user macro files before motor macro files and returns the first whose
            // FileName equals the title, or null. The current-file field is set directly, so no
            // CurrentFileViewModel change is raised.
            string selectName = selectItem.Title;
            foreach (var fileViewModel in this.CollectionFileTreeFile)
            {
                if (null != fileViewModel && fileViewModel.FileName.Equals(selectName))
                {
                    _curMarcoFileViewModel = fileViewModel;
                    return fileViewModel;
                }
            }

            foreach (var fileViewModel1 in _collectionMotorTreeFile)
            {
                if(null != fileViewModel1 && fileViewModel1.FileName.Equals(selectName))
                {
                    _curMarcoFileViewModel = fileViewModel1;
                    return fileViewModel1;
                }
            }

            return null;
        }

        public ParameterMarcoViewModel Parent
        {
            get { return _parent; }
        }

        public ParameterMarcoFileViewModel AddFileTree(FileModel fileTree)
        {

            // Creates a file view model without an Address and always files it under the motor
            // list, whatever type the FileModel gives.
            ParameterMarcoFileViewModel fileViewModel = new ParameterMarcoFileViewModel(this, null, fileTree.DeviceMarco.Type, Device);

            _collectionMotorTreeFile.Add(fileViewModel);


            return fileViewModel;
        }


        public ParameterMarcoFileViewModel CurrentFileViewModel
        {
            get
            {
                return _curMarcoFileViewModel;
            }
            set
            {
                // Assigning the same instance again raises no notification.
                if (ReferenceEquals(_curMarcoFileViewModel, value))
                {
                    return;
                }
                _curMarcoFileViewModel = value;
                OnPropertyChanged(PropertyName.CurrentFileViewModel);
            }
        }

        public ObservableCollection<DeviceMarcoModel> FileTreeOfDevice
        {
            get { return _fileTreeOfDevice; }
            set
            {
                _fileTreeOfDevice = value;
                OnPropertyChanged(PropertyName.FileTreeOfDevice);
            }
        }

        public Device Device
        {
            get { return device; }
            set { this.device = value; }
        }

        public ObservableCollection<ParameterMarcoFileViewModel> CollectionFileTreeFile
        {
            get
            {
                return _collectionFileTreeFile;
            }
        }

        /// <summary>
        /// 更新文件树
        /// </summary>
        public void UpdateFileTree()
        {
            // Appends to the existing collections; with no parent or no loaded model nothing is
            // added.
            if(null == Parent)
            {
                return;
            }

            if(null == Constants.ParameterMarcoModel)
            {
                return;
            }

            // Each branch that exists is added to the tree. Each non-null Address in it gets a
            // file view model tagged FileMarco or MotorMarco.
            if(null != Constants.ParameterMarcoModel.UserMarcoModel)
            {
                FileTreeOfDevice.Add(Constants.ParameterMarcoModel.UserMarcoModel);

                if (null != CollectionFileTreeFile)
                {
                    foreach (var fileTree in Constants.ParameterMarcoModel.UserMarcoModel.ListAddress)
                    {
                        if (null != fileTree)
                        {
                            ParameterMarcoFileViewModel fileViewModel = new ParameterMarcoFileViewModel(this, fileTree, FileType.FileMarco, Device);

                            CollectionFileTreeFile.Add(fileViewModel);
                        }
                    }
                }
            }

            if(null!=Constants.ParameterMarcoModel.MotorMarcoModel)
            {
                FileTreeOfDevice.Add(Constants.ParameterMarcoModel.MotorMarcoModel); 
            
                if (null != _collectionMotorTreeFile)
                {
                    foreach (var fileTree in Constants.ParameterMarcoModel.MotorMarcoModel.ListAddress)
                    {
                        if (null != fileTree)
                        {
                            ParameterMarcoFileViewModel fileViewModel = new ParameterMarcoFileViewModel(this, fileTree, FileType.MotorMarco, Device);
                            _collectionMotorTreeFile.Add(fileViewModel);
                        }
                    }
                }
            }

        }

        /// 更改这个列表的显示状态
        public void UpdateTreeList()
        {
            // Without a page no flags can be read, so the statuses stay as they are.
            if(null == _basePage)
            {
                return;
            }
            foreach (var marcoFileModel in FileTreeOfDevice)
            {
                if (null == marcoFileModel)
                {
                    continue;
                }

                foreach (var file in marcoFileModel.ListAddress)
                {

                    // UsedFlagFunctionAddress holds the flag variable's address, filled in when
                    // the configuration was loaded.
                    double dResult = _basePage.GetVarDl(file.UsedFlagFunctionAddress);

                    // If the backup-status bits are all clear, the file shows the no-backup text.
                    // Otherwise the value is masked with the file's TargetValue.
                    if (((int)dResult & Constants.BackupStatusValue) == 0)
                    {
                        file.Status = LanguageHelper.GetStringResource("Txt_StringA000241", "(无备份)");
                    }
                    else
                    {
                        // Example: a flag reading of 10 with TargetValue 15 gives iStatus 10,
                        // provided the backup-status bits are also set. In a motor branch, 10
                        // selects the remote motor 2 text.
                        int iStatus = (int)dResult & ((int)file.TargetValue);
                        // The user macro branch is recognized by its localized name. There, 0 and
                        // 1 choose the local or remote text, and any other value leaves Status as
                        // it was.
                        if (marcoFileModel.MarcoFileName.Equals(LanguageHelper.GetStringResource("Txt_StringA000230","用户宏")))
                        {
                            if (iStatus == 0)
                            {
                                file.Status = LanguageHelper.GetStringResource("Txt_StringA000267", "(从本地备份)");
                            }
                            else if (iStatus == 1)
                            {
                                file.Status = LanguageHelper.GetStringResource("Txt_StringA000268", "(从远端备份)");
                            }
                        }
                        else
                        {
                            // Motor branch: the values 1 to 4 and 9 to 12 each select their own
                            // text, and any other value shows no backup.
                            if (iStatus == 1)
                            {
                                file.Status = LanguageHelper.GetStringResource("Txt_StringA000269", "(从本地电机1备份)");
                            }
                            else if (iStatus == 2)
                            {
                                file.Status = LanguageHelper.GetStringResource("Txt_StringA000270", "(从本地电机2备份)");
                            }
                            else if (iStatus == 3)
                            {
                                file.Status = LanguageHelper.GetStringResource("Txt_StringA000271", "(从本地电机3备份)");
                            }
                            else if (iStatus == 4)
                            {
                                file.Status = LanguageHelper.GetStringResource("Txt_StringA000272", "(从本地电机4备份)");
                            }
                            else if (iStatus == 9)
                            {
                                file.Status = LanguageHelper.GetStringResource("Txt_StringA000273", "(从远端电机1备份)");
                            }
                            else if (iStatus == 10)
                            {
                                file.Status = LanguageHelper.GetStringResource("Txt_StringA000274", "(从远端电机2备份)");
                            }
                            else if (iStatus == 11)
                            {
                                file.Status = LanguageHelper.GetStringResource("Txt_StringA000275", "(从远端电机3备份)");
                            }
                            else if (iStatus == 12)
                            {
                                file.Status = LanguageHelper.GetStringResource("Txt_StringA000276", "(从远端电机4备份)");
                            }
                            else
                            {
                                file.Status = LanguageHelper.GetStringResource("Txt_StringA000241", "(无备份)");
                            }

                        }
                    }

                }
            }
            // Raised once after all statuses are set, so the tree re-reads its source.
            OnPropertyChanged(PropertyName.FileTreeOfDevice);
        }



        /// <summary>
        /// Of these names, only CurrentFileViewModel and FileTreeOfDevice are raised in this class.
        /// </summary>
        private static class PropertyName
        {
            public const string CurrentVariableGroup = "CurrentVariableGroup";
            public const string CurrentVariableListViewModel = "CurrentVariableListViewModel";
            public const string CurrentFileViewModel = "CurrentFileViewModel";
            public const string MotorMarcoCollection = "MotorMarcoCollection";
            public const string FileMarcoCollection = "FileMarcoCollection";
            public const string FileTreeOfDevice = "FileTreeOfDevice";
            public const string IsOnline = "IsOnline";
        }
    }
}
