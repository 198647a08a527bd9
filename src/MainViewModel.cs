using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.UserData;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using FlurryWP7SDK.Models;

namespace groupSMS
{
    /// <summary>
    /// Holds all groups, message templates, settings and the state of a split SMS send; it is
    /// stored as a whole under "mainViewModel".
    /// </summary>
    public class MainViewModel : INotifyPropertyChanged
    {
        private ObservableCollection<GroupViewModel> groups;
        private ObservableCollection<Message> messages;
        private int sessions;
        private int recipientsListSize;
        private bool splittedMessage;
        /// <summary>
        /// Default limit; the setter keeps it within 1 to 100.
        /// </summary>
        private int maxRecipients = 99;
        private string subject = "";
        private string message = "";
        /// <summary>
        /// Pending recipient chunks of a split send; SendingSplittedMessage removes the first one
        /// on each call.
        /// </summary>
        private List<string> recipientsList = new List<string>();
        private bool isDataLoaded;

        public MainViewModel()
        {
            Groups = new ObservableCollection<GroupViewModel>();
            Messages = new ObservableCollection<Message>();
        }

        /// <summary>
        /// Collection of groups that are currently available in the app - stored in an ObservableCollection.
        /// </summary>
        /// <returns>An ObservableCollection of GroupViewModel elements.</returns>
        public ObservableCollection<GroupViewModel> Groups
        {
            get
            {
                return groups;
            }
            set
            {
                groups = value;
                NotifyPropertyChanged("Groups");
            }
        }
        /// <summary>
        /// Adds a new group to Groups.
        /// </summary>
        /// <param name="group">Group that should be added.</param>
        public void AddGroup(GroupViewModel group)
        {
            if (App.flurryLogging)
            {
                List<Parameter> eventParams = new List<Parameter>();
                eventParams.Add(new Parameter("groupName", group.GroupName));
                eventParams.Add(new Parameter("groupSize", group.NumberContacts));
                FlurryWP7SDK.Api.LogEvent("AddGroup", eventParams);
            }
            this.Groups.Add(group);
        }
        /// <summary>
        /// Removes a group from Groups.
        /// </summary>
        /// <param name="group">Group that should be removed.</param>
        public void RemoveGroup(GroupViewModel group)
        {
            if (App.flurryLogging)
            {
                List<Parameter> eventParams = new List<Parameter>();
                eventParams.Add(new Parameter("groupName", group.GroupName));
                FlurryWP7SDK.Api.LogEvent("RemoveGroup", eventParams);
            }
            // due to an implementation error (I wanted to fix this the entire time, didn't get to). Changes in
            // Contact objects don't get saved if done in group objects that are stored within a collection -
            // that's why the C# default remove function isn't used, but instead the passed object is
            // compared with the objects in the collection by using == instead of .Equals.
            foreach (GroupViewModel item in Groups)
            {
                // Matches by reference, so only the very instance in the collection is removed;
                // break ends the loop before the changed collection is enumerated again.
                if (item == group)
                {
                    Groups.Remove(group);
                    break;
                }
            }
        }

        /// <summary>
        /// Collection of message templates that are currently available in the app - stored in an ObservableCollection.
        /// </summary>
        /// <returns>An ObservableCollection of Message elements.</returns>
        public ObservableCollection<Message> Messages
        {
            get
            {
                return messages;
            }

            set
            {
                messages = value;
                NotifyPropertyChanged("Messages");
            }
        }
        /// <summary>
        /// Adds a new message to Messages.
        /// </summary>
        /// <param name="message">Message that should be added (with its title utilised in a flurry event).</param>
        public void AddMessage(Message message)
        {
            if (App.flurryLogging)
            {
                List<Parameter> eventParams = new List<Parameter>();
                eventParams.Add(new Parameter("messageSubject", message.Title));
                FlurryWP7SDK.Api.LogEvent("AddMessageTemplate", eventParams);
            }
            this.Messages.Add(message);
        }
        /// <summary>
        /// Removes a message from Messages.
        /// </summary>
        /// <param name="message">Message that should be removed.</param>
        public void RemoveMessage(Message message)
        {
            if (App.flurryLogging)
            {
                List<Parameter> eventParams = new List<Parameter>();
                eventParams.Add(new Parameter("messageSubject", message.Title));
                FlurryWP7SDK.Api.LogEvent("RemoveMessageTemplate", eventParams);
            }
            // due to an implementation error (I wanted to fix this the entire time, didn't get to). Changes in
            // Contact objects don't get saved if done in group objects that are stored within a collection -
            // that's why the C# default remove function isn't used, but instead the passed object is
            // compared with the objects in the collection by using == instead of .Equals.
            foreach (Message item in Messages)
            {
                // Reference match as in RemoveGroup; break is needed because the collection was
                // just changed.
                if (item == message)
                {
                    Messages.Remove(message);
                    break;
                }
            }
        }

