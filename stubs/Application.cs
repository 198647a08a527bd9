// Stand-in of the phone's Silverlight runtime: the application object, its resources and theme,
// the message box and the event arguments that the app's handlers take. Not the real runtime.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;
using PhoneStandIn;

namespace System.Windows
{
    /// <summary>
    /// The application object that the phone creates; App.xaml fills its resources and lifetime
    /// objects through LoadComponent.
    /// </summary>
    public class Application
    {
        private static Application current;
        private ResourceDictionary resources = new ResourceDictionary();
        private List<object> applicationLifetimeObjects = new List<object>();
        private SilverlightHost host = new SilverlightHost();

        public Application()
        {
            current = this;
            // The phone merges its theme into the application's resources: distinct solid
            // colours, TransparentBrush fully transparent.
            resources.Add("TransparentBrush", new SolidColorBrush(0x00FFFFFF));
            resources.Add("PhoneForegroundBrush", new SolidColorBrush(0xFFFFFFFF));
            resources.Add("PhoneBackgroundBrush", new SolidColorBrush(0xFF000000));
            resources.Add("PhoneChromeBrush", new SolidColorBrush(0xFF1F1F1F));
        }

        public static Application Current
        {
            get { return current; }
        }

        public ResourceDictionary Resources
        {
            get { return resources; }
        }

        public IList ApplicationLifetimeObjects
        {
            get { return applicationLifetimeObjects; }
        }

        public SilverlightHost Host
        {
            get { return host; }
        }

        public FrameworkElement RootVisual { get; set; }

        /// <summary>
        /// The stand-in never raises it: an exception reaches the host (the example or the test).
        /// </summary>
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Builds the tree of the .xaml that the URI names, embedded in the component's assembly,
        /// onto the component.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public class SilverlightHost
    {
        private Settings settings = new Settings();

        public Settings Settings
        {
            get { return settings; }
        }
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public enum MessageBoxButton
    {
        OK,
        OKCancel
    }

    public enum MessageBoxResult
    {
        OK,
        Cancel
    }

    /// <summary>
    /// Writes caption and text and returns the user's answer: the next one the host has queued,
    /// else OK for a plain message and Cancel (the back key) for a question.
    /// </summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Host.Show(caption + ": " + messageBoxText, "MessageBox " + caption, messageBoxText);
            if (Host.Answers.Count > 0)
                return Host.Answers.Dequeue();
            return button == MessageBoxButton.OK ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }
}

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs
    {
    }
}

namespace System.Windows.Ink
{
    /// <summary>
    /// Three pages import this namespace and use nothing of it.
    /// </summary>
    internal sealed class StrokeCollection
    {
    }
}

namespace System.Windows.Media.Animation
{
    /// <summary>
    /// Three pages import this namespace and use nothing of it.
    /// </summary>
    internal sealed class Storyboard
    {
    }
}
