/*
 * GroupViewModel holds one group: its contact collection, name, member-count text and image path.
 * Every property setter raises PropertyChanged without checking for equality. AddContact and
 * RemoveContact change the collection and rebuild the member-count text in the same call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;

namespace groupSMS
{
    public class GroupViewModel : INotifyPropertyChanged
    {
        public GroupViewModel()
        {
            // Assigning through the property raises PropertyChanged, though nothing can be
            // subscribed yet during construction.
            Contacts = new ObservableCollection<Contact>();
        }

        private ObservableCollection<Contact> contacts;
        public ObservableCollection<Contact> Contacts
        {
            get
            {
                return contacts;
            }

            set
            {
                // Replacing the whole collection here does not recompute NumberContacts, which
                // keeps its previous text.
                contacts = value;
                NotifyPropertyChanged("Contacts");
            }
        }


        /// <summary>
        /// dont set the property contacts by contact.add. Use this method instead to update NumberContacts.
        /// </summary>
        public void AddContact(Contact item)
        {
            Contacts.Add(item);
            // The text is rebuilt from the current count, e.g. a third contact gives "3 " followed
            // by the resource suffix.
            NumberContacts = Contacts.Count + " " + AppResources.ContactCountMembersExtension;
        }

        /// <summary>
        /// dont set the property contacts by contact.remove. Use this method instead to update NumberContacts.
        /// </summary>
        public void RemoveContact(Contact item)
        {
            // Removing an item that is not in the collection changes nothing, but NumberContacts
            // is still reassigned and its event still fires.
            Contacts.Remove(item);
            NumberContacts = Contacts.Count + " " + AppResources.ContactCountMembersExtension;
        }

        private string groupName = AppResources.DefaultGroupName;
        public string GroupName
        {
            get
            {
                return groupName;
            }
            set
            {
                groupName = value;
                NotifyPropertyChanged("GroupName");
            }
        }


        /// <summary>
        /// The start value matches the empty collection the constructor creates.
        /// </summary>
        private string numberContacts = "0 " + AppResources.ContactCountMembersExtension;
        public string NumberContacts
        {
            get
            {
                return numberContacts;
            }
            set
            {
                // Unlike Contact, any assignment raises the event, even with the same text.
                numberContacts = value;
                NotifyPropertyChanged("NumberContacts");
            }
        }

        string imagePath = "/Images/GroupImages/Group_99x.png";
        public string ImagePath
        {
            get
            {
                return imagePath;
            }
            set
            {
                imagePath = value;
                NotifyPropertyChanged("ImagePath");
            }
        }


        // Declare the PropertyChanged event.
        public event PropertyChangedEventHandler PropertyChanged;

        // NotifyPropertyChanged creates and fires the PropertyChanged event.
        private void NotifyPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }


    }
}
