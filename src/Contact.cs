/*
 * Contact holds one group member's name, phone number, email and picture, and raises
 * PropertyChanged whenever a setter receives a value different from the stored one, so bound UI
 * elements refresh. Name, Number and Email take part in data-contract serialization, while Picture
 * is excluded and comes back null on any deserialized Contact.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Windows.Controls;

namespace groupSMS
{
    [DataContract]
    public class Contact : INotifyPropertyChanged
    {
        #region Variable Declaration
        private string name;
        [DataMember]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                // String != compares text by value, so assigning the same text again, or null over
                // null, raises no event.
                if (value != name)
                {
                    name = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }

        private string number;
        [DataMember]
        public string Number
        {
            get
            {
                return number;
            }
            set
            {
                if (value != number)
                {
                    number = value;
                    NotifyPropertyChanged("Number");
                }
            }
        }

        private string email;
        [DataMember]
        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                if (value != email)
                {
                    email = value;
                    NotifyPropertyChanged("Email");
                }
            }
        }

        private System.Windows.Media.Imaging.BitmapImage picture;
        /// <summary>
        /// Kept out of serialization, since the data contract only carries the three string
        /// members.
        /// </summary>
        [IgnoreDataMember]
        public System.Windows.Media.Imaging.BitmapImage Picture
        {
            get
            {
                return picture;
            }
            set
            {
                // BitmapImage has no value equality, so this compares references: a new image
                // object with the same pixels still counts as a change.
                if (picture != value)
                {
                    picture = value;
                    NotifyPropertyChanged("Picture");
                }
            }
        } 
        #endregion

        #region PropertyChangedEvent
        // Declare the PropertyChanged event.
        public event PropertyChangedEventHandler PropertyChanged;

        // NotifyPropertyChanged creates and fires the PropertyChanged event.
        private void NotifyPropertyChanged(String propertyName)
        {
            // Copying the delegate into a local first means a handler unsubscribing between the
            // null check and the call cannot make the call hit null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        } 
        #endregion
    }
}
