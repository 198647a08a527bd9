using System;
using System.Diagnostics;
using System.Resources;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using FlurryWP7SDK.Models;

namespace groupSMS
{
    public partial class App : Application
    {
        /// <summary>
        /// Flurry key passed to every StartSession call; logging only runs while flurryLogging is
        /// true.
        /// </summary>
        public const string ApiKeyValue = @"YOUR_FLURRY_API_KEY";

        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }
        /// <summary>
        /// Element of class GroupViewModel that handles data of new groups.
        /// (that means that a group is currently created)
        /// </summary>
        /// <returns>An element of class GroupViewModel.</returns>
        public static GroupViewModel GroupViewModel
        {
            get
            {
                // Lazily created so a group being built always has a holder; Con_SearchCompleted
                // sets it back to null after use, and the next read makes a fresh one.
                if (groupViewModel == null)
                    groupViewModel = new GroupViewModel();
                return groupViewModel;
            }
            set { groupViewModel = value; }
        }
        /// <summary>
        /// Element of class MainViewModel that handles all data available in the app (all groups, all messages, all settings).
        /// </summary>
        /// <returns>An instance of class MainViewModel.</returns>
        public static MainViewModel ViewModel
        {
            get
            {
                // Delay creation of the view model until necessary
                if (viewModel == null)
                    viewModel = new MainViewModel();

                // Return the view model
                return viewModel;
            }
            // Only LoadSettings replaces the whole model, with the one restored from storage.
            private set
            {
                viewModel = value;
            }
        }

        private static GroupViewModel groupViewModel = null;
        private static MainViewModel viewModel = null;
        /// <summary>
        /// Checked before every analytics call in the app; turning it off skips all event logging.
        /// </summary>
        public static bool flurryLogging = true;
        public static string id = Guid.NewGuid().ToString();

        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions. 
            UnhandledException += Application_UnhandledException;

            if (Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
            }

            // Standard Silverlight initialization
            InitializeComponent();

            // Phone-specific initialization
            InitializePhoneApplication();
        }

        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            // A session must be started before any event is logged.
            if (flurryLogging)
            {
                FlurryWP7SDK.Api.StartSession(App.ApiKeyValue);
                FlurryWP7SDK.Api.LogEvent("Session started");
            }
            // Settings are restored before the counters below are touched, so the reset and
            // increment apply to the saved model rather than a fresh one.
            LoadSettings();
            // A split send never carries over into a new launch.
            ViewModel.SplittedMessage = false;
            // Wraps back to 0 at 750, see MainViewModel.Sessions.
            ViewModel.Sessions++;
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // Activation opens a new analytics session but logs no start event.
            if (flurryLogging)
            {
                FlurryWP7SDK.Api.StartSession(App.ApiKeyValue);
            }
            // When the instance was kept in memory the static view models are still alive; only
            // after tombstoning must they be read back from storage.
            if (!e.IsApplicationInstancePreserved)
            {
                PersistentDataStorage backups = new PersistentDataStorage();
                GroupViewModel = backups.Restore<GroupViewModel>("groupViewModel");
                LoadSettings();
            }
        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            // The group being built is stored under its own key so a half-created group survives
            // tombstoning; Closing does not save it.
            PersistentDataStorage backups = new PersistentDataStorage();
            backups.Backup("groupViewModel", GroupViewModel);
            SaveSettings();
        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            SaveSettings();
        }

        // loads the data if its there, otherwise creates a new instance
        private void LoadSettings()
        {
            PersistentDataStorage backups = new PersistentDataStorage();
            MainViewModel tempVM = backups.Restore<MainViewModel>("mainViewModel");
            if (tempVM != null)
            {
                ViewModel = tempVM;
            }
        }
        // saves the app data
        private void SaveSettings()
        {
            PersistentDataStorage backups = new PersistentDataStorage();
            backups.Backup("mainViewModel", ViewModel);
        }

        // Code to execute if a navigation fails
        void RootFrame_NavigationFailed(object sender, System.Windows.Navigation.NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }

        // do not change anything below this line

        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            // Guards against a second frame being created and handlers attached twice.
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            // RootVisual is set only after the first navigation, keeping the splash screen up
            // until then.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Ensure we don't initialize again
            phoneApplicationInitialized = true;
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }
        #endregion
    }
}
