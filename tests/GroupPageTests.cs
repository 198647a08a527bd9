/*
 * Drives the group editor, the member page and the picture page through the Host by tapping,
 * typing and clicking app bar entries as a user would. It then checks both App.ViewModel and the
 * text that Host.Screen renders. Every test calls Start first, so the address book holds Carla,
 * Anna and Ben, and the main page lists one group of all three. The helpers open the first group's
 * editor from its context menu and a member's page from the editor's list. Later steps rely on the
 * page each action lands on.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using PhoneStandIn;
using Xunit;

namespace groupSMS.Tests
{
    /// <summary>
    /// The group page, the member page and the images page.
    /// </summary>
    public class GroupPageTests : PhoneTest
    {
        /// <summary>
        /// The member list on the group editor, looked up anew on each use so it reflects the page
        /// currently shown.
        /// </summary>
        private static ListBox Contacts
        {
            get { return Find<ListBox>("ContactListBox"); }
        }

        private static void EditFirstGroup()
        {
            Host.ClickContextMenu(Find<ListBox>("GroupListBox"), 0, "Edit");
        }

        /// <summary>
        /// Opens the member page for the contact of that name in the group page's list.
        /// </summary>
        private static Contact EditMember(string name)
        {
            // Single throws if the name is missing or appears twice, so each test must pass a name
            // that occurs exactly once in the list.
            Contact contact = Contacts.Items.Cast<Contact>().Single(c => c.Name == name);
            // The index is taken from the list itself, because the editor shows members sorted by
            // name rather than in the group's stored order.
            Host.Pick(Contacts, Contacts.Items.IndexOf(contact));
            return contact;
        }

        [Fact]
        public void CreatingAGroupWithAChosenContactAllContactsAndAnImage()
        {
            Start();
            Host.Tap(Find<Button>("newGroupButton"));
            Host.Type(Find<TextBox>("GroupNameBox"), "Climbing");

            // The add entry must open the phone number chooser before PickPhoneNumber can answer
            // it; the number given is Ben's second one.
            Host.ClickAppBar(AppResources.Group_AppBar_Add);
            Assert.NotNull(Last<PhoneNumberChooserTask>());
            Host.PickPhoneNumber("+49 30 2222222");
            Host.ClickAppBar(AppResources.Group_AppBar_AddAllContacts);
            Host.ClickAppBar(AppResources.Group_AppBar_Images);
            // imageButton2 selects the second picture, House, as the table in the last test spells
            // out.
            Host.Tap(Find<Button>("imageButton2"));
            Host.ClickAppBar(AppResources.AppBar_Save);

            Assert.IsType<MainPage>(Host.Page);
            GroupViewModel group = App.ViewModel.Groups.Last();
            Assert.Equal("Climbing", group.GroupName);
            // One picked contact plus the three added by the all-contacts entry make four; Ben's
            // e-mail and name show that the picked number was matched to his contact.
            Assert.Equal("4 persons", group.NumberContacts);
            Assert.Equal("ben@mail.example", group.Contacts[0].Email);
            Assert.Equal("Ben Cole", group.Contacts[0].Name);
            Assert.Equal("/Images/GroupImages/House_99x.png", group.ImagePath);
            // A saved group appears on the main page as its name after two spaces.
            Assert.Contains("  Climbing", Host.Screen());
        }

        [Fact]
        public void EmptyNameSavesTheDefaultNameAndACancelledChooserAddsNothing()
        {
            Start();
            Host.Tap(Find<Button>("newGroupButton"));
            Host.Type(Find<TextBox>("GroupNameBox"), "");
            Host.ClickAppBar(AppResources.Group_AppBar_Add);
            // Returning without picking anything cancels the chooser, so the group is saved with
            // no members.
            Host.ReturnToApp();
            Host.ClickAppBar(AppResources.AppBar_Save);

            GroupViewModel group = App.ViewModel.Groups.Last();
            // Two groups: the all-contacts group from the first run plus this one.
            Assert.Equal(2, App.ViewModel.Groups.Count);
            Assert.Equal(AppResources.DefaultGroupName, group.GroupName);
            Assert.Empty(group.Contacts);
        }

        [Fact]
        public void EditingAGroupShowsItsMembersByNameAndRenamesIt()
        {
            Start();
            EditFirstGroup();

            Assert.Equal("Contacts", Find<TextBox>("GroupNameBox").Text);
            // Members come out sorted by name, although the address book was filled Carla, Anna,
            // Ben.
            Assert.Equal(new[] { "Anna Berg", "Ben Cole", "Carla Diaz" }, Contacts.Items.Cast<Contact>().Select(c => c.Name));
            Host.Type(Find<TextBox>("GroupNameBox"), "Everybody");
            Host.ClickAppBar(AppResources.AppBar_Save);

            // Renaming edits the existing group in place; no second group is created.
            Assert.Equal("Everybody", Assert.Single(App.ViewModel.Groups).GroupName);
            Assert.Contains("  Everybody", Host.Screen());
        }

        [Fact]
        public void EditingAMemberWritesThePickedNumberAndEmail()
        {
            Start();
            EditFirstGroup();
            Contact ben = EditMember("Ben Cole");

            ListPicker numbers = Find<ListPicker>("NumberPicker");
            // Ben has two numbers, so the picker lists both, and index 1 is the second.
            Assert.Equal(new object[] { "+49 170 2222222", "+49 30 2222222" }, numbers.Items);
            Host.Pick(numbers, 1);
            Host.Pick(Find<ListPicker>("EmailPicker"), 1);
            Host.ClickAppBar(AppResources.AppBar_Save);

            // Saving returns to the group editor and writes the picks into the same Contact object
            // the helper returned.
            Assert.IsType<Group>(Host.Page);
            Assert.Equal("+49 30 2222222", ben.Number);
            Assert.Equal("ben.cole@mail.example", ben.Email);
            Assert.Contains("+49 30 2222222", Host.Screen());
        }

        [Fact]
        public void TappingAPickerWithNothingElseToPickExplainsWhy()
        {
            Start();
            EditFirstGroup();
            EditMember("Carla Diaz");

            // Carla has no number and only one e-mail, so neither picker has an alternative, and
            // each tap shows an explanation instead.
            Host.Tap(Find<ListPicker>("NumberPicker"));
            Assert.Equal(AppResources.EditContact_MessageBox_NoNumberFound_Topic + ": " + AppResources.EditContact_MessageBox_NoNumberFound_Content, LastMessageBox());
            Host.Tap(Find<ListPicker>("EmailPicker"));
            Assert.Equal(AppResources.EditContact_MessageBox_NoOtherEmail_Topic + ": " + AppResources.EditContact_MessageBox_NoOtherEmail_Content, LastMessageBox());
            Host.ClickAppBar(AppResources.AppBar_Save);

            Contact carla = App.ViewModel.Groups[0].Contacts.Single(c => c.Name == "Carla Diaz");
            // Her empty number stays unchanged through the save.
            Assert.Equal("", carla.Number);
        }

        [Fact]
        public void AMemberNotInTheAddressBookShowsItsMessage()
        {
            Start();
            // These names match no address book entry; adding them on the view model puts them in
            // the group without the chooser.
            App.ViewModel.Groups[0].AddContact(new Contact { Name = "Anna", Number = "1", Email = "" });
            App.ViewModel.Groups[0].AddContact(new Contact { Name = "Zoe", Number = "2", Email = "" });
            EditFirstGroup();

            EditMember("Anna");
            // The expected text puts the member's name right after the topic separator, ahead of
            // the content string.
            Assert.Equal(AppResources.EditContact_MessageBox_ContactNotFound_Topic + ": Anna" + AppResources.EditContact_MessageBox_ContactNotFound_Content, LastMessageBox());
            // Cancelling returns to the group editor so a second unknown member can be opened.
            Host.ClickAppBar(AppResources.AppBar_Cancel);
            EditMember("Zoe");
            Assert.Equal(AppResources.EditContact_MessageBox_ContactNotFound_Topic + ": Zoe" + AppResources.EditContact_MessageBox_ContactNotFound_Content, LastMessageBox());
            // For an unknown member, the number picker's selection is the no-result string.
            Assert.Equal(AppResources.EditContact_NoResult, Find<ListPicker>("NumberPicker").SelectedItem);
        }

        [Fact]
        public void RemovingAMemberUpdatesTheCountText()
        {
            Start();
            EditFirstGroup();
            EditMember("Anna Berg");

            // Removing from the member page goes back to the editor and drops the count from three
            // to two.
            Host.Tap(Find<Button>("RemoveContactButton"));

            Assert.IsType<Group>(Host.Page);
            Assert.Equal("2 persons", App.ViewModel.Groups[0].NumberContacts);
            Assert.DoesNotContain("Anna Berg", Host.Screen());
        }

        [Fact]
        public void EachImageButtonSetsItsPictureAndGoesBack()
        {
            string[] pictures = { "Group", "House", "University", "Graduate", "Cowboys", "Football", "Doctor", "Heart",
                "Business", "Waiter", "Dj", "King", "Ninjas", "Mikey", "Cook", "Pig" };
            Start();
            EditFirstGroup();

            // Counts down from 16 to 1; imageButtonN must select pictures[N - 1], so the array
            // order has to match the buttons.
            for (int i = pictures.Length; i >= 1; i--)
            {
                // Each tap goes back to the group editor, so the picture page has to be reopened
                // every round.
                Host.ClickAppBar(AppResources.Group_AppBar_Images);
                Host.Tap(Find<Button>("imageButton" + i));
                Assert.IsType<Group>(Host.Page);
                Assert.Equal("/Images/GroupImages/" + pictures[i - 1] + "_99x.png", App.ViewModel.Groups[0].ImagePath);
            }
        }
    }
}
