/*
 * Root node of the macro file tree: it wraps a FileTreeModel, and LoadChildren creates one leaf
 * per FileModel in MarcoConection. The root's name decides whether these are user-macro or
 * motor-macro leaves.
 */
using ParameterMarcoPage.Model;

namespace ParameterMarcoPage.ViewModel
{
    public class FileTreeViewModel : TreeViewItemViewModel
    {
        private readonly FileTreeModel _fileTree;

         public FileTreeViewModel(FileTreeModel fileTree)
            : base(null, true)
        {
            _fileTree = fileTree;
        }
         public FileTreeViewModel( DeviceMarcoModel fileTree)
            : base(null, true)
        {
            _fileTree = new FileTreeModel();
        }
         public string MarcoRootName
         {
             get
             {
                 return _fileTree.MarcoRootName;
             }
         }

        protected override void LoadChildren()
         {

             // The root name is compared with the current language's strings, so a name in another
             // language, or any other name, gives no children.
             if (_fileTree.MarcoRootName == LanguageHelper.GetStringResource("Txt_StringA000230", "用户宏"))
             {
                 foreach (FileModel child in _fileTree.MarcoConection)
                 {
                     base.Children.Add(new FileMarcoFileViewModel(child, this));
                 }
             }
             else if (_fileTree.MarcoRootName == LanguageHelper.GetStringResource("Txt_StringA000231", "电机宏"))
             {
                 foreach (FileModel child in _fileTree.MarcoConection)
                 {
                     base.Children.Add(new MotorMarcoFileViewModel(child, this));
                 }
             }
         }
    }
}
