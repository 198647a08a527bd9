/*
 * Calls MainViewModel, GroupViewModel and Message directly, without opening pages. The tests read
 * the compose tasks and message boxes these leave in Host.Shown. Group builds a GroupViewModel
 * whose contacts carry only the given numbers, so each test controls exactly which numbers a send
 * can use. Answers for split confirmations are queued on Host.Answers before sending.
 */
using System.Linq;
using System.Windows;
using Microsoft.Phone.Tasks;
using PhoneStandIn;
using Xunit;

namespace groupSMS.Tests
{
    /// <summary>
    /// The rules that sending rests on, in MainViewModel, GroupViewModel and Message, through the
    /// stand-in's launchers.
    /// </summary>
    public class RulesTests : PhoneTest
    {
        /// <summary>
        /// Each contact is named "n" plus its number and has an empty e-mail; an empty string gives
        /// a member with no number.
        /// </summary>
        private static GroupViewModel Group(params string[] numbers)
        {
            GroupViewModel group = new GroupViewModel();
            foreach (string number in numbers)
                group.AddContact(new Contact { Name = "n" + number, Number = number, Email = "" });
            return group;
        }

        [Fact]
        public void SmsGoesToTheNumbersJoinedBySemicolonsLeavingOutContactsWithoutOne()
        {
            new MainViewModel().SendSMS(Group("1", "", "3"), "Title", "Hello");

            SmsComposeTask sms = Assert.Single(Host.Shown.OfType<SmsComposeTask>());
            // The empty number is skipped and every kept number ends with a semicolon, giving
            // "1;3;".
            Assert.Equal("1;3;", sms.To);
            Assert.Equal("Hello", sms.Body);
        }

        [Fact]
        public void GroupWithoutNumbersStillOpensTheComposeScreen()
        {
            // Even with no number at all, the compose task is shown with an empty recipient line.
            new MainViewModel().SendSMS(Group("", ""), "", "");

            Assert.Equal("", Assert.Single(Host.Shown.OfType<SmsComposeTask>()).To);
        }

        [Fact]
        public void AboveMaxRecipientsTheListIsSplitConfirmedOnceAndSentPartByPart()
        {
            MainViewModel model = new MainViewModel();
            model.MaxRecipients = 2;
            Host.Answers.Enqueue(MessageBoxResult.OK);

            // Five numbers at two per part give three parts; SendSMS composes the first one and
            // sets the split flag.
            model.SendSMS(Group("1", "2", "3", "4", "5"), "", "Hi");
            Assert.True(model.SplittedMessage);
            // The first two calls compose parts two and three; the third finds nothing left and
            // clears the flag.
            model.SendingSplittedMessage();
            model.SendingSplittedMessage();
            model.SendingSplittedMessage();

            Assert.Equal(new[] { "1;2;", "3;4;", "5;" }, Host.Shown.OfType<SmsComposeTask>().Select(s => s.To));
            Assert.Single(Host.Shown.OfType<string>());
            Assert.False(model.SplittedMessage);
        }

        [Fact]
        public void PartOver1670CharactersIsSplitByLengthOnANumbersEnd()
        {
            MainViewModel model = new MainViewModel();
            model.MaxRecipients = 100;
            // Each number is 19 characters, 20 with its semicolon, so 100 of them take 2000
            // characters. The count fits one part but the length does not, so the list splits in
            // two, with at most 83 numbers fitting under 1670.
            string[] numbers = Enumerable.Range(0, 100).Select(i => "+49 170 12345" + i.ToString("000000")).ToArray();
            Host.Answers.Enqueue(MessageBoxResult.OK);

            model.SendSMS(Group(numbers), "", "Hi");
            model.SendingSplittedMessage();

            string[] parts = Host.Shown.OfType<SmsComposeTask>().Select(s => s.To).ToArray();
            Assert.Equal(2, parts.Length);
            Assert.All(parts, part => Assert.True(part.Length <= 1670 && part.EndsWith(";")));
            // Joined back together, the parts give the full list in order, so no number is lost or
            // cut.
            Assert.Equal(string.Join(";", numbers) + ";", parts[0] + parts[1]);
        }

        [Fact]
        public void EmailGoesToAllAddressesWithTheSubject()
        {
            GroupViewModel group = Group("1", "2");
            group.Contacts[0].Email = "a@mail.example";
            group.AddContact(new Contact { Name = "c", Number = "", Email = "c@mail.example" });

            new MainViewModel().SendEmail(group, "Title", "Text");

            EmailComposeTask email = Assert.Single(Host.Shown.OfType<EmailComposeTask>());
            Assert.Equal("a@mail.example;c@mail.example;", email.To);
            Assert.Equal("Title", email.Subject);
            Assert.Equal("Text", email.Body);
        }

        [Fact]
        public void MemberCountTextFollowsAddAndRemove()
        {
            GroupViewModel group = Group("1", "2", "3");
            // Three members less one gives "2 persons".
            group.RemoveContact(group.Contacts[0]);

            Assert.Equal("2 persons", group.NumberContacts);
        }

        [Fact]
        public void HeadlineIsTheFirstLineCutTo30Characters()
        {
            Message message = new Message();
            message.Content = "Short first line\rsecond line";
            Assert.Equal("Short first line", message.HeadLine);
            message.Content = "A first line that is longer than thirty characters";
            // There is no line break here, so only the 30-character cut applies.
            Assert.Equal("A first line that is longer th", message.HeadLine);
        }

        [Fact]
        public void MaxRecipientsStaysWithin1To100AndSessionsWrapAt750()
        {
            MainViewModel model = new MainViewModel();
            // Values are clamped to 1..100: 250 reads back as 100, -5 as 1, and 42 stays
            // unchanged.
            model.MaxRecipients = 250;
            Assert.Equal(100, model.MaxRecipients);
            model.MaxRecipients = -5;
            Assert.Equal(1, model.MaxRecipients);
            model.MaxRecipients = 42;
            Assert.Equal(42, model.MaxRecipients);
            model.Sessions = 749;
            // The session counter wraps, so 749 plus one becomes 0.
            model.Sessions++;
            Assert.Equal(0, model.Sessions);
        }
    }
}
