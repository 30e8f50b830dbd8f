using System.Collections.Generic;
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

        /// <summary>
        /// Every visual descendant of type T, depth first.
        /// </summary>
        public static IEnumerable<T> FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child is T)
                {
                    yield return (T)child;
                }
                foreach (T descendant in FindVisualChild<T>(child))
                {
                    yield return descendant;
                }
            }
        }
    }
}
