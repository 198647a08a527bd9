/*
 * Exercises the template page in its new and edit modes and the settings page. The tests type into
 * named text boxes, save or cancel through the app bar, then read App.ViewModel. The settings
 * tests show how the number box is cleaned as the user leaves it, and how the saved maximum feeds
 * the SMS split on the main page.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Tasks;
using PhoneStandIn;
using Xunit;

namespace groupSMS.Tests
{
    /// <summary>
    /// The message page, new and edit, and the settings page.
    /// </summary>
    public class MessageAndSettingsTests : PhoneTest
    {
        [Fact]
        public void NewTemplateIsAddedWithItsHeadline()
        {
            Start();
            Host.Tap(Find<Button>("newMessageButton"));

            Host.Type(Find<TextBox>("titleBox"), "Running late");
            // \r separates lines, and the headline takes the first line cut to 30 characters.
            Host.Type(Find<TextBox>("contentBox"), "Start without me, I will be there at eight\rSorry!");
            Host.ClickAppBar(AppResources.AppBar_Save);

            Message message = App.ViewModel.Messages.Last();
            Assert.Equal(6, App.ViewModel.Messages.Count);
            Assert.Equal("Running late", message.Title);
            Assert.Equal("Start without me, I will be th", message.HeadLine);
            Assert.Contains("  Running late", Host.Screen());
        }

        [Fact]
        public void EmptyTitleSavesTheDefaultNameAndCancelAddsNothing()
        {
            Start();
            Host.Tap(Find<Button>("newMessageButton"));
            Host.Type(Find<TextBox>("contentBox"), "Text");
            Host.ClickAppBar(AppResources.AppBar_Save);
            // An empty title takes the same default name resource that new groups use.
            Assert.Equal(AppResources.DefaultGroupName, App.ViewModel.Messages.Last().Title);

            Host.Tap(Find<Button>("newMessageButton"));
            Host.Type(Find<TextBox>("titleBox"), "Not kept");
            Host.ClickAppBar(AppResources.AppBar_Cancel);
            // Still six: the template saved above, and nothing from the cancelled one.
            Assert.Equal(6, App.ViewModel.Messages.Count);
            Assert.IsType<MainPage>(Host.Page);
        }

        [Fact]
        public void EditingTheContentKeepsTheTitleAndCancelLeavesTheTemplate()
        {
            Start();
            Message message = App.ViewModel.Messages[1];
            Host.ClickContextMenu(Find<ListBox>("MessageListBox"), 1, "Edit");
            Assert.Equal(message.Title, Find<TextBox>("titleBox").Text);
            Assert.Equal(message.Content, Find<TextBox>("contentBox").Text);

            Host.Type(Find<TextBox>("contentBox"), "Changed");
            Host.ClickAppBar(AppResources.AppBar_Save);
            // Only the content was retyped, so the title stays the default one.
            Assert.Equal(AppResources.DefaultMessage1_Title, message.Title);
            Assert.Equal("Changed", message.Content);

            Host.ClickContextMenu(Find<ListBox>("MessageListBox"), 1, "Edit");
            Host.Type(Find<TextBox>("titleBox"), "Not kept");
            Host.ClickAppBar(AppResources.AppBar_Cancel);
            Assert.Equal(AppResources.DefaultMessage1_Title, message.Title);
            Assert.Equal(5, App.ViewModel.Messages.Count);

            // Leaving the app mid-edit and coming back still edits the template, adding none.
            Host.ClickContextMenu(Find<ListBox>("MessageListBox"), 1, "Edit");
            // Deactivating in the middle of an edit and returning keeps the page in edit mode, so
            // saving updates the template instead of adding a sixth.
            Host.Deactivate();
            Host.ReturnToApp();
            Host.ClickAppBar(AppResources.AppBar_Save);
            Assert.Equal(5, App.ViewModel.Messages.Count);
        }

        [Fact]
        public void SettingsMaskTheInputOnLeavingTheBoxAndOnSave()
        {
            Start();
            Host.Tap(Find<Button>("settingsButton"));
            TextBox box = Find<TextBox>("NumRecipientsBox");
            // 99 is the value shown when nothing has been saved yet.
            Assert.Equal("99", box.Text);

            // Each pair is the typed text and the text left after leaving the box. Dots and minus
            // signs are dropped (1.5 becomes 15, -7 becomes 7), and values above 100 become 100. A
            // leading zero, empty input, commas, letters or a bare -0 fall back to 99.
            string[][] cases = { new[] { "1.5", "15" }, new[] { "-7", "7" }, new[] { "250", "100" }, new[] { "07", "99" },
                new[] { "", "99" }, new[] { "1,0,0", "99" }, new[] { "-0", "99" }, new[] { "1a", "99" } };
            foreach (string[] masked in cases)
            {
                Host.Type(box, masked[0]);
                Host.LeaveTextBox();
                Assert.Equal(masked[1], box.Text);
            }

            // The trailing dot is also dropped on save, giving 2.
            Host.Type(box, "2.");
            Host.ClickAppBar(AppResources.AppBar_Save);
            Assert.Equal(2, App.ViewModel.MaxRecipients);
            Assert.IsType<MainPage>(Host.Page);
        }

        [Fact]
        public void SavedMaximumDrivesTheSmsSplit()
        {
            Start();
            Host.Trial = false;
            Host.Tap(Find<Button>("settingsButton"));
            // A maximum of one splits the two members of the all-contacts group who have a number
            // into two parts.
            Host.Type(Find<TextBox>("NumRecipientsBox"), "1");
            Host.ClickAppBar(AppResources.AppBar_Save);
            Host.Answers.Enqueue(MessageBoxResult.OK);

            Host.Pick(Find<ListBox>("GroupListBox"), 0);

            // The confirmation gives the number of parts, 2, between its two text pieces.
            Assert.Equal(AppResources.MessageBox_DividedTasks_Titel + ": " + AppResources.MessageBox_DividedTasks_Message1 + " 2 " + AppResources.MessageBox_DividedTasks_Message2, LastMessageBox());
            // Only the first part is composed until the user returns to the app.
            Assert.Equal("+49 170 1111111;", Assert.Single(Host.Shown.OfType<SmsComposeTask>()).To);
        }
    }
}
