// The stand-in phone's host side: what the phone does around the app (launch, navigation to the
// manifest's first page, leaving for a task and returning, tombstoning, the queue of what it
// raises later, the address book's contents, the screen) and the user's hand (tap, type, pick,
// application bar, context menu, message box answers, number chooser). Nothing in the app calls
// it: the example and the tests do.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.UserData;

namespace PhoneStandIn
{
    public static class Host
    {
        private static Queue<Action> later = new Queue<Action>();
        private static bool away;
        private static IDictionary<string, object> tombstonedState;
        private static List<Uri> tombstonedPages;
        internal static PhoneApplicationFrame Frame;
        internal static TextBox Focused;
        internal static PhoneNumberChooserTask Chooser;

        /// <summary>
        /// What the phone showed outside the app's pages, in order: each launcher or chooser, and
        /// each message box as "caption: text".
        /// </summary>
        public static readonly List<object> Shown = new List<object>();

        /// <summary>
        /// The user's answers to the next message boxes.
        /// </summary>
        public static readonly Queue<MessageBoxResult> Answers = new Queue<MessageBoxResult>();

        /// <summary>
        /// The licence: a trial. Only a test sets it to paid.
        /// </summary>
        public static bool Trial = true;

        public static PhoneApplicationPage Page
        {
            get { return (PhoneApplicationPage)Frame.Content; }
        }

        /// <summary>
        /// A new phone: nothing queued or shown, an empty address book, a trial licence, and the
        /// settings read again from storage.
        /// </summary>
        public static void Reset()
        {
            later.Clear();
            Shown.Clear();
            Answers.Clear();
            Trial = true;
            Contacts.AddressBook.Clear();
            away = false;
            Frame = null;
            Focused = null;
            Chooser = null;
            tombstonedState = null;
            tombstonedPages = null;
            IsolatedStorageSettings.Unload();
        }

        public static void AddContact(string name, IEnumerable<string> numbers, IEnumerable<string> emails)
        {
            Contacts.AddressBook.Add(new Microsoft.Phone.UserData.Contact(name, numbers, emails));
        }

        /// <summary>
        /// One contact a line: name;numbers;e-mails, several numbers or e-mails split by commas.
        /// </summary>
        public static void LoadAddressBook(string path)
        {
            foreach (string line in File.ReadAllLines(path).Where(l => l.Trim() != ""))
            {
                string[] fields = line.Split(';');
                AddContact(fields[0].Trim(), List(fields, 1), List(fields, 2));
            }
        }

        private static IEnumerable<string> List(string[] fields, int index)
        {
            if (index >= fields.Length)
                return new string[0];
            return fields[index].Split(',').Select(s => s.Trim()).Where(s => s != "").ToList();
        }

        /// <summary>
        /// Raises Launching and shows the page that the manifest's DefaultTask names.
        /// </summary>
        public static void Launch()
        {
            PhoneApplicationService.Current.RaiseLaunching();
            using (Stream manifest = Application.Current.GetType().Assembly.GetManifestResourceStream("WMAppManifest.xml"))
            {
                XElement task = XDocument.Load(manifest).Descendants().First(e => e.Name.LocalName == "DefaultTask");
                Frame.Navigate(new Uri("/" + (string)task.Attribute("NavigationPage"), UriKind.Relative));
            }
            Drain();
        }

        public static void Close()
        {
            PhoneApplicationService.Current.RaiseClosing();
            Drain();
        }

        /// <summary>
        /// The user leaves the app (Start key): as a launcher's Show() does.
        /// </summary>
        public static void Deactivate()
        {
            Leave();
            Drain();
        }

        /// <summary>
        /// The user comes back to the app, which was kept in memory; a chooser completes with a
        /// cancel.
        /// </summary>
        public static void ReturnToApp()
        {
            Return(null);
        }

        /// <summary>
        /// The user picks a number in the number chooser and comes back to the app.
        /// </summary>
        public static void PickPhoneNumber(string number)
        {
            Return(number);
        }

        private static void Return(string number)
        {
            away = false;
            PhoneApplicationService.Current.RaiseActivated(true);
            if (Chooser != null)
            {
                PhoneNumberChooserTask chooser = Chooser;
                Chooser = null;
                chooser.Complete(number);
            }
            Frame.Show(Page, Frame.Source);
            Drain();
        }

        /// <summary>
        /// The phone ends the process of the app that is away; it keeps the service's State and
        /// the URIs of its pages. Settings are read from storage again, as by a new process.
        /// </summary>
        public static void Tombstone()
        {
            tombstonedState = PhoneApplicationService.Current.State;
            tombstonedPages = Frame.BackStack.Select(entry => entry.Key).ToList();
            tombstonedPages.Add(Frame.Source);
            Frame = null;
            later.Clear();
            IsolatedStorageSettings.Unload();
        }

        /// <summary>
        /// The user comes back to a tombstoned app, whose new instance the host has just created:
        /// Activated, then a new page for the one that was shown; GoBack makes the others anew.
        /// </summary>
        public static void Reactivate()
        {
            away = false;
            PhoneApplicationService.Current.State = tombstonedState;
            PhoneApplicationService.Current.RaiseActivated(false);
            Uri shown = tombstonedPages.Last();
            foreach (Uri uri in tombstonedPages.Take(tombstonedPages.Count - 1))
                Frame.BackStack.Add(new KeyValuePair<Uri, PhoneApplicationPage>(uri, null));
            Frame.Show(PhoneApplicationFrame.CreatePage(shown), shown);
            Drain();
        }

