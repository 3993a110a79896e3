// STAND-IN: this is not the outside licence library that RedQueen was written against, which no
// package registry serves. It is a small replacement written from RedQueen's calls alone, so that
// the program builds and its licence check runs. It accepts no key, makes no key, and its
// activation, which stands for the licence server, always refuses. It makes no network call.
using System;

namespace InteractiveStudios.QlmLicenseLib
{
    /// <summary>
    /// The statuses that RedQueen tests after a validation.
    /// </summary>
    public enum ELicenseStatus
    {
        EStatusLicensed,
        EStatusDemo,
        EStatusExpired,
        EStatusActivationNeeded,
        EStatusSignatureMissing,
        EStatusWrongMachine,
        EStatusWrongProduct,
        EStatusWrongVersion,
        EStatusInvalidSignature
    }

    /// <summary>
    /// Stand-in licence object: every key is refused.
    /// </summary>
    public class QlmLicense
    {
        private ELicenseStatus status = ELicenseStatus.EStatusSignatureMissing;
        private string productName = "";

        public string CommunicationEncryptionKey { get; set; }

        public int DaysLeft
        {
            get { return 0; }
        }

        public DateTime ExpiryDate
        {
            get { return DateTime.MinValue; }
        }

        public void DefineProduct(int productID, string productName, int major, int minor, string encryptionKey, string productGuid)
        {
            this.productName = productName;
        }

        /// <summary>
        /// A blank key is a missing signature; any other key is refused as an invalid signature.
        /// </summary>
        public string ValidateLicenseEx(string licenseKey, string computerID)
        {
            if (licenseKey == null || licenseKey.Trim().Equals(""))
            {
                status = ELicenseStatus.EStatusSignatureMissing;
                return "No license key was given for " + productName + ".";
            }
            status = ELicenseStatus.EStatusInvalidSignature;
            return "The license key is not valid for " + productName + " on " + computerID + ".";
        }

        public ELicenseStatus GetStatus()
        {
            return status;
        }

        /// <summary>
        /// Stands for the licence server, which always refuses: the reply carries no key.
        /// </summary>
        public void ActivateLicense(string url, string activationKey, string computerID, string computerName, string qlmVersion, string userData, ref string response)
        {
            response = "<activation><result>refused</result><message>The activation key was not accepted.</message></activation>";
        }
    }
}
