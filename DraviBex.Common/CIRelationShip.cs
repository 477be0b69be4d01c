namespace DraviBex.Common
{
    /// <summary>
    /// The kind of a contact's e-mail address, phone number or postal address, with the names of both handlers:
    /// OutlookContact's slot names (Home1, Work, Mobile, ...) and GoogleContactPeopleApi's names (Home, Business1, Fax, ...).
    /// Names of one switch keep distinct values; a Google name shares the value of the Outlook name whose slot its
    /// Google type ("home", "work", "mobile", "other") comes back into, so Outlook's slots survive Outlook -> Google -> Outlook.
    /// </summary>
    public enum CIRelationShip
    {
        /// <summary>
        /// 0 means no kind is set. CoIEmail, CoIPhoneNumber and CIAdress start with it.
        /// </summary>
        NoneSet = 0,
        Home1 = 1,
        /// <summary>
        /// An alias shares its Outlook slot's value, so one switch may name only one of them per
        /// case, or it fails to compile.
        /// </summary>
        Home = Home1,
        Home2 = 2,
        Work = 3,
        BusinessFax = Work,
        Work1 = 4,
        Business1 = Work1,
        Work2 = 5,
        Business2 = Work2,
        Mobile = 6,
        Fax = Mobile,
        Other = 7,
        CallBack = 8,
        Callback = CallBack,
        Car = 9,
        Pager = 10,
        Radio = 11,
        Telex = 12,
        TTYTTD = 13,
        Assistant = 14,
        OtherFax = 15,
        BusinessMobile = 16
    }
}
