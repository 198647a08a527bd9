/*
 * Exposes one static AppResources instance, shared by every LocalizedStrings object, as a property
 * for binding localized strings.
 */
using groupSMS;

namespace groupSMS
{
    public class LocalizedStrings
    {
       
        static AppResources localizedResources = new AppResources() ;

        public LocalizedStrings()
        {
            
        }

        public AppResources LocalizedResources { get { return localizedResources; } }
    }
}
