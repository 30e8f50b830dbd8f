/*
 * Shows the server-side macro files and lets the user list, download, delete and upload them,
 * sending each request through one InoCommunication instance. OnQuery logs in, fetches user and
 * motor macro lists, caches them and pushes both to the parent tree view. When a file is picked in
 * the tree, UpdateCurrentSelect downloads it into a temp file and then loads that file into the
 * view model. Download, delete and update all read the file key or content from whatever
 * ParameterMarcoFileViewModel is the current DataContext. Server progress and messages come back
 * through the IDownLoadMessageCallback methods at the end.
 */
using InoCommunicationEx;
using InoCommunicationEx.Communication.Data;
using InoCommunicationEx.Interface1;
using InoCommunicationEx.Model;
using Microsoft.Win32;
using ParameterMarcoPage.Common;
using ParameterMarcoPage.Define;
using ParameterMarcoPage.Model;

using ParameterMarcoPage.Utility;
using ParameterMarcoPage.ViewModel;

using System;
using System.Collections.Generic;
using System.IO;

using System.Windows;
using System.Windows.Controls;


namespace ParameterMarcoPage.View
{
    /// <summary>
    /// ServerButtonControl.xaml 的交互逻辑
    /// </summary>
    public partial class ServerButtonControl : ObsaTix.View.PageView, IDownLoadMessageCallback
    {
        /// <summary>
        /// Created with this control as its callback target, so download progress and server
        /// messages arrive in the Post* methods below.
        /// </summary>
        private InoCommunication _communication;

        /// <summary>
        /// 从服务器中查找到的
        /// </summary>
        private List<FileModel> _listFileMarcoServerFile;
        /// <summary>
        /// Lists cached at the last query, kept so that a delete can rebuild the tree without
        /// querying the server again.
        /// </summary>
        private List<FileModel> _listMotorMarcoServerFile;

        /// <summary>
        /// Receives refreshed trees and grids; every call on it is skipped while SetParent has not
        /// been called.
        /// </summary>
        private ParameterMarcoFromServerView _parent;



