using System.Windows;
using System.Windows.Media;
using Microsoft.Phone.UserData;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Shell;

namespace groupSMS
{
    /// <summary>
    /// Holds no state; constructing it has no effect.
    /// </summary>
    public class HelperClass
    {
        public HelperClass()
        {
        }

        /// <summary>
        /// Finds the first element of type T below obj in the visual tree, depth first; gives null
        /// when obj is null or holds none.
        /// </summary>
        public T FindDescendant<T>(DependencyObject obj) where T : DependencyObject
        {
            if (obj == null)
                return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child is T)
                    return (T)child;
                T descendant = FindDescendant<T>(child);
                if (descendant != null)
                    return descendant;
            }
            return null;
        }
    }
}
