// Stand-in of the phone toolkit's ListPicker, ContextMenu, MenuItem and ContextMenuService, and of
// Coding4Fun's RoundButton. Not the real libraries.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Microsoft.Phone.Controls
{
    /// <summary>
    /// Selects its first item when its items are set.
    /// </summary>
    public class ListPicker : Selector
    {
        internal override void OnItemsChanged()
        {
            SelectedIndex = Items.Count > 0 ? 0 : -1;
        }
    }

    public class ContextMenu : FrameworkElement
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        internal override void AddChild(object child)
        {
            Items.Add((MenuItem)child);
            Adopt((MenuItem)child);
        }
    }

    /// <summary>
    /// Inherits its DataContext from the element that its menu is attached to.
    /// </summary>
    public class MenuItem : FrameworkElement
    {
        public object Header { get; set; }

        public event RoutedEventHandler Click;

        internal void RaiseClick()
        {
            if (Click != null)
                Click(this, new RoutedEventArgs());
        }
    }

    public static class ContextMenuService
    {
        private static ConditionalWeakTable<DependencyObject, ContextMenu> menus = new ConditionalWeakTable<DependencyObject, ContextMenu>();

        public static void SetContextMenu(DependencyObject element, ContextMenu value)
        {
            menus.AddOrUpdate(element, value);
            ((FrameworkElement)element).Adopt(value);
        }

        internal static ContextMenu GetContextMenu(DependencyObject element)
        {
            ContextMenu menu;
            return menus.TryGetValue(element, out menu) ? menu : null;
        }
    }
}

namespace Coding4Fun.Phone.Controls
{
    public class RoundButton : Button
    {
    }
}