        /// <summary>
        /// Taps an element: the focus leaves a text box, Tap is raised and a button is clicked.
        /// </summary>
        public static void Tap(FrameworkElement element)
        {
            MoveFocus(element as TextBox);
            if (element.IsHitTestVisible)
            {
                element.RaiseTap();
                if (element is Button)
                    ((Button)element).RaiseClick();
            }
            Drain();
        }

        /// <summary>
        /// Focuses the box and types its new text.
        /// </summary>
        public static void Type(TextBox box, string text)
        {
            MoveFocus(box);
            box.Text = text;
            Drain();
        }

        /// <summary>
        /// The focus leaves the text box that has it.
        /// </summary>
        public static void LeaveTextBox()
        {
            MoveFocus(null);
            Drain();
        }

        public static void Pick(Selector list, int index)
        {
            list.SelectedIndex = index;
            Drain();
        }

        /// <summary>
        /// Clicks the application bar's button or menu item of that text; the focus stays where it
        /// is.
        /// </summary>
        public static void ClickAppBar(string text)
        {
            Page.ApplicationBar.Buttons.Cast<ApplicationBarMenuItem>()
                .Concat(Page.ApplicationBar.MenuItems.Cast<ApplicationBarMenuItem>())
                .First(item => item.Text == text).RaiseClick();
            Drain();
        }

        /// <summary>
        /// Holds the list's item at that index and clicks the item of its context menu with that
        /// header.
        /// </summary>
        public static void ClickContextMenu(ItemsControl list, int index, string header)
        {
            ContextMenu menu = Descendants((FrameworkElement)list.ItemContainerGenerator.ContainerFromIndex(index))
                .Select(element => ContextMenuService.GetContextMenu(element)).First(found => found != null);
            menu.Items.First(item => item.Header.ToString() == header).RaiseClick();
            Drain();
        }

        public static T Find<T>(string name) where T : FrameworkElement
        {
            return (T)Page.FindName(name);
        }

        /// <summary>
        /// A plain text render of the page shown: texts, [text boxes], (buttons), list items through
        /// their templates, &lt;list pickers&gt; and the application bar.
        /// </summary>
        public static string Screen()
        {
            StringBuilder screen = new StringBuilder();
            Render(Page, screen, "");
            if (Page.ApplicationBar != null)
            {
                foreach (ApplicationBarMenuItem button in Page.ApplicationBar.Buttons)
                    screen.Append("[" + button.Text + "] ");
                foreach (ApplicationBarMenuItem item in Page.ApplicationBar.MenuItems)
                    screen.Append("... " + item.Text + " ");
                screen.AppendLine();
            }
            return screen.ToString();
        }

        private static void Render(FrameworkElement element, StringBuilder screen, string indent)
        {
            if (element.Visibility == Visibility.Collapsed)
                return;
            ContentControl control = element as ContentControl;
            if (element is TextBlock)
            {
                if (!string.IsNullOrEmpty(((TextBlock)element).Text))
                    screen.AppendLine(indent + ((TextBlock)element).Text);
            }
            else if (element is TextBox)
                screen.AppendLine(indent + "[" + ((TextBox)element).Text + "]");
            else if (element is ListPicker)
                screen.AppendLine(indent + "<" + ((ListPicker)element).SelectedItem + ">");
            else if (element is Image)
                screen.AppendLine(indent + "[image]");
            else if (control != null && control.Content is string)
                screen.AppendLine(indent + (element is Button ? "(" + control.Content + ")" : control.Content));
            else
            {
                foreach (FrameworkElement child in element.VisualChildren)
                    Render(child, screen, element is ItemsControl ? indent + "  " : indent);
            }
        }

        private static IEnumerable<FrameworkElement> Descendants(FrameworkElement element)
        {
            yield return element;
            foreach (FrameworkElement child in element.VisualChildren)
                foreach (FrameworkElement descendant in Descendants(child))
                    yield return descendant;
        }

        private static void MoveFocus(TextBox box)
        {
            if (Focused == box)
                return;
            if (Focused != null)
                Focused.RaiseFocus(false);
            Focused = box;
            if (box != null)
                box.RaiseFocus(true);
        }

        /// <summary>
        /// Runs what the phone raised later; the host calls it after each user action and each
        /// navigation.
        /// </summary>
        public static void Drain()
        {
            while (later.Count > 0)
                later.Dequeue()();
        }

        internal static void Later(Action action)
        {
            later.Enqueue(action);
        }

        /// <summary>
        /// A phone screen outside the app: written to the console and kept in Shown.
        /// </summary>
        internal static void Show(object shown, string title, params string[] lines)
        {
            Shown.Add(shown);
            Console.WriteLine("== " + title + " ==");
            foreach (string line in lines)
                Console.WriteLine("   " + line);
        }

        /// <summary>
        /// A launcher or chooser leaves the app once the handler that showed it is done.
        /// </summary>
        internal static void LeaveLater()
        {
            Later(Leave);
        }

        private static void Leave()
        {
            if (away)
                return;
            away = true;
            Page.NavigatedFrom(new System.Windows.Navigation.NavigationEventArgs());
            PhoneApplicationService.Current.RaiseDeactivated();
        }
    }
}
