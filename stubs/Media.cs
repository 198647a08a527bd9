// Stand-in of the phone's Silverlight brushes, images, value converters and CollectionViewSource.
// Not the real runtime.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace System.Windows.Media
{
    public class Brush
    {
    }

    public class SolidColorBrush : Brush
    {
        private uint color;

        /// <summary>
        /// The phone's SolidColorBrush has public constructors taking a Color and a Color property;
        /// this stub is built only from a packed uint and exposes nothing but its ToString.
        /// </summary>
        internal SolidColorBrush(uint color)
        {
            this.color = color;
        }

        public override string ToString()
        {
            return "#" + color.ToString("X8");
        }
    }

    public class ImageSource
    {
    }

    public class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : System.Windows.Media.ImageSource
    {
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    /// <summary>
    /// View lists Source in the order of SortDescriptions; it is a new view for each Source, and
    /// it raises a reset whenever Source changes.
    /// </summary>
    public class CollectionViewSource : INotifyPropertyChanged
    {
        private object source;
        private List<SortDescription> sortDescriptions = new List<SortDescription>();
        private CollectionView view;

        public object Source
        {
            get { return source; }
            set
            {
                source = value;
                view = source != null ? new CollectionView(this) : null;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("View"));
            }
        }

        public IList<SortDescription> SortDescriptions
        {
            get { return sortDescriptions; }
        }

        /// <summary>
        /// View is a plain IEnumerable here, while the real View is an ICollectionView, so
        /// CurrentItem, Filter and Refresh are not available.
        /// </summary>
        public IEnumerable View
        {
            get { return view; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private class CollectionView : IEnumerable, INotifyCollectionChanged
        {
            private CollectionViewSource owner;

            public CollectionView(CollectionViewSource owner)
            {
                this.owner = owner;
                if (owner.source is INotifyCollectionChanged)
                    ((INotifyCollectionChanged)owner.source).CollectionChanged += Source_CollectionChanged;
            }

            public event NotifyCollectionChangedEventHandler CollectionChanged;

            public IEnumerator GetEnumerator()
            {
                IEnumerable<object> items = ((IEnumerable)owner.source).Cast<object>();
                IOrderedEnumerable<object> sorted = null;
                foreach (SortDescription sort in owner.sortDescriptions)
                {
                    string name = sort.PropertyName;
                    Func<object, object> key = item => item.GetType().GetProperty(name).GetValue(item, null);
                    bool ascending = sort.Direction == ListSortDirection.Ascending;
                    if (sorted == null)
                        sorted = ascending ? items.OrderBy(key) : items.OrderByDescending(key);
                    else
                        sorted = ascending ? sorted.ThenBy(key) : sorted.ThenByDescending(key);
                }
                return (sorted ?? items).ToList().GetEnumerator();
            }

            private void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                if (CollectionChanged != null)
                    CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
    }
}

namespace System.ComponentModel
{
    public struct SortDescription
    {
        private string propertyName;
        private ListSortDirection direction;

        public SortDescription(string propertyName, ListSortDirection direction)
        {
            this.propertyName = propertyName;
            this.direction = direction;
        }

        /// <summary>
        /// PropertyName and Direction are read-only in this stub; the real SortDescription also
        /// lets them be set.
        /// </summary>
        public string PropertyName
        {
            get { return propertyName; }
        }

        public ListSortDirection Direction
        {
            get { return direction; }
        }
    }
}
