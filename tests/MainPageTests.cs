/*
 * Checks the main page: how tapping a template marks it, and how tapping a group sends in trial
 * and licensed modes. It also covers how a large group is split into parts, the switch between SMS
 * and e-mail, the deletion prompts and the info buttons. Message boxes are answered from
 * Host.Answers in the order they were queued. Every launched task and message box text lands in
 * Host.Shown, which the assertions read back with Last or OfType. The trial test sets nothing and
 * gets the buy prompt, so tests that must reach a compose screen set Host.Trial to false first.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Coding4Fun.Phone.Controls;
using Microsoft.Phone.Tasks;
using PhoneStandIn;
using Xunit;

namespace groupSMS.Tests
{
    /// <summary>
    /// The main page: picking a template, sending to a group, deleting, the info buttons.
    /// </summary>
    public class MainPageTests : PhoneTest
    {
        private static ListBox Messages
        {
            get { return Find<ListBox>("MessageListBox"); }
        }

        private static ListBox Groups
        {
            get { return Find<ListBox>("GroupListBox"); }
        }

        private static Brush Theme(string key)
        {
            return (Brush)Application.Current.Resources[key];
        }

        /// <summary>
        /// A picked row is drawn inverted: its background takes the foreground brush and its first
        /// TextBlock takes the background brush, and both must hold for the row to count as
        /// highlighted.
        /// </summary>
        private static bool Highlighted(int index)
        {
            ListBoxItem item = (ListBoxItem)Messages.ItemContainerGenerator.ContainerFromIndex(index);
            TextBlock title = new HelperClass().FindDescendant<TextBlock>(item);
            return item.Background == Theme("PhoneForegroundBrush") && title.Foreground == Theme("PhoneBackgroundBrush");
        }

        [Fact]
        public void TappingATemplateHighlightsItTappingAgainClearsItAndAnotherMovesIt()
        {
            Start();

            Host.Pick(Messages, 1);
            Assert.True(Highlighted(1));
            // The pick is shown by the colours, not by the ListBox selection, which is cleared so
            // the same row can be tapped again.
            Assert.Equal(-1, Messages.SelectedIndex);

            Host.Pick(Messages, 3);
            Assert.False(Highlighted(1));
            // Moving the pick resets the old row's background to the transparent brush.
            Assert.Equal(Theme("TransparentBrush"), ((ListBoxItem)Messages.ItemContainerGenerator.ContainerFromIndex(1)).Background);
            Assert.True(Highlighted(3));

            Host.Pick(Messages, 3);
            Assert.False(Highlighted(3));
            // Tapping the picked row again unpicks it, and its title returns to the normal
            // foreground brush.
            Assert.Equal(Theme("PhoneForegroundBrush"), new HelperClass().FindDescendant<TextBlock>(Messages.ItemContainerGenerator.ContainerFromIndex(3)).Foreground);
        }

        [Fact]
        public void InTrialTappingAGroupShowsTheBuyPromptAndSendsNothing()
        {
            Start();
            // OK is queued for the buy prompt that the trial shows instead of sending.
            Host.Answers.Enqueue(MessageBoxResult.OK);

            Host.Pick(Groups, 0);

            Assert.Equal(AppResources.TrialModelMessage_Topic + ": " + AppResources.TrialModelMessage_Content, LastMessageBox());
            // Confirming opens the store page for the app, and no SMS is composed.
            Assert.Equal(MarketplaceContentType.Applications, Last<MarketplaceDetailTask>().ContentType);
            Assert.Empty(Host.Shown.OfType<SmsComposeTask>());

            Host.ReturnToApp();
            // No answer is queued for this second prompt, so no further store page opens and still
            // nothing is sent.
            Host.Pick(Groups, 0);
            Assert.Single(Host.Shown.OfType<MarketplaceDetailTask>());
            Assert.Empty(Host.Shown.OfType<SmsComposeTask>());
        }

        [Fact]
        public void LicensedTappingAGroupComposesOneSmsWithThePickedTemplate()
        {
            Start();
            Host.Trial = false;

            Host.Pick(Messages, 1);
            Host.Pick(Groups, 0);

            SmsComposeTask sms = Assert.Single(Host.Shown.OfType<SmsComposeTask>());
            // Carla has no number and is left out; Anna's number and then Ben's first number each
            // end with a semicolon.
            Assert.Equal("+49 170 1111111;+49 170 2222222;", sms.To);
            Assert.Equal(AppResources.DefaultMessage1_Content, sms.Body);
            // The group list's selection is cleared after sending so the same group can be tapped
            // again.
            Assert.Equal(-1, Groups.SelectedIndex);

            // The picked template is edited before the next send: its new text goes out.
            Host.ReturnToApp();
            // Editing the picked template keeps it picked, and the next send uses its saved text.
            Host.ClickContextMenu(Messages, 1, "Edit");
            Host.Type(Find<TextBox>("contentBox"), "Changed");
            Host.ClickAppBar(AppResources.AppBar_Save);
            Host.Pick(Groups, 0);
            Assert.Equal("Changed", Last<SmsComposeTask>().Body);
        }

        [Fact]
        public void AboveMaxRecipientsEachPartIsComposedAsTheUserReturns()
        {
            Start();
            Host.Trial = false;
            // With one recipient per part, the two numbers need two parts; OK answers the single
            // confirmation.
            App.ViewModel.MaxRecipients = 1;
            Host.Answers.Enqueue(MessageBoxResult.OK);

            Host.Pick(Groups, 0);
            Assert.Equal("+49 170 1111111;", Last<SmsComposeTask>().To);
            // Each return to the app composes the next part; the second return finds none left.
            Host.ReturnToApp();
            Assert.Equal("+49 170 2222222;", Last<SmsComposeTask>().To);
            Host.ReturnToApp();

            Assert.Equal(2, Host.Shown.OfType<SmsComposeTask>().Count());
            // Only the split confirmation was shown, and the split flag is cleared after the last
            // part.
            Assert.Single(Host.Shown.OfType<string>());
            Assert.False(App.ViewModel.SplittedMessage);
        }

        [Fact]
        public void CancellingTheSplitComposesNothing()
        {
            Start();
            Host.Trial = false;
            App.ViewModel.MaxRecipients = 1;
            // Cancel declines the split, and a later deactivate and return must not compose
            // anything.
            Host.Answers.Enqueue(MessageBoxResult.Cancel);

            Host.Pick(Groups, 0);
            Host.Deactivate();
            Host.ReturnToApp();

            Assert.Empty(Host.Shown.OfType<SmsComposeTask>());
        }

        [Fact]
        public void AfterSwitchingToEmailTappingAGroupComposesOneEmail()
        {
            Start();
            Host.Trial = false;
            // Template 0 is picked so its title becomes the e-mail subject.
            Host.Pick(Messages, 0);

            // The round button toggles the message type; after the tap, the e-mail button is the
            // visible one.
            Host.Tap(Find<RoundButton>("messageTypeSMSButton"));
            Assert.Equal(Visibility.Visible, Find<RoundButton>("messageTypeEmailButton").Visibility);
            Host.Pick(Groups, 0);

            EmailComposeTask email = Assert.Single(Host.Shown.OfType<EmailComposeTask>());
            // All three contacts have an address; they are listed in address book order, each
            // followed by a semicolon.
            Assert.Equal("carla@mail.example;anna@mail.example;ben@mail.example;", email.To);
            Assert.Equal(AppResources.DefaultMessage0_Title, email.Subject);
            Assert.Equal(AppResources.DefaultMessage0_Content, email.Body);

            Host.ReturnToApp();
            // Tapping the e-mail button switches back, so the next send is an SMS again.
            Host.Tap(Find<RoundButton>("messageTypeEmailButton"));
            Host.Pick(Groups, 0);
            Assert.Single(Host.Shown.OfType<SmsComposeTask>());
        }

        [Fact]
        public void DeletingAGroupAsksFirstAndCancelKeepsIt()
        {
            Start();

            // Cancel on the confirmation keeps the group; OK on the second try removes the group
            // and its row.
            Host.Answers.Enqueue(MessageBoxResult.Cancel);
            Host.ClickContextMenu(Groups, 0, "Delete");
            Assert.Single(App.ViewModel.Groups);
            Assert.Equal(AppResources.DeleteGroupMessage_Topic + ": " + AppResources.DeleteGroupMessage_Content, LastMessageBox());

            Host.Answers.Enqueue(MessageBoxResult.OK);
            Host.ClickContextMenu(Groups, 0, "Delete");
            Assert.Empty(App.ViewModel.Groups);
            Assert.DoesNotContain("  Contacts", Host.Screen());
        }

        [Fact]
        public void DeletingATemplateAsksFirst()
        {
            Start();

            Host.Answers.Enqueue(MessageBoxResult.Cancel);
            Host.ClickContextMenu(Messages, 2, "Delete");
            // Five default templates: Cancel keeps all of them, and OK then removes the third.
            Assert.Equal(5, App.ViewModel.Messages.Count);

            Host.Answers.Enqueue(MessageBoxResult.OK);
            Host.ClickContextMenu(Messages, 2, "Delete");
            Assert.Equal(4, App.ViewModel.Messages.Count);
            Assert.DoesNotContain(App.ViewModel.Messages, m => m.Title == AppResources.DefaultMessage2_Title);

            // A row above the picked template is deleted: tapping the row now in its old place
            // picks that row.
            Host.Pick(Messages, 1);
            Host.Answers.Enqueue(MessageBoxResult.OK);
            // Deleting row 0 moves the picked template from row 1 to row 0, so the next tap on row
            // 1 must pick the row now there rather than unpick.
            Host.ClickContextMenu(Messages, 0, "Delete");
            Host.Pick(Messages, 1);
            Assert.True(Highlighted(1));
            Assert.False(Highlighted(0));

            // The last template is picked and a row above it deleted: picking another still works.
            Host.Pick(Messages, 2);
            Host.Answers.Enqueue(MessageBoxResult.OK);
            // With three rows left and the last one picked, this delete leaves two rows with the
            // pick at row 1, and tapping row 0 must still move the highlight.
            Host.ClickContextMenu(Messages, 0, "Delete");
            Host.Pick(Messages, 0);
            Assert.True(Highlighted(0));

            // Deleting the picked template drops the pick: its text is not sent.
            Host.Trial = false;
            Host.Answers.Enqueue(MessageBoxResult.OK);
            // Row 0 is now the picked template, so deleting it leaves no pick and the SMS goes out
            // with an empty body.
            Host.ClickContextMenu(Messages, 0, "Delete");
            Host.Pick(Groups, 0);
            Assert.Equal("", Last<SmsComposeTask>().Body);
        }

        [Fact]
        public void InfoButtonsComposeMailsOpenTheReviewAndTheSettings()
        {
            Start();

            Host.Tap(Find<Button>("recommendButton"));
            Assert.Equal(AppResources.Recommend_Subject, Last<EmailComposeTask>().Subject);
            Assert.Equal(AppResources.Recommend_Text, Last<EmailComposeTask>().Body);
            Host.ReturnToApp();
            Host.Tap(Find<Button>("feedbackButton"));
            // The feedback mail goes to a fixed address.
            Assert.Equal("feedback@mail.example", Last<EmailComposeTask>().To);
            Host.ReturnToApp();
            Host.Tap(Find<Button>("reviewButton"));
            Host.ReturnToApp();
            Host.Tap(Find<Button>("logoButton"));
            Host.ReturnToApp();
            // The review button and the logo both open the review task.
            Assert.Equal(2, Host.Shown.OfType<MarketplaceReviewTask>().Count());

            Host.Tap(Find<Button>("settingsButton"));
            Assert.IsType<Settings>(Host.Page);
        }
    }
}
