/*
 * Tree leaf for one user-macro file under a FileTreeViewModel root; it shows the file name
 * followed by its index in brackets, e.g. name "a" with index 3 as "a[3]".
 */
using ParameterMarcoPage.Model;
using System;

namespace ParameterMarcoPage.ViewModel
{
   public class FileMarcoFileViewModel:TreeViewItemViewModel
    {
         readonly FileModel _file;
         public FileMarcoFileViewModel(FileModel fileModel, FileTreeViewModel parentFileTree)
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
