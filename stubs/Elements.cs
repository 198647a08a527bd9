// Stand-in of the phone's Silverlight element tree: DataContext inherited down the tree, bindings
// refreshed when it changes, names, visibility, the controls that the app's pages hold and
// VisualTreeHelper over them. Not the real runtime.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using PhoneStandIn;

namespace System.Windows
{
    /// <summary>
    /// Elements join the tree through Adopt, which ContentControl.Content, Panel and ItemsControl
    /// call on each child or container: it sets the child's Parent and re-reads its bindings, and
    /// DataContext and FindName then look up through Parent. Setting a DataContext re-reads
    /// bindings downward and stops at any child holding its own. ItemsControl rebuilds its Items
    /// when ItemsSource, or a collection it raises changes for, changes, and keeps the ListBoxItem
    /// of each item that stays, matched by reference. Selector drops a selection that falls past
    /// the new end of Items.
    /// </summary>
    public class DependencyObject
    {
    }

    /// <summary>
    /// Base of every element: its parent, the DataContext that children inherit, the bindings set
    /// on it, the names of the tree it is the root of, and the input events the host raises.
    /// </summary>
    public class FrameworkElement : DependencyObject
    {
        private object dataContext;
        private bool hasDataContext;
        private bool isHitTestVisible = true;
        private Dictionary<string, object> names = new Dictionary<string, object>();
        internal readonly List<BindingExpression> Bindings = new List<BindingExpression>();

        internal FrameworkElement Parent { get; private set; }

        public Visibility Visibility { get; set; }

        public bool IsHitTestVisible
        {
            get { return isHitTestVisible; }
            set { isHitTestVisible = value; }
        }

        /// <summary>
        /// The element's own DataContext, else its parent's.
        /// </summary>
        public object DataContext
        {
            get
            {
                if (hasDataContext)
                    return dataContext;
                return Parent != null ? Parent.DataContext : null;
            }
            set
            {
                dataContext = value;
                hasDataContext = true;
                RefreshBindings();
            }
        }

        public event RoutedEventHandler Loaded;

        public event EventHandler<GestureEventArgs> Tap;

        public object FindName(string name)
        {
            object found;
            if (names.TryGetValue(name, out found))
                return found;
            return Parent != null ? Parent.FindName(name) : null;
        }

        internal void RegisterName(string name, object element)
        {
            names[name] = element;
        }

        internal virtual IEnumerable<FrameworkElement> VisualChildren
        {
            get { return new FrameworkElement[0]; }
        }

        /// <summary>
        /// Takes a child element written inside this one in XAML.
        /// </summary>
        internal virtual void AddChild(object child)
        {
            throw new NotSupportedException(GetType().Name + " takes no content");
        }

        internal void Adopt(FrameworkElement child)
        {
            child.Parent = this;
            child.RefreshBindings();
        }

        internal void Release(FrameworkElement child)
        {
            if (child != null && child.Parent == this)
                child.Parent = null;
        }

        /// <summary>
        /// Re-reads every binding of this element and of the children that inherit its
        /// DataContext.
        /// </summary>
        internal void RefreshBindings()
        {
            foreach (BindingExpression binding in Bindings)
                binding.Refresh();
            foreach (FrameworkElement child in VisualChildren.ToList())
            {
                if (!child.hasDataContext)
                    child.RefreshBindings();
            }
        }

        internal void RaiseLoaded()
        {
            if (Loaded != null)
                Loaded(this, new RoutedEventArgs());
        }

        internal void RaiseTap()
        {
            if (Tap != null)
                Tap(this, new GestureEventArgs());
        }
    }

    /// <summary>
    /// A template whose content is built anew from its XAML for each item.
    /// </summary>
    public class DataTemplate
    {
        private System.Xml.Linq.XElement content;
        private object eventTarget;