        /// <summary>
        /// Variable that handles the amount of sessions.
        /// </summary>
        /// <returns>An integer number.</returns>
        public int Sessions
        {
            get
            {
                return sessions;
            }
            set
            {
                sessions = value;
                // Counter wraps at 750, e.g. 749 + 1 gives 0, so it never grows without limit.
                if (sessions >= 750)
                    sessions = 0;
            }
        }
        /// <summary>
        /// Asks whether the user wants to write a review in the marketplace.
        /// </summary>
        public void ReviewApplication()
        {
            MessageBoxResult result = MessageBox.Show(
                AppResources.MVM_MessageBox_Review_Content
                , AppResources.MVM_MessageBox_Review_Topic, MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                if (App.flurryLogging)
                {
                    FlurryWP7SDK.Api.LogEvent("Review after 3 sessions OK");
                }
                MarketplaceReviewTask marketplaceReviewTask = new MarketplaceReviewTask();
                marketplaceReviewTask.Show();
            }
            else
            {
                if (App.flurryLogging)
                {
                    FlurryWP7SDK.Api.LogEvent("Review after 3 sessions CANCEL");
                }
            }
        }

        /// <summary>
        /// Maximum amount of recipients of a SMS - standard value: 99, back up is made in settings.
        /// </summary>
        /// <returns>An integer, that can be altered with the maxRecipients set accessor.</returns>
        public int MaxRecipients
        {
            get
            {
                return maxRecipients;
            }
            set
            {
                // Clamps to 1 to 100, e.g. 250 becomes 100 and 0 or -5 becomes 1.
                if (value > 100)
                    maxRecipients = 100;
                else if (value <= 0)
                    maxRecipients = 1;
                else
                    maxRecipients = value;
            }
        }
        /// <summary>
        /// Checks whether a group contains more contacts with phonenumbers than the maximum amount of recipients possible.
        /// if so, the user can decide wheter to split the list and send multiple messages or not.
        /// </summary>
        public bool SplittedMessage
        {
            get
            {
                return splittedMessage;
            }
            set
            {
                splittedMessage = value;
            }
        }
        /// <summary>
        /// Sends a SMS to all recipients of the given group. Checks if the list of recipients has to be splitted,
        /// if so it makes the required setup for splitting. The splitting is done depending on the range of single recipients,
        /// not on the character limit of the message. Also logs the message with its size in a flurry event.
        /// </summary>
        /// <param name="group">Group that the SMS should be sent to.</param>
        /// <param name="subject">Subject of the SMS (just for logging).</param>
        /// <param name="message">Content of the SMS.</param>
        public void SendSMS(GroupViewModel group, string subject, string message)
        {
            if (App.flurryLogging)
            {                    
                List<Parameter> eventParams = new List<Parameter>();
                eventParams.Add(new Parameter("group", group.GroupName));
                eventParams.Add(new Parameter("#recipients", group.NumberContacts));
                eventParams.Add(new Parameter("subject", subject));
                if (message == "")
                    FlurryWP7SDK.Api.LogEvent("SendEmptySMS", eventParams);
                else
                    FlurryWP7SDK.Api.LogEvent("SendPredefinedSMS", eventParams);
            }
            List<string> smsRecipientsList = new List<string>();
            // Counts numbers in the current chunk; it is reset to 0 and then incremented, so each
            // chunk restarts at 1.
            int count = 1;
            string recipients = "";
            foreach (Contact contact in group.Contacts)
            {
                // Contacts without a number are skipped and do not count toward the limit.
                if (contact.Number != "")
                {
                    recipients = recipients + contact.Number + ";";
                    if (count == MaxRecipients)
                    {
                        // A chunk over 1670 characters is cut into smaller pieces by character
                        // length regardless of how many numbers it holds.
                        if (recipients.Length > 1670)
                            SplitRecipients(recipients, smsRecipientsList);
                        else
                            smsRecipientsList.Add(recipients);
                        count = 0;
                        recipients = "";
                    }
                    count++;
                }
            }
            // Leftover numbers after the last full chunk form a final, smaller chunk, e.g. 250
            // numbers with a limit of 99 give 99, 99 and 52.
            if (recipients != "")
                smsRecipientsList.Add(recipients);
            // With no numbers at all the compose screen still opens, with an empty To field.
            if (smsRecipientsList.Count == 0)
                ComposeSMS("", message);
            else if (smsRecipientsList.Count == 1)
                ComposeSMS(smsRecipientsList.First(), message);
            else
            {
                // State is kept in fields because each chunk is sent in a separate compose task;
                // the caller calls SendingSplittedMessage again to send the next one.
                this.subject = subject;
                this.message = message;
                this.recipientsList = smsRecipientsList;
                recipientsListSize = smsRecipientsList.Count();
                SplittedMessage = true;
                SendingSplittedMessage();
            }
        }
        /// <summary>
        /// Checks if the list of recipients is done splitting, and if not sends the next SMS.
        /// </summary>
        public void SendingSplittedMessage()
        {
            // On the first call the full list is still present, so the user is asked once to
            // confirm the number of messages.
            if (recipientsListSize == recipientsList.Count)
            {
                string contentString = AppResources.MessageBox_DividedTasks_Message1 + " " + recipientsListSize + " " + AppResources.MessageBox_DividedTasks_Message2;
                // Cancel clears the split state and leaves the remaining chunks unsent.
                MessageBoxResult result = MessageBox.Show(contentString, AppResources.MessageBox_DividedTasks_Titel, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    string recipients = recipientsList.First();
                    recipientsList.RemoveAt(0);
                    ComposeSMS(recipients, message);
                }
                else
                {
                    SplittedMessage = false;
                }
            }
            else if (recipientsList.Count != 0)
            {
                string recipients = recipientsList.First();
                recipientsList.RemoveAt(0);
                ComposeSMS(recipients, message);
            }
            else
                SplittedMessage = false;
        }
        /// <summary>
        /// Opens a smscomposetask.
        /// </summary>
        /// <param name="recipients">Recipients of the SMS.</param>
        /// <param name="message">Content of the SMS.</param>
        private void ComposeSMS(string recipients, string message)
        {
            SmsComposeTask smsComposeTask = new SmsComposeTask();
            smsComposeTask.To = recipients;
            smsComposeTask.Body = message;
            smsComposeTask.Show();
        }
        /// <summary>
        /// Recursive splitting of the recipients, if necessary.
        /// The splitting is done depending on the range of single recipients,
        /// not on the character limit of the message.
        /// </summary>
        /// <param name="recipients">Complete recipientslist.</param>
        /// <param name="recipientsList">List of recipient lists that don't exceed the maxRecipient limit.</param>
        private void SplitRecipients(string recipients, List<string> recipientsList)
        {
            // Looks for a separator between positions 1640 and 1669 so the first piece ends on a
            // full number and stays at most 1670 characters.
            int index = recipients.IndexOf(";", 1640, 30);
            bool error = false;
            if (index == -1)
            {
                // Wider search from 1600 to 1669 if no separator is near the end.
                index = recipients.IndexOf(";", 1600, 70);
                if (index == -1)
                {
                    if (App.flurryLogging)
                    {
                        FlurryWP7SDK.Api.LogEvent("splitting recipients failed");
                    }
                    // With no separator found nothing is added, and the numbers in this chunk are
                    // not sent.
                    error = true;
                }
            }
            if (!error)
            {
                recipientsList.Add(recipients.Substring(0, index + 1));
                recipients = recipients.Remove(0, index + 1);
                // The rest is split again until every piece is at most 1670 characters.
                if (recipients.Length <= 1670)
                    recipientsList.Add(recipients);
                else
                    SplitRecipients(recipients, recipientsList);
            }
        }

