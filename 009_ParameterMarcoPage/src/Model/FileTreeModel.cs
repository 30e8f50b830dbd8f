namespace ParameterMarcoPage.Model
{
    /// <summary>
    /// Save the macro file information
    /// </summary>
    public class FileTreeModel
    {
        /// <summary>
        /// Macro root name
        /// </summary>
        public string MarcoRootName { set; get; }

        /// <summary>
        /// Macro connection
        /// </summary>
        public FileModel[] MarcoConection { set; get; }
    }
}
