/*
 * Setting IsExpanded raises the change notice. On the first expansion of a node built for lazy
 * loading, it also calls LoadChildren. A node built without lazy loading starts with its children
 * counted as loaded and never calls it.
 */
using System.Collections.ObjectModel;

namespace ParameterMarcoPage.ViewModel
{
    /// <summary>
    /// Tree node whose children are loaded by LoadChildren the first time it is expanded.
    /// </summary>
    public class TreeViewItemViewModel : ViewModelBase
    {
        private bool _childrenLoaded;
        private bool _isExpanded;

        public TreeViewItemViewModel(TreeViewItemViewModel parent, bool lazyLoadChildren)
        {
            Parent = parent;
            _childrenLoaded = !lazyLoadChildren;
        }

        public TreeViewItemViewModel Parent { get; private set; }

        public ObservableCollection<TreeViewItemViewModel> Children { get; } = new ObservableCollection<TreeViewItemViewModel>();

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                OnPropertyChanged("IsExpanded");
                if (_isExpanded && !_childrenLoaded)
                {
                    // Set before the call, so an expansion made inside LoadChildren does not load
                    // twice.
                    _childrenLoaded = true;
                    LoadChildren();
                }
            }
        }

        /// <summary>
        /// Overridden to fill Children; the base adds nothing.
        /// </summary>
        protected virtual void LoadChildren()
        {
        }
    }
}
