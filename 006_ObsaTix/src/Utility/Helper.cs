using System.Windows;
using System.Windows.Media;

namespace ObsaTix.Utility
{
    /// <summary>
    /// Walks the visual tree for the controls and pages.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// The nearest visual ancestor of type T, or null when there is none.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject obj) where T : class
        {
            while (obj != null)
            {
                obj = VisualTreeHelper.GetParent(obj);
                if (obj is T)
                {
                    return obj as T;
                }
            }
            return null;
        }
    }
}
