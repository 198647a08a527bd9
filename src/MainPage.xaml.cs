/*
 * Main page, where tapping a group sends the picked message template to its contacts by SMS or
 * email through App.ViewModel. The page keeps its own pick state: the send type, toggled by two
 * buttons, and the picked template's index, subject and text, which a tap on a message row sets or
 * clears with a manual highlight. Context menus hand a group or message to Group.xaml or
 * MessagePage.xaml through PhoneApplicationService state, or delete it. Trial copies offer a
 * purchase instead of sending. Other buttons open review, feedback, recommendation and settings,
 * logging the click when App.flurryLogging is on.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

using System.Windows.Navigation;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Marketplace;


namespace groupSMS
{
    public partial class MainPage : PhoneApplicationPage
    {

        PhoneApplicationService currentAppService = PhoneApplicationService.Current;

        /// <summary>
        /// Holds either "SMS" or "EMAIL"; GroupListBox_SelectionChanged sends nothing for any other
        /// value.
        /// </summary>
        string messageType = "SMS";
        /// <summary>
        /// Text and subject of the picked template; both are "" when none is picked and are then
        /// passed to SendSMS or SendEmail as they are.
        /// </summary>
        string messageTemplate = "";
        string messageSubject = "";

        /// <summary>
        /// Index of the highlighted row in MessageListBox, or -1. The ListBox's own selection is
        /// cleared after a tap, so this field is what records the pick.
        /// </summary>
        int currentlySelectedMessage = -1;

        HelperClass helperClass;

        public MainPage()
        {
            InitializeComponent();

            DataContext = App.ViewModel;
            helperClass = new HelperClass();
            this.Loaded += new RoutedEventHandler(MainPage_Loaded);

        }

        /// <summary>
        /// LoadData runs only while IsDataLoaded is false, so later loads reuse the data. The
        /// review prompt fires only when Sessions is exactly 5; raising it to 6 right after keeps a
        /// later load from prompting again unless Sessions returns to 5.
        /// </summary>
        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (!App.ViewModel.IsDataLoaded)
            {
                App.ViewModel.LoadData();
             }


            if (App.ViewModel.Sessions == 5)
            {
                App.ViewModel.ReviewApplication();
                App.ViewModel.Sessions = App.ViewModel.Sessions + 1;
             }
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
           base.OnNavigatedFrom(e);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            if (App.ViewModel.SplittedMessage)
            {
                App.ViewModel.SendingSplittedMessage();
            }
            // A picked template that was edited meanwhile is sent with its new text.
            if (currentlySelectedMessage != -1)
            {
                // Reading by index relies on MessagesMenuItem_Click shifting
                // currentlySelectedMessage when a row above it is deleted.
                Message message = MessageListBox.Items[currentlySelectedMessage] as Message;
                messageTemplate = message.Content;
                messageSubject = message.Title;
            }
        }

        /// <summary>
        /// Tapping a group sends to it at once. The -1 guard ignores the extra event raised when
        /// the selection is cleared at the end, and that clearing lets the same group be tapped
        /// again to send again.
        /// </summary>
        private void GroupListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (GroupListBox.SelectedIndex == -1)
            {
                return;
            }
            GroupViewModel group = GroupListBox.SelectedItem as GroupViewModel;
            if (group != null)
            {
                ObservableCollection<Contact> contacts = group.Contacts;

                // A trial copy sends nothing: the user may open the app's store page, and either
                // answer is logged only when App.flurryLogging is set.
                if (IsTrial())
                {
                    MessageBoxResult result = MessageBox.Show(AppResources.TrialModelMessage_Content, AppResources.TrialModelMessage_Topic, MessageBoxButton.OKCancel);
                    if (result == MessageBoxResult.OK)
                    {
                        if (App.flurryLogging)
                            FlurryWP7SDK.Api.LogEvent("Accepted BuyFromTrial");
                        MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();

                        marketplaceDetailTask.ContentType = MarketplaceContentType.Applications;
                        marketplaceDetailTask.ContentIdentifier = "00000000-0000-0000-0000-000000000000";
                        marketplaceDetailTask.Show();
                    }
                    else
                    {
                        if (App.flurryLogging)
                            FlurryWP7SDK.Api.LogEvent("Canceled BuyFromTrial");
                    }
                }

                else if (messageType == "SMS")
                {
                    // Gets the picked subject and text, which are both empty when no template is
                    // picked.
                    App.ViewModel.SendSMS(group, messageSubject, messageTemplate);
                }

                else if (messageType == "EMAIL")
                {
                    App.ViewModel.SendEmail(group, messageSubject, messageTemplate);
                }

            }
            GroupListBox.SelectedIndex = -1;
        }

        /// <summary>
        /// A tap toggles the pick. For example, with row 2 picked, tapping row 4 resets row 2's
        /// colors, highlights row 4 and sets the index to 4; tapping row 4 again sets it to -1 and
        /// empties template and subject.
        /// </summary>
        private void MessageListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (MessageListBox.SelectedIndex == -1)
            {
                return;
            }

            ListBoxItem item = MessageListBox.ItemContainerGenerator.ContainerFromIndex(MessageListBox.SelectedIndex) as ListBoxItem;
            var transparentBrush = Application.Current.Resources["TransparentBrush"] as Brush;
            var foregroundBrush = Application.Current.Resources["PhoneForegroundBrush"] as Brush;
            var backgroundBrush = Application.Current.Resources["PhoneBackgroundBrush"] as Brush;

            var messageTextBlock = helperClass.FindDescendant<TextBlock>(item);
            // With no TextBlock found for the row, the handler returns before any colors, pick or
            // selection change.
            if (messageTextBlock == null) return;

            if (MessageListBox.SelectedIndex == currentlySelectedMessage)
            {
                item.Background = transparentBrush;
                messageTextBlock.Foreground = foregroundBrush;
                currentlySelectedMessage = -1;

                messageTemplate = "";
                messageSubject = "";

            }
            else
            {
                // The old highlight is reset by index; a row at that index without a container has
                // no highlight to reset.
                if (currentlySelectedMessage != -1)
                {
                    ListBoxItem lastItem = MessageListBox.ItemContainerGenerator.ContainerFromIndex(currentlySelectedMessage) as ListBoxItem;
                    var lastMessageTextBlock = helperClass.FindDescendant<TextBlock>(lastItem);

                    if (lastMessageTextBlock != null)
                    {
                        lastItem.Background = transparentBrush;
                        lastMessageTextBlock.Foreground = foregroundBrush;
                    }

                }

                // The highlight inverts the theme colors: the foreground brush goes behind the row
                // and the background brush onto its text.
                item.Background = foregroundBrush;
                messageTextBlock.Foreground = backgroundBrush;
                currentlySelectedMessage = MessageListBox.SelectedIndex;

                Message message = MessageListBox.SelectedItem as Message;
                if (message != null)
                {
                    messageTemplate = message.Content;
                    messageSubject = message.Title;
                }
            }
            MessageListBox.SelectedIndex = -1;
        }

        private void newGroupButton_Click(object sender, RoutedEventArgs e)
        {
            // The "newGroup" flag tells Group.xaml's OnNavigatedTo to start a new group; that page
            // removes the key on arrival.
            currentAppService.State["newGroup"] = true;
            NavigationService.Navigate(new Uri("/groupSMS;component/Group.xaml", UriKind.Relative));
        }

        private void newMessageButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/MessagePage.xaml", UriKind.Relative));
        }

        /// <summary>
        /// The action is chosen by comparing the menu item's header with localized strings, so
        /// headers must equal the AppResources values. Edit hands the group to Group.xaml under
        /// "group", which opens it in edit mode.
        /// </summary>
        private void GroupMenuItem_Click(object sender, RoutedEventArgs e)
        {
            string header = (sender as MenuItem).Header.ToString();
            GroupViewModel group = (sender as MenuItem).DataContext as GroupViewModel;
            if (header == AppResources.ContextMenu_Group_Edit)
            {
                PhoneApplicationService.Current.State["group"] = group;
                NavigationService.Navigate(new Uri("/Group.xaml", UriKind.Relative));
            }
            if (header == AppResources.ContextMenu_Group_Delete)
            {
                MessageBoxResult result = MessageBox.Show(AppResources.DeleteGroupMessage_Content, AppResources.DeleteGroupMessage_Topic, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    App.ViewModel.RemoveGroup(group);
                }
            }
        }

        private void MessagesMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The row's text is recolored with PhoneChromeBrush before the header or message is
            // checked, so this happens for either action.
            ListBoxItem item = MessageListBox.ItemContainerGenerator.ContainerFromItem((sender as MenuItem).DataContext) as ListBoxItem;
            var messageTextBlock = helperClass.FindDescendant<TextBlock>(item);
            messageTextBlock.Foreground = Application.Current.Resources["PhoneChromeBrush"] as Brush;

            string header = (sender as MenuItem).Header.ToString();
            Message message = (sender as MenuItem).DataContext as Message;
            if (message == null)
                return;
            if (header == AppResources.ContextMenu_Messages_Edit)
            {
                // MessagePage.xaml receives the message to edit through state under "message".
                PhoneApplicationService.Current.State["message"] = message;
                NavigationService.Navigate(new Uri("/MessagePage.xaml", UriKind.Relative));
            }
            if (header == AppResources.ContextMenu_Messages_Delete)
            {
                MessageBoxResult result = MessageBox.Show(AppResources.DeleteMessageMessage_Content, AppResources.DeleteMessageMessage_Topic, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    // Deleting the picked template drops the pick, so its text is not sent;
                    // deleting a row above it moves the pick's index along with its row.
                    int index = MessageListBox.Items.IndexOf(message);
                    // The index is read before RemoveMessage, so it still gives the row's
                    // position; with the pick at 3, deleting row 1 makes it 2.
                    if (index == currentlySelectedMessage)
                    {
                        currentlySelectedMessage = -1;
                        messageTemplate = "";
                        messageSubject = "";
                    }
                    else if (index < currentlySelectedMessage)
                    {
                        currentlySelectedMessage--;
                    }
                    App.ViewModel.RemoveMessage(message);
                }
            }
        }

        /// <summary>
        /// The two buttons alternate: clicking the visible SMS button hides it, shows the email
        /// button and switches to "EMAIL", and the email button does the reverse. A click while the
        /// button is hidden changes nothing.
        /// </summary>
        private void messageTypeSMSButton_Click(object sender, RoutedEventArgs e)
        {
            if (messageTypeSMSButton.Visibility == Visibility.Visible)
            {
                messageTypeSMSButton.Visibility = Visibility.Collapsed;
                messageTypeEmailButton.Visibility = Visibility.Visible;
                messageType = "EMAIL";
            }
        }

        private void messageTypeEmailButton_Click(object sender, RoutedEventArgs e)
        {

            if (messageTypeEmailButton.Visibility == Visibility.Visible)
            {
                messageTypeEmailButton.Visibility = Visibility.Collapsed;
                messageTypeSMSButton.Visibility = Visibility.Visible;
                messageType = "SMS";
            }
        }

        //Recommend to a friend - strategy
        private void recommendButton_Click(object sender, RoutedEventArgs e)
        {
            if (App.flurryLogging)
                FlurryWP7SDK.Api.LogEvent("recommendButtonClick");
            // Opens an email draft with a localized subject and body and no recipient.
            EmailComposeTask emailComposeTask = new EmailComposeTask();
            emailComposeTask.Subject = AppResources.Recommend_Subject;
            emailComposeTask.Body = AppResources.Recommend_Text;
            emailComposeTask.Show();
        }

        //Review this app
        private void reviewButton_Click(object sender, RoutedEventArgs e)
        {
            if (App.flurryLogging)
                FlurryWP7SDK.Api.LogEvent("reviewButtonClick");
            MarketplaceReviewTask marketplaceReviewTask = new MarketplaceReviewTask();
            marketplaceReviewTask.Show();
        }

        //Email for customer feedback
        private void feedbackButton_Click(object sender, RoutedEventArgs e)
        {
            if (App.flurryLogging)
                FlurryWP7SDK.Api.LogEvent("contactButtonClick");

            // Opens an email draft to the feedback address with the app name as subject.
            EmailComposeTask emailComposeTask = new EmailComposeTask();
            emailComposeTask.To = "feedback@mail.example";
            emailComposeTask.Subject = "groupSMS";
            emailComposeTask.Show();
        }

        //Tests if the app is trial or not
        private static bool IsTrial()
        {
            // A new LicenseInformation is queried on every group tap.
            LicenseInformation licenseInformation = new LicenseInformation();

            return licenseInformation.IsTrial();
        }

        private void settingsButton_Click(object sender, RoutedEventArgs e)
        {
            if (App.flurryLogging)
                FlurryWP7SDK.Api.LogEvent("settingsButtonClicked");
            // Logs the click only when App.flurryLogging is set, then opens the settings page.
            NavigationService.Navigate(new Uri("/groupSMS;component/Settings.xaml", UriKind.Relative));
        }

        // MARKETPLACE
        private void logoButton_Click(object sender, RoutedEventArgs e)
        {
            // The logo acts like the review button but logs a different event name.
            if (App.flurryLogging)
                FlurryWP7SDK.Api.LogEvent("reviewImageClicked");
            MarketplaceReviewTask marketplaceReviewTask = new MarketplaceReviewTask();
            marketplaceReviewTask.Show();
        }
    }
}
