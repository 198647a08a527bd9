// Stand-in of the phone's launchers, choosers and licence (Microsoft.Phone.Tasks and
// Microsoft.Phone.Marketplace): Show() writes what the phone's screen would show and leaves the
// app. Not the real runtime.
using System;
using PhoneStandIn;

namespace Microsoft.Phone.Tasks
{
    public sealed class SmsComposeTask
    {
        public string To { get; set; }

        public string Body { get; set; }

        public void Show()
        {
            Host.Show(this, "SMS", "To: " + To, "Body: " + Body);
            Host.LeaveLater();
        }
    }

    public sealed class EmailComposeTask
    {
        public string To { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public void Show()
        {
            Host.Show(this, "E-mail", "To: " + To, "Subject: " + Subject, "Body: " + Body);
            Host.LeaveLater();
        }
    }

    public sealed class MarketplaceReviewTask
    {
        public void Show()
        {
            Host.Show(this, "Marketplace review", "Review this app");
            Host.LeaveLater();
        }
    }

    public enum MarketplaceContentType
    {
        Applications
    }

    public sealed class MarketplaceDetailTask
    {
        public MarketplaceContentType ContentType { get; set; }

        public string ContentIdentifier { get; set; }

        public void Show()
        {
            Host.Show(this, "Marketplace", ContentType + ": " + ContentIdentifier);
            Host.LeaveLater();
        }
    }

    public enum TaskResult
    {
        OK,
        Cancel
    }

    public class TaskEventArgs : EventArgs
    {
        public TaskResult TaskResult { get; internal set; }
    }

    public class PhoneNumberResult : TaskEventArgs
    {
        public string PhoneNumber { get; internal set; }
    }

    /// <summary>
    /// Completes, when the app is returned to, with the number that the user picked or a cancel.
    /// </summary>
    public sealed class PhoneNumberChooserTask
    {
        public event EventHandler<PhoneNumberResult> Completed;

        public void Show()
        {
            Host.Show(this, "Choose a phone number");
            Host.Chooser = this;
            Host.LeaveLater();
        }

        internal void Complete(string phoneNumber)
        {
            PhoneNumberResult result = new PhoneNumberResult();
            result.TaskResult = phoneNumber != null ? TaskResult.OK : TaskResult.Cancel;
            result.PhoneNumber = phoneNumber;
            if (Completed != null)
                Completed(this, result);
        }
    }
}

namespace Microsoft.Phone.Marketplace
{
    /// <summary>
    /// Answers trial, unpaid; only a test's own call (Host.Trial) may set it to paid.
    /// </summary>
    public sealed class LicenseInformation
    {
        public bool IsTrial()
        {
            return Host.Trial;
        }
    }
}
