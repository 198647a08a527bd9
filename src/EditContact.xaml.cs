/*
 * EditContact lets the user pick a phone number and email for one group Contact, handed over
 * through PhoneApplicationService state under the key "contact". On arrival both pickers show a
 * single placeholder entry, and an asynchronous address-book search by the contact's display name
 * starts. When it completes, the numbers and emails of the first result fill the pickers, but only
 * if its display name matches exactly. Save copies any non-placeholder choice into the Contact,
 * removes the state entry and goes back. Cancel goes back and leaves the state entry. Remove takes
 * the contact out of the group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.UserData;
using System.Windows.Input;
using Microsoft.Phone.Tasks;

namespace groupSMS
{
    public partial class EditContact : PhoneApplicationPage
    {
        #region Variable Declaration
        private Contact contact; 
        #endregion

        #region Constructor, OnStart
        public EditContact()
        {
            InitializeComponent();
            BuildApplicationBar();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            PhoneApplicationService appService = PhoneApplicationService.Current;

             // Without a "contact" entry the page keeps whatever contact it had, null on a fresh
             // page, sets no DataContext and starts no search.
             if (appService.State.ContainsKey("contact"))
             {
                 contact = appService.State["contact"] as Contact;
                 DataContext = contact;
                 // The placeholder gives each picker exactly one item before the search returns;
                 // Save and both Tap handlers recognise it by string comparison.
                 NumberPicker.ItemsSource = new List<string> { AppResources.EditContact_NoResult };
                 EmailPicker.ItemsSource = new List<string> { AppResources.EditContact_NoResult };
                 
                 Contacts contacts = new Contacts();
                 contacts.SearchCompleted += new EventHandler<ContactsSearchEventArgs>(contacts_SearchCompleted);
                 // Results arrive in contacts_SearchCompleted; the page cannot know which contact
                 // matches until then.
                 contacts.SearchAsync(contact.Name, FilterKind.DisplayName, null);
             }
        }
        # endregion

        #region Contact-Search
        private void contacts_SearchCompleted(object sender, ContactsSearchEventArgs e)
        {
            List<string> tempList;
            try
            {
                // First() throws on an empty result set, and the catch below turns that into the
                // not-found message.
                Microsoft.Phone.UserData.Contact tempContact = e.Results.First();
                // The search may return similar names first, e.g. "Anna" for "Ann"; only an exact
                // match is used, otherwise the same message as for no result is shown.
                if (tempContact.DisplayName == contact.Name)
                {
                    tempList = new List<string>();

                    foreach (ContactPhoneNumber number in tempContact.PhoneNumbers)
                    {
                        tempList.Add(number.PhoneNumber);
                    }
                    // With no numbers found the placeholder list stays, so Save will leave
                    // contact.Number unchanged.
                    if (tempList.Count != 0)
                    {
                        NumberPicker.ItemsSource = tempList;
                    }
                    // Hit testing is switched on only for two or more entries; with exactly one,
                    // this handler leaves IsHitTestVisible unchanged.
                    if (tempList.Count > 1)
                    {
                        NumberPicker.IsHitTestVisible = true;
                    }
                    // A new list is built instead of clearing the old one, because NumberPicker
                    // may now hold the old list as its ItemsSource.
                    tempList = new List<string>();

                    foreach (ContactEmailAddress email in tempContact.EmailAddresses)
                    {
                        tempList.Add(email.EmailAddress);
                    }
                    if (tempList.Count != 0)
                    {
                        EmailPicker.ItemsSource = tempList;
                    }
                    if (tempList.Count > 1)
                    {
                        EmailPicker.IsHitTestVisible = true;
                    }
                }
                else
                {
                    MessageBox.Show(contact.Name + AppResources.EditContact_MessageBox_ContactNotFound_Content, AppResources.EditContact_MessageBox_ContactNotFound_Topic, MessageBoxButton.OK);
                }
            }
            catch (Exception)//no such contact
            {
                MessageBox.Show(contact.Name + AppResources.EditContact_MessageBox_ContactNotFound_Content, AppResources.EditContact_MessageBox_ContactNotFound_Topic, MessageBoxButton.OK);
            }
        }
        #endregion

        #region Bar-Methods
        private void AppBarCancelButton_Click(object sender, EventArgs e)
        {
                NavigationService.GoBack();
        }

        private void AppBarSaveButton_Click(object sender, EventArgs e)
        {
                // Choosing the placeholder keeps the stored number; the Contact setter raises
                // PropertyChanged only if the chosen value differs.
                if (NumberPicker.SelectedItem.ToString() != AppResources.EditContact_NoResult)
                {
                    contact.Number = NumberPicker.SelectedItem.ToString();
                }
                if (EmailPicker.SelectedItem.ToString() != AppResources.EditContact_NoResult)
                {
                    contact.Email = EmailPicker.SelectedItem.ToString();
                }

                PhoneApplicationService appService = PhoneApplicationService.Current;
                // Removing the entry means a later OnNavigatedTo starts no search unless the
                // caller stores a contact again.
                appService.State.Remove("contact");
                 NavigationService.GoBack();
        }

        private void BuildApplicationBar()
        {
            // Create a new Bar object.
            ApplicationBar = new ApplicationBar();

            
            // Create a new button and add assign an icon to it.
            ApplicationBarIconButton appBarButton = new ApplicationBarIconButton(new Uri("/Images/appbar.save.rest.png", UriKind.Relative));
            appBarButton.Text = AppResources.AppBar_Save;
            // Add the button to the application bar.
            ApplicationBar.Buttons.Add(appBarButton);
            // Set the button's click handler to the appBarButton_Click method.
            appBarButton.Click += new EventHandler(AppBarSaveButton_Click);


            // The variable is reused for the second button; the first is already added to the bar
            // and wired to Save.
            appBarButton = new ApplicationBarIconButton(new Uri("/Images/appbar.cancel.rest.png", UriKind.Relative));
            appBarButton.Text = AppResources.AppBar_Cancel;
            ApplicationBar.Buttons.Add(appBarButton);
            appBarButton.Click += new EventHandler(AppBarCancelButton_Click);
        } 
        #endregion

        #region General-Events
        private void RemoveContactButton_Click(object sender, RoutedEventArgs e)
        {
            // Going through RemoveContact, not Contacts.Remove, keeps the group's member-count
            // text in step.
            App.GroupViewModel.RemoveContact(contact);
            NavigationService.GoBack();
        }

        /// <summary>
        /// displays a message if no other phone nr or email was found
        /// </summary>
        private void NumberPicker_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // A placeholder as first item means the search found no numbers, failed, or matched a
            // different name.
            if (NumberPicker.Items.First().ToString() == AppResources.EditContact_NoResult)
            {
                MessageBox.Show(AppResources.EditContact_MessageBox_NoNumberFound_Content, AppResources.EditContact_MessageBox_NoNumberFound_Topic, MessageBoxButton.OK);
                return;
            }
            // Exactly one real number means there is nothing else to choose, so the user is told
            // instead of seeing a one-entry list.
            if (NumberPicker.Items.Count == 1)
            {
                MessageBox.Show(AppResources.EditContact_MessageBox_NoOtherNumber_Content, AppResources.EditContact_MessageBox_NoOtherNumber_Topic , MessageBoxButton.OK);
            }
        }

        private void EmailPicker_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // The placeholder here means no email was found for this contact, for the same reasons
            // as with numbers.
            if (EmailPicker.Items.First().ToString() == AppResources.EditContact_NoResult)
            {
                MessageBox.Show(AppResources.EditContact_MessageBox_NoEmailFound_Content, AppResources.EditContact_MessageBox_NoEmailFound_Topic, MessageBoxButton.OK);
                return;
            }
            if (EmailPicker.Items.Count == 1)
            {
                MessageBox.Show(AppResources.EditContact_MessageBox_NoOtherEmail_Content, AppResources.EditContact_MessageBox_NoOtherEmail_Topic, MessageBoxButton.OK);
            }
        } 
        #endregion
    }
}
