// Stand-in of the phone's address book (Microsoft.Phone.UserData): searches over the contacts that
// the host put on the stand-in phone; the results come later through SearchCompleted. Not the
// real runtime.
using System;
using System.Collections.Generic;
using System.Linq;
using PhoneStandIn;

namespace Microsoft.Phone.UserData
{
    /// <summary>
    /// The phone's FilterKind also has EmailAddress and PinnedToStart, which this stub lacks.
    /// </summary>
    public enum FilterKind
    {
        None,
        PhoneNumber,
        DisplayName
    }

    public sealed class Contacts
    {
        internal static readonly List<Contact> AddressBook = new List<Contact>();

        public event EventHandler<ContactsSearchEventArgs> SearchCompleted;

        /// <summary>
        /// None gives every contact, DisplayName those whose name starts with the filter (case
        /// ignored), PhoneNumber those with a number of the same digits.
        /// </summary>
        public void SearchAsync(string filter, FilterKind filterKind, object state)
        {
            List<Contact> results = AddressBook.Where(contact =>
                filterKind == FilterKind.None
                || (filterKind == FilterKind.DisplayName && contact.DisplayName.StartsWith(filter, StringComparison.OrdinalIgnoreCase))
                || (filterKind == FilterKind.PhoneNumber && contact.PhoneNumbers.Any(number => Digits(number.PhoneNumber) == Digits(filter))))
                .ToList();
            // The state argument is not passed on: the phone's ContactsSearchEventArgs also give
            // back State, Filter and FilterKind, which this stub lacks.
            Host.Later(delegate
            {
                if (SearchCompleted != null)
                    SearchCompleted(this, new ContactsSearchEventArgs(results));
            });
        }

        private static string Digits(string number)
        {
            return new string(number.Where(char.IsDigit).ToArray());
        }
    }

    public sealed class ContactsSearchEventArgs : EventArgs
    {
        private IEnumerable<Contact> results;

        internal ContactsSearchEventArgs(IEnumerable<Contact> results)
        {
            this.results = results;
        }

        public IEnumerable<Contact> Results
        {
            get { return results; }
        }
    }

    public sealed class Contact
    {
        internal Contact(string displayName, IEnumerable<string> phoneNumbers, IEnumerable<string> emailAddresses)
        {
            DisplayName = displayName;
            PhoneNumbers = phoneNumbers.Select(number => new ContactPhoneNumber(number)).ToList();
            EmailAddresses = emailAddresses.Select(address => new ContactEmailAddress(address)).ToList();
        }

        public string DisplayName { get; private set; }

        public IEnumerable<ContactPhoneNumber> PhoneNumbers { get; private set; }

        public IEnumerable<ContactEmailAddress> EmailAddresses { get; private set; }
    }

    public sealed class ContactPhoneNumber
    {
        internal ContactPhoneNumber(string phoneNumber)
        {
            PhoneNumber = phoneNumber;
        }

        public string PhoneNumber { get; private set; }
    }

    public sealed class ContactEmailAddress
    {
        internal ContactEmailAddress(string emailAddress)
        {
            EmailAddress = emailAddress;
        }

        public string EmailAddress { get; private set; }
    }
}
