using System;

namespace DraviBex.Common
{
    /// <summary>
    /// The App ID of this installation, which the vendor's mails and the About box show. It is no license key and unlocks nothing.
    /// </summary>
    public class LicenseInformation
    {
        public string GetAppKey()
        {
            // Every call returns a new random value. The caller has to store it to keep one App
            // ID.
            return Guid.NewGuid().ToString().ToUpper();
        }
    }
}
