using System;
using System.Xml;

using InteractiveStudios.QlmLicenseLib;
using Microsoft.Win32;

using FuhrSoftware.Utils;

namespace MELVARIO
{
    // ******************************************
    //	RedQueen.cs
    //		Conducts license validation and refresh for registered applications.  The 
    //      initial RedQueen kernel is based on an implentation QLM sample code
    //		to create a modified application licensing solution.  The modified 
    //		solution uses a secure webservice to register the specific application
    //		and license. 
    // *******************************************

    /// <summary>
    /// Conducts license validation and refresh for registered applications.
    /// The initial RedQueen kernel is based on, through heavy modification, an 
    /// implentation of sample code from QLM
    /// </summary>
    public class RedQueen
    {
        #region Variables

        private QlmLicense lic;
        private int productID = 9;                            // The productID from the QLM Management Console
        private string productName = "Coupon Keeper";   // The product Name from the QLM Management Console
        private int major = 1;                                  // The major version number from the QLM Management Console
        /// <summary>
        /// This has no initializer, so the minor version defaults to 0.
        /// </summary>
        private int minor;                                      // The minor version number from the QLM Management Console
        private string valMsg = "";
        private string key = "";
        private string username = "";
        /// <summary>
        /// This is static because the static WriteKey uses it as well as the instance LoadKey.
        /// </summary>
        private static string SUBKEY = @"Software\MELVARIO\CouponKeeper";
        private string url = "https://licensing.example/qlm/QlmService.asmx";
        private string encComm = "COMMUNICATION_ENCRYPTION_KEY_PLACEHOLDER";
        private string qlmVer = "3.0.0";

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor that creates the QlmLicense object used to validate an application.
        /// </summary>
		public RedQueen()
        {
			// construct QlmLicense object
            lic = new QlmLicense();
            // setup product. this is required before any call to ValidateLicense().
            lic.DefineProduct(productID, productName, major, minor, "PRODUCT_ENCRYPTION_KEY_PLACEHOLDER", "{PRODUCT-GUID-PLACEHOLDER}");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Validates the currently loaded key and returns its expiry date
        /// </summary>
        public DateTime GetEvalExipry()
        {
            try
            {
                // This validates the field key, so LoadKey should run first. Otherwise key is
                // still "".
                lic.ValidateLicenseEx(key, Environment.MachineName);
                return lic.ExpiryDate;
            }
            catch (Exception e)
            {
                // Only the message is carried into the new exception, prefixed with the method
                // name.
                throw new Exception("RedQueen.GetEvalExpiry:  " + e.Message);
            }
        }


        /// <summary>
        /// Load an existing license key from the lolcal harddrive registry
        /// </summary>
        public void LoadKey()
        {
            RegistryKey RK = null;
            try
            {
                // Both values are read from the local HKEY_LOCAL_MACHINE hive under SUBKEY.
                RK = Registry.LocalMachine;
                if (RegUtils.KeyValueExists(RK, SUBKEY, "License"))
                {
                    string rv = RegUtils.ReadRegistryValue(RK, SUBKEY, "License").ToString();
                    // A blank or whitespace-only registry value leaves any key already held
                    // unchanged. The key is kept untrimmed, while the username below is trimmed.
                    if (!rv.Trim().Equals(""))
                    {
                        key = rv;
                    }
                }
                if (RegUtils.KeyValueExists(RK, SUBKEY, "Username"))
                {
                    username = RegUtils.ReadRegistryValue(RK, SUBKEY, "Username").ToString().Trim();
                }
            }
            catch (Exception e)
            {
                throw new Exception("RedQueen.LoadKey:  " + e.Message);
            }
            finally
            {
                // The registry handle is released whether or not reading succeeded.
                RK.Close();
            }
        }


        /// <summary>
        /// Write a license key to the local harddrive registry
        /// </summary>
        /// <param name="key">The key to write</param>
        /// <param name="username">The username</param>
        public static void WriteKey(string key, string username)
        {
            RegistryKey RK = null;
            try
            {
                RK = Registry.LocalMachine;
                RegUtils.writeToRegistry(RK, SUBKEY, "License", key);
                RegUtils.writeToRegistry(RK, SUBKEY, "Username", username);
            }
            catch (Exception e)
            {
                throw new Exception("RedQueen.WriteKey:  " + e.Message);
            }
            finally
            {
                // The registry handle is released whether or not writing succeeded.
                RK.Close();
            }
        }


        /// <summary>
        /// Check the status of a license
        /// </summary>
        /// <param name="keyToCheck"></param>
        /// <returns></returns>
        public LicenseStatus ValidateLicense(string keyToCheck)
        {
            LicenseStatus ls = LicenseStatus.Invalid;
            try
            {

                // Only the exact empty string counts as no key. A whitespace-only key still goes
                // to validation, and a null key throws inside the try and comes back wrapped.
                if (!keyToCheck.Equals(""))
                {
                    //"licensed to = Environment.MachineName". Because we're using node-locked licenses, we specify the machine name.
                    valMsg = lic.ValidateLicenseEx(keyToCheck, Environment.MachineName);
                    int daysLeft = lic.DaysLeft;
                    // Only the status from GetStatus decides the result. The message from
                    // ValidateLicenseEx is kept in valMsg for callers.
                    ELicenseStatus licStat = lic.GetStatus();
                    if (licStat == ELicenseStatus.EStatusLicensed)
                    {
                        ls = LicenseStatus.Valid;
                    }
                    if (licStat == ELicenseStatus.EStatusDemo)
                    {
                        ls = LicenseStatus.Demo;
                    }
                    if (licStat == ELicenseStatus.EStatusExpired)
                    {
                        ls = LicenseStatus.Expired;
                    }
                    if (licStat == ELicenseStatus.EStatusActivationNeeded)
                    {
                        ls = LicenseStatus.Activate;
                    }
                    // These statuses map to Invalid, which is also the starting value of ls, so
                    // any status not tested above returns Invalid as well.
                    if (licStat == ELicenseStatus.EStatusSignatureMissing ||
                        licStat == ELicenseStatus.EStatusWrongMachine     ||
                        licStat == ELicenseStatus.EStatusWrongProduct     ||
                        licStat == ELicenseStatus.EStatusWrongVersion     ||
                        licStat == ELicenseStatus.EStatusInvalidSignature)
                    {
                        ls = LicenseStatus.Invalid;
                    }
                }
                else
                {
                    ls = LicenseStatus.NoKey;
                }
            }
            catch (Exception e)
            {
                throw new Exception("RedQueen.ValidateLicense:  " + e.Message);
            }
            return ls;
        }


        /// <summary>
        /// Attempt to activate the license through the secure web service
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="response"></param>
        /// <param name="username"></param>
        /// <returns></returns>
        public string ActivateLicense(string activationKey, out string response, out string username)
        {
            string newKey = "";
            // An out parameter must be assigned on every return path. response is assigned inside
            // the try, and every failure there leaves by throwing.
            username = "";
            try
            {
                // The communication encryption key is set before the call because ActivateLicense
                // uses it to exchange data with the service.
                lic.CommunicationEncryptionKey = encComm;
                response = string.Empty;
                // The machine name is passed for both the computer ID and the computer name, which
                // ties the activation to this machine.
                lic.ActivateLicense(url, activationKey, Environment.MachineName, Environment.MachineName, qlmVer, "", ref response);

                XmlDocument doc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities named in the
                // service response.
                doc.XmlResolver = null;
                doc.LoadXml(response);
                XmlNode root = doc.DocumentElement;
                string pckey = "";
                // Only direct children of the root element are examined. If a name repeats, the
                // last occurrence wins.
                foreach (XmlNode xn in root.ChildNodes)
                {
                    if (xn.Name.Equals("userFullName"))
                    {
                        username = xn.InnerText;
                    }
                    if (xn.Name.Equals("pckey"))
                    {
                        pckey = xn.InnerText;
                    }
                }
                // When the response carries no pckey, the caller gets an empty string rather than
                // null, so it should test for "".
                if (!pckey.Equals(""))
                {
                    newKey = pckey;
                }
            }
            catch (Exception e)
            {
                throw new Exception("RedQueen.ActivateLicense:  " + e.Message);
            }
            return newKey;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The various status codes possible after license checking
        /// </summary>
        public enum LicenseStatus
        {
            /// <summary>
            /// Invalid is 0, the default for the enum, and matches the starting value used in
            /// ValidateLicense.
            /// </summary>
            Invalid = 0,
            Expired = 1,
            Demo = 2,
            Activate = 3,
            Valid = 4,
            NoKey = 5
        }

        #endregion

        #region Properties

        public QlmLicense Lic
        {
            get { return lic; }
        }

        public string ValMsg
        {
            get { return valMsg; }
        }

        public string Key
        {
            get { return key; }
        }

        public string Username
        {
            get { return username; }
        }

        #endregion
    }
}
