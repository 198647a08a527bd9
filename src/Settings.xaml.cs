/*
 * Lets the user view and change the maximum number of recipients per SMS kept in App.ViewModel.
 * The text box is filled from MaxRecipients when the page is shown and is cleaned by
 * MaskNumericInput when it loses focus. When Save is tapped the text is cleaned again and stored,
 * the value is logged if flurryLogging is on, and the page navigates back.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Shell;
using System.Windows.Controls;

namespace groupSMS
{
    public partial class Settings : PhoneApplicationPage
    {
        public Settings()
        {
            InitializeComponent();
            BuildApplicationBar();
        }

        // builds the application bar, colors and button symbols are default windows phone
        private void BuildApplicationBar()
        {
            ApplicationBar = new ApplicationBar();

            ApplicationBarIconButton AppBarSaveButton = new ApplicationBarIconButton(new Uri("/Images/appbar.save.rest.png", UriKind.Relative));
            AppBarSaveButton.Text = AppResources.AppBar_Save;
            ApplicationBar.Buttons.Add(AppBarSaveButton);
            AppBarSaveButton.Click += new EventHandler(AppBar_Save_Click);
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Runs each time the page is shown, replacing whatever the box held with the stored
            // value.
            NumRecipientsBox.Text = App.ViewModel.MaxRecipients.ToString();
        }

        private void AppBar_Save_Click(object sender, EventArgs e)
        {
            // MaskNumericInput returns only "99", "1", "100" or a number from 1 to 100, so
            // Convert.ToInt32 gets a valid number here; the MaxRecipients setter clamps to 1..100
            // as well.
            App.ViewModel.MaxRecipients = System.Convert.ToInt32(MaskNumericInput(NumRecipientsBox.Text));
            if (App.flurryLogging)
            {
                System.Collections.Generic.List<FlurryWP7SDK.Models.Parameter> eventParams = new System.Collections.Generic.List<FlurryWP7SDK.Models.Parameter>();
                eventParams.Add(new FlurryWP7SDK.Models.Parameter("#", MaskNumericInput(NumRecipientsBox.Text)));
                FlurryWP7SDK.Api.LogEvent("MaxRecipients changed", eventParams);
            }
            NavigationService.GoBack();
        }

        /// <summary>
        /// Selecting the whole text on focus lets a newly typed number replace the old one instead
        /// of being appended to it.
        /// </summary>
        private void NumRecipientsBox_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).SelectionStart = 0;
            (sender as TextBox).SelectionLength = (sender as TextBox).Text.Length;
        }
        private void NumRecipientsBox_LostFocus(object sender, RoutedEventArgs e)
        {
            NumRecipientsBox.Text = MaskNumericInput(NumRecipientsBox.Text);
        }

        /// <summary>
        /// Removes unwanted input, makes sure the limit is not exceeded and removes e-notation.
        /// </summary>
        /// <param name="input">The users' input.</param>
        /// <returns>A masked string that is safe to use.</returns>
        private string MaskNumericInput(string input)
        {
            // The minus sign is stripped rather than rejected, so "-7" becomes 7 instead of being
            // clamped to 1.
            string[] replaceArray = {".", ",", "-"};
            string output = "99";
            // input longer than three characters falls back to the default
            if (input.Length > 3)
            {
                // The length test runs before symbols are removed, so "1.50" (four characters)
                // yields "99" rather than 150 clamped to 100.
                return output;
            }
            // remove unwanted symbols
            for (int i = 0; i < replaceArray.Length; i++)
            {
                input = input.Replace(replaceArray[i], "");
            }
            // check if the input makes sense
            int tempNumber;
            // Empty text, a leading zero such as "0" or "050", and anything int.TryParse rejects
            // fall back to "99"; a signed entry such as "+0" still parses to 0 and becomes "1"
            // below.
            if (input != "" && !(input.StartsWith("0")) && int.TryParse(input, out tempNumber))
            {
                if (tempNumber <= 0)
                {
                    output = "1";
                }
                else if (tempNumber > 100)
                {
                    output = "100";
                }
                else
                {
                    output = tempNumber.ToString();
                }
            }
            else
            {
                output = "99";
            }
            return output;
        }
    }
}