        internal DataTemplate(System.Xml.Linq.XElement content, object eventTarget)
        {
            this.content = content;
            this.eventTarget = eventTarget;
        }

        internal FrameworkElement LoadContent()
        {
            return (FrameworkElement)XamlLoader.Create(content, eventTarget, null);
        }
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public Brush Background { get; set; }
    }

    public class ContentControl : Control
    {
        private object content;

        public object Content
        {
            get { return content; }
            set
            {
                Release(content as FrameworkElement);
                content = value;
                if (content is FrameworkElement)
                    Adopt((FrameworkElement)content);
            }
        }

        internal override IEnumerable<FrameworkElement> VisualChildren
        {
            get
            {
                if (content is FrameworkElement)
                    return new FrameworkElement[] { (FrameworkElement)content };
                return new FrameworkElement[0];
            }
        }

        internal override void AddChild(object child)
        {
            Content = child;
        }
    }

    public class Panel : FrameworkElement
    {
        private List<FrameworkElement> children = new List<FrameworkElement>();

        internal override IEnumerable<FrameworkElement> VisualChildren
        {
            get { return children; }
        }

        internal override void AddChild(object child)
        {
            children.Add((FrameworkElement)child);
            Adopt((FrameworkElement)child);
        }
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class ScrollViewer : ContentControl
    {
    }

    public class Image : FrameworkElement
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }

        public Brush Foreground { get; set; }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void RaiseClick()
        {
            if (Click != null)
                Click(this, new RoutedEventArgs());
        }
    }

    /// <summary>
    /// As on the phone, TextChanged is raised later, and not when the text is set to the string
    /// that it already holds.
    /// </summary>
    public class TextBox : Control
    {
        private string text = "";

        public string Text
        {
            get { return text; }
            set
            {
                if (value == text)
                    return;
                text = value;
                Host.Later(delegate
                {
                    if (TextChanged != null)
                        TextChanged(this, new TextChangedEventArgs());
                });
            }
        }

        public int SelectionStart { get; set; }

        public int SelectionLength { get; set; }

        public event RoutedEventHandler GotFocus;

        public event RoutedEventHandler LostFocus;

        public event EventHandler<TextChangedEventArgs> TextChanged;

        internal void RaiseFocus(bool got)
        {
            RoutedEventHandler handler = got ? GotFocus : LostFocus;
            if (handler != null)
                handler(this, new RoutedEventArgs());
        }
    }

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public class ListBoxItem : ContentControl
    {
        internal object Item;
    }

    /// <summary>
    /// Items from ItemsSource, following its changes, or from XAML; one ListBoxItem container each,
    /// holding the ItemTemplate's content with the item as its DataContext.
    /// </summary>
    public class ItemsControl : Control
    {
        private IEnumerable itemsSource;
        private DataTemplate itemTemplate;
        private List<object> items = new List<object>();
        private List<ListBoxItem> containers = new List<ListBoxItem>();
        private ItemContainerGenerator itemContainerGenerator;

        public ItemsControl()
        {
            itemContainerGenerator = new ItemContainerGenerator(containers);
        }

        public IList<object> Items
        {
            get { return items; }
        }

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                if (value == itemsSource)
                    return;
                if (itemsSource is INotifyCollectionChanged)
                    ((INotifyCollectionChanged)itemsSource).CollectionChanged -= ItemsSource_CollectionChanged;
                itemsSource = value;
                if (itemsSource is INotifyCollectionChanged)
                    ((INotifyCollectionChanged)itemsSource).CollectionChanged += ItemsSource_CollectionChanged;
                ReadItemsSource();
            }
        }

        public DataTemplate ItemTemplate
        {
            get { return itemTemplate; }
            set
            {
                itemTemplate = value;
                foreach (ListBoxItem container in containers)
                    Release(container);
                containers.Clear();
                SyncContainers();
            }
        }

        public ItemContainerGenerator ItemContainerGenerator
        {
            get { return itemContainerGenerator; }
        }

        internal override IEnumerable<FrameworkElement> VisualChildren
        {
            get { return containers.Cast<FrameworkElement>(); }
        }

        internal override void AddChild(object child)
        {
            items.Add(child);
            SyncContainers();
            OnItemsChanged();
        }

        internal virtual void OnItemsChanged()
        {
        }

        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ReadItemsSource();
        }

        private void ReadItemsSource()
        {
            items.Clear();
            if (itemsSource != null)
                items.AddRange(itemsSource.Cast<object>());
            SyncContainers();
            OnItemsChanged();
        }

        /// <summary>
        /// Keeps the container of each item that stays, so what was set on it stays too.
        /// </summary>
        private void SyncContainers()
        {
            List<ListBoxItem> old = new List<ListBoxItem>(containers);
            containers.Clear();
            foreach (object item in items)
            {
                ListBoxItem container = old.FirstOrDefault(c => c.Item == item);
                if (container != null)
                    old.Remove(container);
                else
                    container = CreateContainer(item);
                containers.Add(container);
            }
            foreach (ListBoxItem container in old)
                Release(container);
        }

        /// <summary>
        /// Every ItemsControl here wraps each item in a ListBoxItem, whereas in Silverlight a plain
        /// ItemsControl uses a ContentPresenter as the container and only a ListBox makes
        /// ListBoxItem containers.
        /// </summary>
        private ListBoxItem CreateContainer(object item)
        {
            ListBoxItem container = new ListBoxItem();
            container.Item = item;
            if (!(item is FrameworkElement))
                container.DataContext = item;
            if (item is FrameworkElement || itemTemplate == null)
                container.Content = item;
            else
                container.Content = itemTemplate.LoadContent();
            Adopt(container);
            return container;
        }
    }

    public class ItemContainerGenerator
    {
        private List<ListBoxItem> containers;

        internal ItemContainerGenerator(List<ListBoxItem> containers)
        {
            this.containers = containers;
        }

        public DependencyObject ContainerFromIndex(int index)
        {
            return index >= 0 && index < containers.Count ? containers[index] : null;
        }

        public DependencyObject ContainerFromItem(object item)
        {
            return containers.FirstOrDefault(c => object.Equals(c.Item, item));
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    /// <summary>
    /// SelectedIndex and SelectedItem; SelectionChanged is raised at once when either changes,
    /// also from code.
    /// </summary>
    public class Selector : ItemsControl
    {
        private int selectedIndex = -1;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value == selectedIndex)
                    return;
                selectedIndex = value;
                if (SelectionChanged != null)
                    SelectionChanged(this, new SelectionChangedEventArgs());
            }
        }

        public object SelectedItem
        {
            get { return selectedIndex >= 0 && selectedIndex < Items.Count ? Items[selectedIndex] : null; }
            set { SelectedIndex = Items.IndexOf(value); }
        }

        public event SelectionChangedEventHandler SelectionChanged;

        internal override void OnItemsChanged()
        {
            if (selectedIndex >= Items.Count)
                SelectedIndex = -1;
        }
    }
}

namespace System.Windows.Controls
{
    public class ListBox : System.Windows.Controls.Primitives.Selector
    {
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

namespace System.Windows.Media
{
    /// <summary>
    /// Here the children are only an element's content, panel children or item containers, whereas
    /// Silverlight's visual tree also holds the parts of each control's template, such as the
    /// ContentPresenter between a Button and its content. These methods also cast to
    /// FrameworkElement, so any other DependencyObject throws InvalidCastException, where
    /// Silverlight accepts any UIElement.
    /// </summary>
    public static class VisualTreeHelper
    {
        public static int GetChildrenCount(DependencyObject reference)
        {
            return ((FrameworkElement)reference).VisualChildren.Count();
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return ((FrameworkElement)reference).VisualChildren.ElementAt(childIndex);
        }
    }
}
