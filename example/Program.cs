using System;
using PhoneStandIn;

namespace groupSMS.Example
{
    /// <summary>
    /// The start: does the phone's part. Fills the stand-in phone's address book from the file
    /// named on the command line (one contact a line: name;numbers;e-mails), launches the app on
    /// its first page, prints the screen and closes the app, which saves its data.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length > 0)
                Host.LoadAddressBook(args[0]);
            new App();
            Host.Launch();
            Console.Write(Host.Screen());
            Console.WriteLine("sessions: " + App.ViewModel.Sessions);
            Host.Close();
        }
    }
}
