/*
 * Tree leaf for one motor-macro file under a FileTreeViewModel root; like the user-macro leaf, it
 * shows the file name followed by its index in brackets, e.g. "a[3]".
 */
using ParameterMarcoPage.Model;
using System;
using System.Windows;

namespace ParameterMarcoPage.ViewModel
{
    public class MotorMarcoFileViewModel : TreeViewItemViewModel
    {
        readonly FileModel _file;
        public MotorMarcoFileViewModel(FileModel fileModel, FileTreeViewModel parentFileTree)
            : base(parentFileTree, false)
        {
            _file = fileModel;
        }

        public string FileName
        {
            get
            {
                return _file.FileName + "[" + _file.Index.ToString() + "]";
            }
        }

    }
}
