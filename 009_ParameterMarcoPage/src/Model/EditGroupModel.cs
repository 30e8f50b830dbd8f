using System.Collections.ObjectModel;

namespace ParameterMarcoPage.Model
{
    /// <summary>
    /// CollectionEditVariable starts as an empty, non-null collection. Assigning the setter swaps
    /// in a new instance, so anything holding the old collection no longer sees changes.
    /// </summary>
    public class EditGroupModel
    {
        /// <summary>
        /// Group id.
        /// </summary>
        public string Id { set; get; }
        /// <summary>
        /// Group Name.
        /// </summary>
        public string Name { set; get; }
        /// <summary>
        /// Create edit variable.
        /// </summary>
        private ObservableCollection<EditUserVariableModel> _collectionEditVariable = new ObservableCollection<EditUserVariableModel>();
        /// <summary>
        /// Collection of Edit Variable.
        /// </summary>
        public ObservableCollection<EditUserVariableModel> CollectionEditVariable { set { _collectionEditVariable = value; } get { return _collectionEditVariable; } }

    }
}