        public ServerButtonControl()
        {
            // 数据
            _communication = new InoCommunication(this);
            // A placeholder view model with no parent, item or device, so casts of DataContext
            // succeed before a file is selected.
            this.DataContext = new ParameterMarcoFileViewModel(null, null, FileType.FileMarco, null);

            // 控件
            InitializeComponent();

            // 命令
            this.Loaded += OnLoad;
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {

        }

        public void SetParent(ParameterMarcoFromServerView parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// A null view model leaves the current selection and DataContext untouched.
        /// </summary>
        public void UpdateCurrentSelect(ParameterMarcoFileViewModel parameterMarcoFileViewModel)
        {
            if (parameterMarcoFileViewModel != null)
            {
                // 数据
                this.DataContext = parameterMarcoFileViewModel;

                // 1、通过从服务器中下载文件，将对应文件文件写入到缓存中
                // 2、读取缓存中的文件再更新 FileContent 

                string dir = "temp\\" + parameterMarcoFileViewModel.FileName;
                // The file name comes from the server list, so the combined path is checked to
                // still resolve inside temp before anything is written there.
                if (!IsInsideFolder("temp", dir))
                {
                    return;
                }
                // The download must finish writing the temp file before it is read back on the
                // next line; both run silently, so a missing key or write shows no message.
                DownloadAndSave(dir,true);
                OnOpenLocalFile(dir,true);

                Common.Utility.Writelog(LanguageHelper.GetStringResource("Txt_StringA000255", "更新"), LanguageHelper.GetStringResource("Txt_StringA000256", "打开文件"));
            }

        }

        /// <summary>
        /// Both paths are resolved against the current working directory. With the process in
        /// C:\app, baseDir "temp" becomes "C:\app\temp\"; the added trailing separator keeps
        /// "C:\app\temp2\x.json" from matching. "temp\..\a.json" resolves to "C:\app\a.json" and
        /// fails, and a path that GetFullPath rejects also gives false.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string path)
        {
            try
            {
                string basePath = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(path);
                return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The cached lists are cleared first, so if the login fails they stay empty and the parent
        /// tree is not refreshed.
        /// </summary>
        private void OnQuery(object sender, RoutedEventArgs e)
        {
            if (_listFileMarcoServerFile != null)
            {
                _listFileMarcoServerFile.Clear();
            }    
            if(_listMotorMarcoServerFile!=null)
            {
                _listMotorMarcoServerFile.Clear();
            }
            
            if (Login())
            {
                _listFileMarcoServerFile = this.QueryFromServer(FileType.FileMarco);
                _listMotorMarcoServerFile = this.QueryFromServer(FileType.MotorMarco);

                if (this._parent != null)
                {

                    this._parent.UpdateTreeFromServer(_listFileMarcoServerFile, _listMotorMarcoServerFile);
                }

            }
        }

        private bool Login()
        {
            return _communication.Login() ;
        }

        /// <summary>
        /// Flattens the records of every response entry into one list; FileContent is left empty
        /// until the file is downloaded. A null result or null data gives an empty list.
        /// </summary>
        private List<FileModel> QueryFromServer(FileType type)
        {
            List<FileModel> files = new List<FileModel>();
            QueryFileByUserResponseList queryResult = (QueryFileByUserResponseList)_communication.QueryByUser((uint)type);
            if (queryResult != null)
            {
                if (queryResult.Data != null)
                {
                    foreach (QueryFileByUserResponseInfo responseInfo in queryResult.Data)
                    {
                        if (responseInfo.Data.Records != null)
                        {
                            foreach (var record in responseInfo.Data.Records)
                            {
                                FileModel fileModel = new FileModel(record.FileName, (FileType)record.FileType);
                                fileModel.FileKey = record.FileKey;
                                fileModel.FileContent = "";

                                files.Add(fileModel);
                            }
                        }

                    }
                }



            }

            return files;
        }

        #region 1、 打开本地Json文件  2、  执行上传操作
        /// <summary>
        /// Success is detected only by the reply text containing
        /// "&lt;success&gt;true&lt;/success&gt;"; after success the lists are queried again so the
        /// new file appears in the tree.
        /// </summary>
        private void OnOpenAndUpload(object sender, RoutedEventArgs e)
        {
            UploadFileInfo upinfo = OnOpenLocalFile();
            if (upinfo == null)
            {
                return;
            }
           
            string result = _communication.UploadFile(upinfo);
            if (result.Contains("<success>true</success>"))
            {
                MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000257", "上传成功"));
                OnQuery(sender, e);
            }
            else
            {
                MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000258", "上传失败"));
            }

        }

        /// <summary>
        /// Returns null when the dialog is cancelled. The file type is decided by the current view
        /// model from the JSON content, not from the dialog.
        /// </summary>
        private UploadFileInfo OnOpenLocalFile()
        {
            var openFileDlg = new Microsoft.Win32.OpenFileDialog();
            openFileDlg.Filter = @"json Files(*.json)|*.json";
            var result = openFileDlg.ShowDialog();
            if (result.HasValue && result.Value)
            {
                UploadFileInfo upload = new UploadFileInfo();
                if (upload == null)
                {
                    return null;
                }
                upload.FileName = openFileDlg.SafeFileName;
                upload.FilePath = openFileDlg.FileName;

                string jsonData = JsonRW.GetJsonFile(openFileDlg.FileName);
                ParameterMarcoFileViewModel fileViewModel = this.DataContext as ParameterMarcoFileViewModel;
                if (fileViewModel == null)
                {
                    MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000258", "上传失败"));
                    return null;
                }
                // The upload carries the dialog's short name and full path, so the server receives
                // the file's own name.
                upload.FileType = fileViewModel.GetFileType(jsonData);


                return upload;
            }
            return null;
        }

        /// <summary>
        /// Loads a local JSON file into the current view model and refreshes the parent's grid.
        /// With silent set, no message box is shown.
        /// </summary>
        private UploadFileInfo OnOpenLocalFile(string dir, bool silent)
        {
            UploadFileInfo upload = new UploadFileInfo();
            if (upload == null)
            {
                return null;
            }
            string jsonData = JsonRW.GetJsonFile(dir);
            ParameterMarcoFileViewModel fileViewModel = this.DataContext as ParameterMarcoFileViewModel;
            if (fileViewModel == null)
            {
                if (!silent)
                {
                    MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000258", "上传失败"));
                }

                return null;
            }

            // The content is loaded into the view model before the type is read and before the
            // parent redraws its grid from it.
            fileViewModel.UpdateFileContent(jsonData);

            upload.FileType = fileViewModel.GetFileType(jsonData);
            if (_parent!=null)
            {
                _parent.UpdateGrid();
            }

            return upload;
        }
        #endregion

        #region 1、 生成新的Json文件  2、  执行上传操作
        /// <summary>
        /// Base name for the file OnUpdate writes and uploads; it starts as "temp".
        /// </summary>
        private string FileName { get; set; } = "temp";
        private void OnDownloadAndSave(object sender, RoutedEventArgs e)
        {
            DownloadAndSave(string.Empty, false);
        }

        private void OnDelete(object sender, RoutedEventArgs e)
        {
            Delete(string.Empty);
        }

        /// <summary>
        /// An empty dir opens a save dialog with the view model's file name; a non-empty dir is
        /// written directly.
        /// </summary>
        private void DownloadAndSave(string dir,bool silent=false)
        {

            string key = string.Empty;
            var fileViewModel = this.DataContext as ParameterMarcoFileViewModel;
            if (fileViewModel != null)
            {
                key = fileViewModel.GetFileKey();
            }
            // A null DataContext also leaves the key empty, so both cases stop here.
            if (key == "")
            {
                if (!silent) 
                {
                    MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000259", "下载失败：文件提取码为空！"));
                }
               
                return;
            }

            // The content is fetched before the save dialog opens, so cancelling the dialog still
            // costs one download.
            string filecontent = _communication.GetInFile(key);
            if (dir == "" || dir == string.Empty)
            {

                // fileViewModel is non-null here, because a null view model leaves the key empty and
                // returns earlier.
                var saveFileDlg = new Microsoft.Win32.SaveFileDialog()
                {
                    FileName = fileViewModel.FileName,
                    Filter = @"json Files(*.json)|*.json"
                };
                var result = saveFileDlg.ShowDialog();
                if (result.HasValue && result.Value)
                {
                    // A file that cannot be written, read-only or locked, reports the failure.
                    try
                    {
                        JsonRW.WriteJsonFile(saveFileDlg.FileName, filecontent);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000250", "保存失败！"));
                        return;
                    }
                    if (!silent)
                    {
                        MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000249", "保存成功！"));
                    }

                }
            }
            else
            {

                // Unlike the dialog branch, a write failure here is not caught and passes to the
                // caller.
                JsonRW.WriteJsonFile(dir, filecontent);

                if (!silent)
                {
                    MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000249", "保存成功！"));
                }
            }
        }

        private void Delete(string dir)
        {
            String key = string.Empty;

            var fileViewModel = this.DataContext as ParameterMarcoFileViewModel;
            if (fileViewModel != null)
            {
                key = fileViewModel.GetFileKey();
            }
            if (key == "")
            {
                MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000260", "删除失败：文件提取码为空！"));
                return;
            }

            // Only the exact reply "OK" counts as success.
            if (this._communication.Delete(key).Equals("OK"))
            {
                if (this._parent != null)
                {
                    // The tree is rebuilt from the lists cached at the last query, less the
                    // deleted file, without asking the server again.
                    _listFileMarcoServerFile?.RemoveAll(file => file.FileKey == key);
                    _listMotorMarcoServerFile?.RemoveAll(file => file.FileKey == key);
                    this._parent.UpdateTreeFromServer(_listFileMarcoServerFile, _listMotorMarcoServerFile);
                }
                MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000261", "删除成功！"));
            }
            else
            {
                MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000262", "删除失败！"));
            }
        }
        /// <summary>
        /// Saves the edited content under MarcoFile in the application folder and uploads that
        /// copy. With FileName "temp" the file is named like "temp_yyyyMMddHHmmss.json", using
        /// invariant formatting, so each upload gets a distinct name down to the second.
        /// </summary>
        private void OnUpdate(object sender, RoutedEventArgs e)
        {
            if (this.FileName == string.Empty)
            {
                MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000263", "请先打开要上传的文件！"));
                return;
            }
            var variableListViewModel = this.DataContext as ParameterMarcoFileViewModel;
            if (variableListViewModel != null)
            {
                string saveContent = variableListViewModel.GetFileContentString();
                string localDir = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                string strTime = DateTime.Now.ToString("yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                localDir = localDir + "MarcoFile\\" + this.FileName + "_" + strTime + ".json";

                JsonRW.WriteJsonFile(localDir, saveContent);

                UploadFileInfo upinfo = new UploadFileInfo();
                upinfo.FilePath = localDir;
                upinfo.FileName = this.FileName + "_" + strTime + ".json";
                // Without a FileModel the upload keeps the default file type of UploadFileInfo.
                if(variableListViewModel.FileModel!=null)
                {
                    upinfo.FileType = (uint)variableListViewModel.FileModel.FileType;
                }
                 


                string result = _communication.UploadFile(upinfo);
                // The same success text as the upload of an opened file.
                if (result.Contains("<success>true</success>"))
                {
                    MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000257", "上传成功"));
                }
                else
                {
                    MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000258", "上传失败"));
                }
            }


        }
        #endregion

        #region  回调
        /// <summary>
        /// File size and progress reports are received but not shown.
        /// </summary>
        public void PostFileSize(long lFileSize)
        {

        }

        public void PostCurrentLength(long lStepLength)
        {

        }

        /// <summary>
        /// Only a completed download produces a message; false is ignored.
        /// </summary>
        public void PostDownLoadCompleted(bool isCompleted)
        {

            if (isCompleted)
            {
                MessageBox.Show(LanguageHelper.GetStringResource("Txt_StringA000266", "下载完成！"));
            }
        }

        /// <summary>
        /// Server messages are shown as received, without translation.
        /// </summary>
        public void PostMessageString(string message)
        {
            MessageBox.Show(message);
        }
        #endregion
    }
}
