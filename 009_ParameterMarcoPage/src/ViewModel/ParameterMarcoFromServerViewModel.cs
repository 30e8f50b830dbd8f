/*
 * View model for the page updated from the server, built on MarcoFileParse from variable groups
 * and server file trees.
 */
using CustomModel;
using ParameterMarcoPage.Define;
using ParameterMarcoPage.Model;
using ParameterMarcoPage.Utility;

namespace ParameterMarcoPage.ViewModel
{
    /// <summary>
    /// // 从服务器上更新的界面
    /// </summary>
    class ParameterMarcoFromServerViewModel : MarcoFileParse
    {
        public ParameterMarcoFromServerViewModel(VariableGroup[] groupConnection, FileTreeModel[] fileTreeOfServer)
        {
        }
    }
}
