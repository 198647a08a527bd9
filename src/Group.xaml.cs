/*
 * Edits one group of contacts held in App.GroupViewModel: either an existing group handed over
 * through PhoneApplicationService state under "group", or a new one flagged by "newGroup".
 * OnNavigatedTo picks the mode and points ContactsViewSource at the group's Contacts. Contacts
 * come in through the phone's contact search, either all of them or the one matching a number
 * picked with PhoneNumberChooserTask. Each contact is reduced to its display name, first number
 * and first email. Save adds a new group to App.ViewModel and goes back, and tapping a contact
 * hands it to EditContact.xaml through state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Shell;
using Microsoft.Phone.UserData;
using System.ComponentModel;
using System.Windows.Navigation;
using System.Windows.Data;

using Contact = groupSMS.Contact;

namespace groupSMS
{
    public partial class Group : PhoneApplicationPage
    {
        /// <summary>
        /// Holds "new" after arriving to create a group, "edit" for an existing one, and "empty"
        /// once a new group has been added on save; only "new" makes save call AddGroup.
        /// </summary>
        private String state;
        HelperClass helperClass;

        /// <summary>
        /// Sorted view over the group's contacts; its Source is set only in OnNavigatedTo, so it
        /// shows nothing before the page is navigated to.
        /// </summary>
        public CollectionViewSource ContactsViewSource { get; set; }

        public Group()
        {
            InitializeComponent();
            BuildApplicationBar();
            helperClass = new HelperClass();
            ContactsViewSource = new CollectionViewSource();
            ContactsViewSource.SortDescriptions.Clear();
            // Sorting on the Name property ascending lists contacts alphabetically, whatever order
            // AddContact receives them in.
            ContactsViewSource.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
        }
        private void BuildApplicationBar()
        {
            // Builds three icon buttons (save, add, images) and one menu item for adding every
            // contact; the order of the Add calls sets each button's position on the bar.
            ApplicationBar = new ApplicationBar();

            ApplicationBarIconButton appBarSaveButton =
                new ApplicationBarIconButton(new Uri("/Images/appbar.save.rest.png", UriKind.Relative));
            appBarSaveButton.Text = AppResources.AppBar_Save;
            ApplicationBar.Buttons.Add(appBarSaveButton);
            appBarSaveButton.Click += AppBar_Save_Click;


            ApplicationBarIconButton addButton =
                    new ApplicationBarIconButton(new Uri("/Images/appbar.add.rest.png", UriKind.Relative));
            addButton.Text = AppResources.Group_AppBar_Add;
            ApplicationBar.Buttons.Add(addButton);
            addButton.Click += AppBar_Add_Click;

            ApplicationBarIconButton imagesButton =
                    new ApplicationBarIconButton(new Uri("/Images/appbar.image.png", UriKind.Relative));
            imagesButton.Text = AppResources.Group_AppBar_Images;
            ApplicationBar.Buttons.Add(imagesButton);
            imagesButton.Click += AppBarImagesButton_Click;



            ApplicationBarMenuItem AllContactsMenuItem = new ApplicationBarMenuItem(AppResources.Group_AppBar_AddAllContacts);
            ApplicationBar.MenuItems.Add(AllContactsMenuItem);
            AllContactsMenuItem.Click += AppBarAddAllContactsItem_Click;
        }

        private void AppBarImagesButton_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Images.xaml", UriKind.Relative));
        }

        /// <summary>
        /// An empty search string with FilterKind.None asks for every contact on the phone; the
        /// results arrive later in con_SearchCompleted.
        /// </summary>
        private void AppBarAddAllContactsItem_Click(object sender, EventArgs e)
        {
            Contacts con = new Contacts();
            con.SearchCompleted += new EventHandler<ContactsSearchEventArgs>(con_SearchCompleted);
            con.SearchAsync(String.Empty, FilterKind.None, null);
        }

        /// <summary>
        /// Adds one Contact per search result, using "" for a missing number or email and keeping
        /// only the first of several. An exception on any result ends the loop and is swallowed, so
        /// contacts added before it stay in the group.
        /// </summary>
        void con_SearchCompleted(object sender, ContactsSearchEventArgs e)
        {
            try
            {
                foreach (var cont in e.Results)
                {
                    String name = cont.DisplayName;
                    String number = "";
                    String email = "";
                    if (cont.PhoneNumbers.Count() != 0)
                    {
                        number = cont.PhoneNumbers.First().PhoneNumber;
                    }
                    if (cont.EmailAddresses.Count() != 0)
                    {
                        email = cont.EmailAddresses.First().EmailAddress;
                    }
                    App.GroupViewModel.AddContact(new Contact { Name = name, Number = number, Email = email });
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each state key is removed once read. Returning here from EditContact.xaml or
        /// Images.xaml, with neither key present, therefore skips both branches and keeps the
        /// group, mode and name box as they were.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            PhoneApplicationService currentAppService = PhoneApplicationService.Current;

            // Check for App State
            if (currentAppService.State.ContainsKey("group"))
            {
                App.GroupViewModel = currentAppService.State["group"] as GroupViewModel;
                currentAppService.State.Remove("group");
                // The page itself becomes the binding source, so bindings on it resolve against
                // its public members such as ContactsViewSource.
                DataContext = this;
                ContactsViewSource.Source = App.GroupViewModel.Contacts;
                GroupNameBox.Text = App.GroupViewModel.GroupName;
                state = "edit";
            }
            else if (currentAppService.State.ContainsKey("newGroup"))
            {
                currentAppService.State.Remove("newGroup");
                App.GroupViewModel = null;
                DataContext = this;
                ContactsViewSource.Source = App.GroupViewModel.Contacts;
                GroupNameBox.Text = AppResources.DefaultGroupName;
                state = "new";
            }
            ContactListBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(ContactListBox_SelectionChanged);
        }

        /// <summary>
        /// Lets the user pick one phone number; the chooser reports back through
        /// numberTask_Completed.
        /// </summary>
        private void AppBar_Add_Click(object sender, EventArgs e)
        {
            PhoneNumberChooserTask numberTask = new PhoneNumberChooserTask();

            numberTask.Completed += new EventHandler<PhoneNumberResult>(numberTask_Completed);
            numberTask.Show();
        }

        /// <summary>
        /// Cancelling the chooser leaves the group unchanged; on OK, the picked number is looked up
        /// among contacts to get a display name and email.
        /// </summary>
        void numberTask_Completed(object sender, PhoneNumberResult e)
        {
            if (e.TaskResult == TaskResult.OK)
            {
                Contacts contacts = new Contacts();
                contacts.SearchCompleted +=
                    new EventHandler<ContactsSearchEventArgs>(contacts_SearchCompleted);
                contacts.SearchAsync(e.PhoneNumber, FilterKind.PhoneNumber, null);
            }
        }

        /// <summary>
        /// Only the first matching contact is used. With no match, First() throws and the catch
        /// drops it, so nothing is added. Number and email are that contact's first entries, as in
        /// con_SearchCompleted, not necessarily the number picked.
        /// </summary>
        void contacts_SearchCompleted(object sender, ContactsSearchEventArgs e)
        {
            try
            {
                var contact = e.Results.First();
                String name = contact.DisplayName;
                String number = "";
                String email = "";
                if (contact.PhoneNumbers.Count() != 0)
                {
                    number = contact.PhoneNumbers.First().PhoneNumber;
                }
                if (contact.EmailAddresses.Count() != 0)
                {
                    email = contact.EmailAddresses.First().EmailAddress;
                }

                App.GroupViewModel.AddContact(new Contact { Name = name, Number = number, Email = email });
                
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// An empty name box falls back to the default name only in the view model, not in the box.
        /// Setting state to "empty" after AddGroup stops a second save on this page from adding the
        /// same group again.
        /// </summary>
        private void AppBar_Save_Click(object sender, EventArgs e)
        {
            if (GroupNameBox.Text == "")
                App.GroupViewModel.GroupName = AppResources.DefaultGroupName;
            if (state == "new")
            {
                App.ViewModel.AddGroup(App.GroupViewModel);
                state = "empty";
            }

            NavigationService.GoBack();
        }


        /// <summary>
        /// Every edit in the box is copied straight into the current group, so the name is already
        /// updated before save is pressed.
        /// </summary>
        private void GroupNameBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            App.GroupViewModel.GroupName = GroupNameBox.Text;
        }

        /// <summary>
        /// Selecting the whole text on focus lets typing replace the current name, such as the
        /// default one, in one go.
        /// </summary>
        private void GroupNameBox_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            (sender as TextBox).SelectionStart = 0;
            (sender as TextBox).SelectionLength = (sender as TextBox).Text.Length;
        }

        /// <summary>
        /// Clearing SelectedIndex raises this handler again with -1, which the early return
        /// ignores; the clearing also lets the same contact be tapped again later. The tapped
        /// Contact reaches EditContact.xaml through state under "contact".
        /// </summary>
        private void ContactListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (ContactListBox.SelectedIndex == -1)
            {
                return;
            }

            Contact cont = ContactListBox.SelectedItem as Contact;
            if (cont != null)
            {
                PhoneApplicationService currentAppService = PhoneApplicationService.Current;
                currentAppService.State["contact"] = cont;

                ContactListBox.SelectedIndex = -1;
                NavigationService.Navigate(new Uri("/EditContact.xaml", UriKind.Relative));
            }
        }
    }

    
}
