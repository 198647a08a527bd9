// Stand-in of the phone's Microsoft.Phone.Shell: the application service with its lifecycle
// events and state, and the application bar. Not the real runtime.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Phone.Shell
{
    /// <summary>
    /// Created by App.xaml; the host raises its events.
    /// </summary>
    public class PhoneApplicationService
    {
        private static PhoneApplicationService current;

        public PhoneApplicationService()
        {
            current = this;
            State = new Dictionary<string, object>();
        }

        public static PhoneApplicationService Current
        {
            get { return current; }
        }

        /// <summary>
        /// Kept by the phone while the app is away, also when it is tombstoned.
        /// </summary>
        public IDictionary<string, object> State { get; internal set; }

        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        public event EventHandler<ClosingEventArgs> Closing;

        internal void RaiseLaunching()
        {
            if (Launching != null)
                Launching(this, new LaunchingEventArgs());
        }

        internal void RaiseActivated(bool isApplicationInstancePreserved)
        {
            if (Activated != null)
                Activated(this, new ActivatedEventArgs(isApplicationInstancePreserved));
        }

        internal void RaiseDeactivated()
        {
            if (Deactivated != null)
                Deactivated(this, new DeactivatedEventArgs());
        }

        internal void RaiseClosing()
        {
            if (Closing != null)
                Closing(this, new ClosingEventArgs());
        }
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
        private bool isApplicationInstancePreserved;

        internal ActivatedEventArgs(bool isApplicationInstancePreserved)
        {
            this.isApplicationInstancePreserved = isApplicationInstancePreserved;
        }

        public bool IsApplicationInstancePreserved
        {
            get { return isApplicationInstancePreserved; }
        }
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Only Buttons and MenuItems are kept; the phone's ApplicationBar also has properties such as
    /// IsVisible, IsMenuEnabled and Opacity.
    /// </summary>
    public class ApplicationBar
    {
        private List<object> buttons = new List<object>();
        private List<object> menuItems = new List<object>();

        public IList Buttons
        {
            get { return buttons; }
        }

        public IList MenuItems
        {
            get { return menuItems; }
        }
    }

    public class ApplicationBarMenuItem
    {
        public ApplicationBarMenuItem(string text)
        {
            Text = text;
        }

        public string Text { get; set; }

        public event EventHandler Click;

        internal void RaiseClick()
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The icon is art that the stand-in does not show.
    /// </summary>
    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        /// <summary>
        /// The icon URI is dropped and Text starts as null; the phone's button keeps the URI in an
        /// IconUri property.
        /// </summary>
        public ApplicationBarIconButton(Uri iconUri)
            : base(null)
        {
        }
    }
}
