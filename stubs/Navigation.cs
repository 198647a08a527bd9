// Stand-in of the phone's navigation: PhoneApplicationFrame, PhoneApplicationPage and
// NavigationService. Not the real runtime.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using PhoneStandIn;

namespace System.Windows.Navigation
{
    /// <summary>
    /// The stub's navigation event arguments carry nothing; the phone's NavigationEventArgs also
    /// give the Uri and Content of the navigation.
    /// </summary>
    public class NavigationEventArgs : EventArgs
    {
    }

    public class NavigationFailedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Only Navigate and GoBack are offered; the phone's NavigationService also has members such as
    /// CanGoBack and BackStack.
    /// </summary>
    public sealed class NavigationService
    {
        private PhoneApplicationFrame frame;

        internal NavigationService(PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }

        public void GoBack()
        {
            frame.GoBack();
        }
    }
}

namespace Microsoft.Phone.Controls
{
    /// <summary>
    /// Shows one page at a time and keeps the pages left behind; GoBack shows the same page
    /// instance again (after tombstoning, a new one made from its URI).
    /// </summary>
    public class PhoneApplicationFrame : ContentControl
    {
        internal readonly List<KeyValuePair<Uri, PhoneApplicationPage>> BackStack = new List<KeyValuePair<Uri, PhoneApplicationPage>>();
        internal Uri Source;

        public PhoneApplicationFrame()
        {
            Host.Frame = this;
        }

        public event EventHandler<NavigationEventArgs> Navigated;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        /// <summary>
        /// Takes "/X.xaml" and "/groupSMS;component/X.xaml" and creates the page whose .xaml that
        /// is.
        /// </summary>
        public bool Navigate(Uri source)
        {
            // Navigation runs synchronously here: OnNavigatedTo and Navigated fire before Navigate
            // returns, whereas the phone navigates asynchronously and raises them later.
            PhoneApplicationPage page = CreatePage(source);
            if (page == null)
            {
                if (NavigationFailed != null)
                    NavigationFailed(this, new NavigationFailedEventArgs());
                return false;
            }
            PhoneApplicationPage left = Content as PhoneApplicationPage;
            if (left != null)
            {
                BackStack.Add(new KeyValuePair<Uri, PhoneApplicationPage>(Source, left));
                left.NavigatedFrom(new NavigationEventArgs());
            }
            Show(page, source);
            return true;
        }

        public void GoBack()
        {
            if (BackStack.Count == 0)
                throw new InvalidOperationException("Cannot go back: the back stack is empty");
            KeyValuePair<Uri, PhoneApplicationPage> entry = BackStack.Last();
            BackStack.RemoveAt(BackStack.Count - 1);
            PhoneApplicationPage page = entry.Value ?? CreatePage(entry.Key);
            ((PhoneApplicationPage)Content).NavigatedFrom(new NavigationEventArgs());
            Show(page, entry.Key);
        }

        internal void Show(PhoneApplicationPage page, Uri source)
        {
            Source = source;
            Content = page;
            page.NavigationService = new NavigationService(this);
            Host.Focused = null;
            page.NavigatedTo(new NavigationEventArgs());
            if (Navigated != null)
                Navigated(this, new NavigationEventArgs());
            Host.Later(page.RaiseLoaded);
        }

        internal static PhoneApplicationPage CreatePage(Uri source)
        {
            XElement xaml = XamlLoader.Read(Application.Current.GetType().Assembly, source);
            if (xaml == null)
                return null;
            string className = (string)xaml.Attribute(XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml"));
            return (PhoneApplicationPage)Activator.CreateInstance(Application.Current.GetType().Assembly.GetType(className));
        }
    }

    public class PhoneApplicationPage : ContentControl
    {
        public ApplicationBar ApplicationBar { get; set; }

        public NavigationService NavigationService { get; internal set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        internal void NavigatedTo(NavigationEventArgs e)
        {
            OnNavigatedTo(e);
        }

        internal void NavigatedFrom(NavigationEventArgs e)
        {
            OnNavigatedFrom(e);
        }
    }
}
