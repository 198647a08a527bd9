/*
 * Image picker page that records the user's choice of group picture and returns to the previous
 * page. Each of the sixteen click handlers does the same two steps with a different root-relative
 * path to a PNG under /Images/GroupImages. It writes that path to ImagePath on the shared
 * App.GroupViewModel, then calls NavigationService.GoBack. The chosen path is kept on
 * App.GroupViewModel rather than on this page, so it is still there after this page is left. The
 * page passes nothing back through navigation itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace groupSMS
{
    public partial class Images : PhoneApplicationPage
    {
        public Images()
        {
            // Builds the page's controls from its XAML.
            InitializeComponent();
        }

        private void imageButton1_Click(object sender, RoutedEventArgs e)
        {
            // The path is stored before GoBack, so ImagePath already holds it when the previous
            // page comes back into view.
            App.GroupViewModel.ImagePath = "/Images/GroupImages/Group_99x.png";
            // GoBack pops this page off the back stack. It expects a page to return to, which
            // holds when this page was opened by navigating from another one.
            NavigationService.GoBack();
        }

        private void imageButton2_Click(object sender, RoutedEventArgs e)
        {
            App.GroupViewModel.ImagePath = "/Images/GroupImages/House_99x.png";
            NavigationService.GoBack();
        }

        private void imageButton3_Click(object sender, RoutedEventArgs e)
        {
            App.GroupViewModel.ImagePath = "/Images/GroupImages/University_99x.png";
            NavigationService.GoBack();
        }

        private void imageButton4_Click(object sender, RoutedEventArgs e)
        {
            App.GroupViewModel.ImagePath = "/Images/GroupImages/Graduate_99x.png";
            NavigationService.GoBack();
        }

        private void imageButton5_Click(object sender, RoutedEventArgs e)
        {
            // Only the path string changes from handler to handler; the order of the two steps
            // stays the same.
            App.GroupViewModel.ImagePath = "/Images/GroupImages/Cowboys_99x.png";
            NavigationService.GoBack();
        }

        private void imageButton6_Click(object sender, RoutedEventArgs e)
        {
            App.GroupViewModel.ImagePath = "/Images/GroupImages/Football_99x.png";
            NavigationService.GoBack();
        }

        private void imageButton7_Click(object sender, RoutedEventArgs e)
        {
            App.GroupViewModel.ImagePath = "/Images/GroupImages/Doctor_99x.png";
            NavigationService.GoBack();
        }

        private void imageButton8_Click(object sender, RoutedEventArgs e)
        {
            App.GroupViewModel.ImagePath = "/Images/GroupImages/Heart_99x.png";
            NavigationService.GoBack();
        }

        private void imageButton9_Click(object sender, RoutedEventArgs e)
        {
            App.GroupViewModel.ImagePath = "/Images/GroupImages/Business_99x.png";
            NavigationService.GoBack();
        }

        private void imageButton10_Click(object sender, RoutedEventArgs e)
        {
            App.GroupViewModel.ImagePath = "/Images/GroupImages/Waiter_99x.png";
            NavigationService.GoBack();
        }

        private void imageButton11_Click(object sender, RoutedEventArgs e)
        {
            App.GroupViewModel.ImagePath = "/Images/GroupImages/Dj_99x.png";
            NavigationService.GoBack();
        }

        private void imageButton12_Click(object sender, RoutedEventArgs e)
        {
            App.GroupViewModel.ImagePath = "/Images/GroupImages/King_99x.png";
            NavigationService.GoBack();
        }

        private void imageButton13_Click(object sender, RoutedEventArgs e)
        {
            App.GroupViewModel.ImagePath = "/Images/GroupImages/Ninjas_99x.png";
            NavigationService.GoBack();
        }

        private void imageButton14_Click(object sender, RoutedEventArgs e)
        {
            App.GroupViewModel.ImagePath = "/Images/GroupImages/Mikey_99x.png";
            NavigationService.GoBack();
        }

        private void imageButton15_Click(object sender, RoutedEventArgs e)
        {
            App.GroupViewModel.ImagePath = "/Images/GroupImages/Cook_99x.png";
            NavigationService.GoBack();
        }

        private void imageButton16_Click(object sender, RoutedEventArgs e)
        {
            // Adding another image means adding a handler like this one with its own path, plus a
            // matching button in the markup.
            App.GroupViewModel.ImagePath = "/Images/GroupImages/Pig_99x.png";
            NavigationService.GoBack();
        }
    }
}
