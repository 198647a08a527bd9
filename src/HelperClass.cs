using System.Windows;
using Microsoft.Phone.UserData;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Shell;

namespace groupSMS
{
    /// <summary>
    /// Holds no state or members; constructing it has no effect.
    /// </summary>
    public class HelperClass
    {
        public HelperClass()
        {
        }
    }
}
