using System;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace groupSMS
{
    public partial class MessagePage : PhoneApplicationPage
    {
        /// <summary>
        /// "NEW" writes edits directly to message; "EDIT" writes to tempMessage so the stored
        /// template only changes on save.
        /// </summary>
        private string state;
        private Message message { get; set; }
        private Message tempMessage { get; set; }

        public MessagePage()
        {
            InitializeComponent();
            BuildApplicationBar();
            message = new Message();
        }

        // builds the application bar, colors and button symbols are default windows phone
        private void BuildApplicationBar()
        {
            ApplicationBar = new ApplicationBar();

            ApplicationBarIconButton AppBarSaveButton = new ApplicationBarIconButton(new Uri("/Images/appbar.save.rest.png", UriKind.Relative));
            AppBarSaveButton.Text = AppResources.AppBar_Save;
            ApplicationBar.Buttons.Add(AppBarSaveButton);
            AppBarSaveButton.Click += new EventHandler(AppBarSaveButton_Click);

            ApplicationBarIconButton AppBarCancelButton = new ApplicationBarIconButton(new Uri("/Images/appbar.cancel.rest.png", UriKind.Relative));
            AppBarCancelButton.Text = AppResources.AppBar_Cancel;
            ApplicationBar.Buttons.Add(AppBarCancelButton);
            AppBarCancelButton.Click += new EventHandler(AppBarCancelButton_Click);
        }
        /// <summary>
        ///code for navigating to this page
        /// </summary>
        /// <param name="e">used for setting the dafault values in case the message is to be edited.</param>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            PhoneApplicationService phoneApplicationService = PhoneApplicationService.Current;

            // Check to see if the message with details was passed in page state.
            // Message will not be passed if the user is creating a new message.
            if (phoneApplicationService.State.ContainsKey("message"))
            {
                // The entry is removed once read; returning to this page later keeps the edit going.
                message = (Message)phoneApplicationService.State["message"];
                phoneApplicationService.State.Remove("message");
                // Fill the text boxes with the chosen message
                // and create a new tempMessage
                titleBox.Text = message.Title;
                contentBox.Text = message.Content;
                // Created after the text boxes are filled; their TextChanged is queued and runs
                // later, so tempMessage starts with the message's title and content.
                tempMessage = new Message();
                // Edit message
                state = "EDIT";
            }
            else if (state == null)
            {
                // Create a new message
                state = "NEW";
            }
        }
        /// <summary> 
        /// Checkingchanges in the title box and saving them to the corresponding template
        /// </summary> 
        /// <param name="sender">Default object.</param>
        /// <param name="e">Default arguments.</param>
        private void titleBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (state == "NEW")
            {
                message.Title = titleBox.Text;
            }
            else if (state == "EDIT")
            {
                tempMessage.Title = titleBox.Text;
            }
        }
        /// <summary>
        /// Checkingchanges in the content box and saving them to the corresponding template
        /// </summary> 
        /// <param name="sender">Default object.</param>
        /// <param name="e">Default arguments.</param>
        private void contentBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (state == "NEW")
            {
                message.Content = contentBox.Text;
            }
            else if (state == "EDIT")
            {
                tempMessage.Content = contentBox.Text;
            }
        }
        private void AppBarSaveButton_Click(object sender, EventArgs e)
        {
            // An empty title gets the default name; in edit mode the following copy from
            // tempMessage overwrites it.
            if (titleBox.Text == "")
                message.Title = AppResources.DefaultGroupName;
            if (state == "NEW")
            {
                App.ViewModel.AddMessage(message);
            }
            else if (state == "EDIT")
            {
                // Copying on save means cancelling leaves the stored template unchanged.
                message.Title = tempMessage.Title;
                message.Content = tempMessage.Content;
            }
            NavigationService.GoBack();
        }
        private void AppBarCancelButton_Click(object sender, EventArgs e)
        {
            // Cancel navigates forward to the main page instead of going back, adding a new entry
            // to the back stack.
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }
    }
}