        /// <summary>
        /// Sends a email to all recipients of the given group. Also logs the email with its subject in a flurry event.
        /// </summary>
        /// <param name="group">Group that the email should be sent to.</param>
        /// <param name="subject">Subject of the email.</param>
        /// <param name="message">Content of the email.</param>
        public void SendEmail(GroupViewModel group, string subject, string message)
        {
            if (App.flurryLogging)
            {
                List<Parameter> eventParams = new List<Parameter>();
                eventParams.Add(new Parameter("group", group.GroupName));
                eventParams.Add(new Parameter("#recipients", group.NumberContacts));
                eventParams.Add(new Parameter("subject", subject));
                if (message == "")
                    FlurryWP7SDK.Api.LogEvent("SendEmptyEmail", eventParams);
                else
                    FlurryWP7SDK.Api.LogEvent("SendPredefinedEmail", eventParams);
            }
            string recipients = "";
            // All addresses go into one e-mail with no per-message limit; contacts without an
            // e-mail are skipped.
            foreach (Contact contact in group.Contacts)
            {
                if (contact.Email != "")
                {
                    recipients = recipients + contact.Email + ";";
                }
            }
            EmailComposeTask smsComposeTask = new EmailComposeTask();
            smsComposeTask.To = recipients;
            smsComposeTask.Subject = subject;
            smsComposeTask.Body = message;
            smsComposeTask.Show();
        }
        /// <summary>
        /// Data is only loaded the first time the app starts (or when it creates a new template)
        /// Also creates a group for all contacts.
        /// </summary>
        public bool IsDataLoaded
        {
            get
            {
                return isDataLoaded;
            }
            set
            {
                isDataLoaded = value;
            }
        }
        /// <summary>
        /// Creates the default and startup data.
        /// </summary>
        public void LoadData()
        {
            // Default templates are added only when there are none, so saved templates are kept.
            if (this.Messages.Count == 0)
            {
                Message message;

                message = new Message { Title = AppResources.DefaultMessage0_Title, Content = AppResources.DefaultMessage0_Content };
                AddMessage(message);

                message = new Message { Title = AppResources.DefaultMessage1_Title, Content = AppResources.DefaultMessage1_Content};
                AddMessage(message);

                message = new Message { Title = AppResources.DefaultMessage2_Title, Content = AppResources.DefaultMessage2_Content};
                AddMessage(message);

                message = new Message { Title = AppResources.DefaultMessage3_Title, Content = AppResources.DefaultMessage3_Content};
                AddMessage(message);

                message = new Message { Title = AppResources.DefaultMessage4_Title, Content = AppResources.DefaultMessage4_Content};
                AddMessage(message);
            }
            // The all-contacts group is rebuilt on every call and added as a new group.
            CreateInitialGroup();
            IsDataLoaded = true;
        }
        /// <summary>
        /// Creates a group for all contacts.
        /// </summary>
        private void CreateInitialGroup()
        {
            Microsoft.Phone.UserData.Contacts cons = new Microsoft.Phone.UserData.Contacts();
            cons.SearchCompleted += new EventHandler<ContactsSearchEventArgs>(Con_SearchCompleted);
            // An empty filter with FilterKind.None returns all contacts; the result arrives in
            // Con_SearchCompleted.
            cons.SearchAsync(string.Empty, FilterKind.None, null);
        }
        /// <summary>
        /// Fires when a search for contacts ends. Adds all contacts to a group.
        /// </summary>
        /// <param name="sender">Default object.</param>
        /// <param name="e">Looked for contacts.</param>
        private void Con_SearchCompleted(object sender, ContactsSearchEventArgs e)
        {
            try
            {
                foreach (Microsoft.Phone.UserData.Contact contact in e.Results)
                {
                    // setting up name, number and email variables
                    string name = contact.DisplayName;
                    string tempNumber = "";
                    string tempEmail = "";
                    // Only the first phone number and first e-mail of each contact are used;
                    // missing ones become "", which the send methods skip.
                    if (contact.PhoneNumbers.Count() != 0)
                        tempNumber = contact.PhoneNumbers.First().PhoneNumber;
                    if (contact.EmailAddresses.Count() != 0)
                        tempEmail = contact.EmailAddresses.First().EmailAddress;
                    // creating a GroupViewModel object exclusively for handling the data of all contacts (not saved)
                    // adding the contacts to its groupviewmodel
                    // and finally adding that groupviewmodel to the allGroups accessor
                    // because its behaviour is the same as another group
                    App.GroupViewModel.AddContact(new Contact { Name = name, Number = tempNumber, Email = tempEmail});
                }
                // fixing its groupname and making it visible for users
                App.GroupViewModel.GroupName = AppResources.DefaultAllContactsGroupName;
                // Added through AddGroup, so it is logged and shown like any other group.
                AddGroup(App.GroupViewModel);
                // deleting the groupviewmodel because we don't need any more data handles of new groups
                App.GroupViewModel = null;
            }
            catch (Exception)
            {
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
