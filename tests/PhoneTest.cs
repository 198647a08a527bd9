using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using PhoneStandIn;
using Xunit;

// The app keeps static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace groupSMS.Tests
{
    /// <summary>
    /// Each test starts on a new stand-in phone with its own storage folder and a new app process.
    /// </summary>
    public abstract class PhoneTest
    {
        protected readonly StringWriter Output = new StringWriter();

        protected PhoneTest()
        {
            Environment.SetEnvironmentVariable("PHONE_ISOLATED_STORAGE", Path.Combine(Path.GetTempPath(), "groupSMS-tests", Guid.NewGuid().ToString()));
            Host.Reset();
            NewProcess();
            Console.SetOut(Output);
        }

        /// <summary>
        /// The app's static fields as a new process has them.
        /// </summary>
        protected static void NewProcess()
        {
            typeof(App).GetField("viewModel", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            typeof(App).GetField("groupViewModel", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        /// <summary>
        /// Fills the address book with three contacts (Carla has no number, Ben two numbers and two
        /// e-mails), creates the app and launches it as the example does.
        /// </summary>
        protected static void Start()
        {
            Host.AddContact("Carla Diaz", new string[0], new[] { "carla@mail.example" });
            Host.AddContact("Anna Berg", new[] { "+49 170 1111111" }, new[] { "anna@mail.example" });
            Host.AddContact("Ben Cole", new[] { "+49 170 2222222", "+49 30 2222222" }, new[] { "ben@mail.example", "ben.cole@mail.example" });
            Relaunch();
        }

        protected static void Relaunch()
        {
            new App();
            Host.Launch();
        }

        protected static T Find<T>(string name) where T : FrameworkElement
        {
            return Host.Find<T>(name);
        }

        protected static T Last<T>()
        {
            return Host.Shown.OfType<T>().LastOrDefault();
        }

        protected static string LastMessageBox()
        {
            return Host.Shown.OfType<string>().LastOrDefault();
        }
    }
}
