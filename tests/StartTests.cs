/*
 * Launches the app through the Host and checks the first-run data, saving on close, and restoring
 * on the next launch or after tombstoning. It also covers the review prompt, navigation to help,
 * the string resources and the image brush converter. NewProcess clears the app's static view
 * models, so a following new App or Relaunch starts from empty static state.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Tasks;
using PhoneStandIn;
using Xunit;

namespace groupSMS.Tests
{
    /// <summary>
    /// Start, save and restore, the review prompt, the help page, the strings and the converter.
    /// </summary>
    public class StartTests : PhoneTest
    {
        [Fact]
        public void FirstRunShowsTheFiveTemplatesAndTheAllContactsGroup()
        {
            Start();

            Assert.IsType<MainPage>(Host.Page);
            // Output collects console text, where the session start line is written on launch.
            Assert.Contains("Flurry: session started", Output.ToString());
            string screen = Host.Screen();
            foreach (Message message in App.ViewModel.Messages)
                Assert.Contains("  " + message.Title + Environment.NewLine, screen);
            Assert.Equal(5, App.ViewModel.Messages.Count);
            GroupViewModel all = Assert.Single(App.ViewModel.Groups);
            Assert.Equal("Contacts", all.GroupName);
            Assert.Equal("3 persons", all.NumberContacts);
            // The first launch counts as session one.
            Assert.Equal(1, App.ViewModel.Sessions);
        }

        [Fact]
        public void ClosingSavesAndTheNextLaunchRestoresOnceAndClearsTheSplitFlag()
        {
            Start();
            // The split flag is set before closing to check that it does not carry into the next
            // launch.
            App.ViewModel.SplittedMessage = true;
            Host.Close();

            NewProcess();
            Host.Reset();
            Relaunch();

            // One group and five templates mean the stored data is loaded once and not added on
            // top of the defaults.
            Assert.Single(App.ViewModel.Groups);
            Assert.Equal(5, App.ViewModel.Messages.Count);
            Assert.Equal("+49 170 1111111", App.ViewModel.Groups[0].Contacts.Single(c => c.Name == "Anna Berg").Number);
            Assert.Equal(2, App.ViewModel.Sessions);
            Assert.False(App.ViewModel.SplittedMessage);
        }

        [Fact]
        public void DeactivationSavesTheGroupBeingBuiltAndActivationAfterTombstoningRestoresIt()
        {
            Start();
            Host.Tap(Find<Button>("newGroupButton"));
            Host.Type(Find<TextBox>("GroupNameBox"), "Climbing");
            Host.Deactivate();

            // Tombstoning ends the process; a new App then reactivates from what was saved on
            // deactivation.
            Host.Tombstone();
            NewProcess();
            new App();
            Host.Reactivate();

            Assert.Equal("Climbing", App.GroupViewModel.GroupName);
            // The group being built is restored but not yet added, so the list still holds only
            // the all-contacts group.
            Assert.Equal("Contacts", Assert.Single(App.ViewModel.Groups).GroupName);
            Assert.IsType<Group>(Host.Page);
        }

        [Fact]
        public void FifthSessionAsksForAReviewAndOkOpensTheMarketplaceReview()
        {
            Start();
            // Four saved sessions make the next launch the one that asks for a review, and OK is
            // queued to accept it.
            App.ViewModel.Sessions = 4;
            Host.Close();
            NewProcess();
            Host.Answers.Enqueue(MessageBoxResult.OK);

            Relaunch();

            Assert.Equal(AppResources.MVM_MessageBox_Review_Topic + ": " + AppResources.MVM_MessageBox_Review_Content, LastMessageBox());
            Assert.NotNull(Last<MarketplaceReviewTask>());
            // The count reads 6 after this launch.
            Assert.Equal(6, App.ViewModel.Sessions);
        }

        [Fact]
        public void HelpPageOpensByItsUri()
        {
            Start();

            Host.Page.NavigationService.Navigate(new Uri("/Help.xaml", UriKind.Relative));

            Assert.IsType<Help>(Host.Page);
            Assert.Contains("help", Host.Screen());
        }

        [Fact]
        public void EveryStringResolvesAndTheConverterGivesABrushOfItsImage()
        {
            foreach (PropertyInfo property in typeof(AppResources).GetProperties().Where(p => p.PropertyType == typeof(string)))
                Assert.NotNull(property.GetValue(null, null));
            // The message format has two placeholders.
            Assert.Equal("'{0}' has been sent to {1}", AppResources.Message_MessageContent);

            BitmapImage image = new BitmapImage();
            ImageBrush brush = (ImageBrush)new ImageBrushConverter().Convert(image, typeof(Brush), null, null);
            // The converter puts the given image object itself into the brush.
            Assert.Same(image, brush.ImageSource);
        }
    }
}
