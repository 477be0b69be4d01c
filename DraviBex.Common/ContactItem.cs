/*
 * Carries one contact between the Outlook and Google sides of the contact sync: names, company
 * data, birthday, notes and three lists of e-mail addresses, phone numbers and postal addresses,
 * each entry tagged with a CIRelationShip kind. AsString joins all of it into one log line. The
 * entry classes only hold their values, and CIAdress drops the primary flag its constructor takes.
 */
using System;
using System.Collections.Generic;

namespace DraviBex.Common
{
    /// <summary>
    /// A contact as the contact sync passes it between Outlook and Google.
    /// </summary>
    public class ContactItem
    {
        public string ID = string.Empty;
        /// <summary>
        /// LastUpdated starts at the same fixed date the calendar items and sync pairs use as their
        /// default.
        /// </summary>
        public DateTime LastUpdated = new DateTime(1972, 6, 8);
        public string FamilyName = string.Empty;
        public string GivenName = string.Empty;
        public string Company = string.Empty;
        public string JobPosition = string.Empty;
        public string Department = string.Empty;
        /// <summary>
        /// Nullable, so a contact without a birthday is told apart from any date; AsString writes
        /// it only when set.
        /// </summary>
        public DateTime? Birthday = null;
        public string Notes = string.Empty;
        public List<CoIEmail> Emails = new List<CoIEmail>();
        public List<CoIPhoneNumber> Phones = new List<CoIPhoneNumber>();
        public List<CIAdress> Adresses = new List<CIAdress>();

        public string AsString()
        {
            string ret = "Name: " + FamilyName + ", " + GivenName + " ID: " + ID + " Updated: " + LastUpdated.ToString("yyyy-MM-dd HH:mm:ss");
            if (!string.IsNullOrEmpty(Company)) ret += " Company: " + Company;
            if (Birthday.HasValue) ret += " Birthday: " + Birthday.Value.ToString("yyyy-MM-dd");
            // The kind comes from the enum's ToString; where Google and Outlook names share a
            // value (Home and Home1), it prints as one of those names, not necessarily the one the
            // caller used.
            if (Emails != null) foreach (CoIEmail email in Emails) ret += " EMail(" + email.RelationShip.ToString() + "): " + email.Email;
            if (Phones != null) foreach (CoIPhoneNumber phone in Phones) ret += " Phone(" + phone.RelationShip.ToString() + "): " + phone.PhoneNumber;
            // Region is left out of the address text, and empty parts still leave their commas and
            // spaces.
            if (Adresses != null) foreach (CIAdress adress in Adresses) ret += " Adress(" + adress.RelationShip.ToString() + "): " + adress.Street + ", " + adress.Postcode + " " + adress.City + ", " + adress.Country;
            return ret;
        }
    }

    /// <summary>
    /// One e-mail address of a contact.
    /// </summary>
    public class CoIEmail
    {
        public string Email = string.Empty;
        public CIRelationShip RelationShip = CIRelationShip.NoneSet;

        public CoIEmail(string email, CIRelationShip relationShip)
        {
            Email = email;
            RelationShip = relationShip;
        }
    }

    /// <summary>
    /// One phone number of a contact.
    /// </summary>
    public class CoIPhoneNumber
    {
        public string PhoneNumber = string.Empty;
        public CIRelationShip RelationShip = CIRelationShip.NoneSet;

        public CoIPhoneNumber(string phoneNumber, CIRelationShip relationShip)
        {
            PhoneNumber = phoneNumber;
            RelationShip = relationShip;
        }
    }

    /// <summary>
    /// One postal address of a contact.
    /// </summary>
    public class CIAdress
    {
        public string Street = string.Empty;
        public string City = string.Empty;
        public string Region = string.Empty;
        public string Postcode = string.Empty;
        public string Country = string.Empty;
        public CIRelationShip RelationShip = CIRelationShip.NoneSet;

        public CIAdress()
        {
        }

        /// <param name="primary">Google's primary mark; nothing reads it, so it is not kept.</param>
        public CIAdress(bool primary, CIRelationShip relationShip, string street, string city, string region, string postcode, string country)
        {
            RelationShip = relationShip;
            Street = street;
            City = city;
            Region = region;
            Postcode = postcode;
            Country = country;
        }
    }
}
