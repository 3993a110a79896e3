using Microsoft.Win32;

namespace FuhrSoftware.Utils
{
    /// <summary>
    /// Reads and writes values under a sub key of an open registry key.
    /// </summary>
    public class RegUtils
    {
        /// <summary>
        /// True when the sub key exists and holds the named value.
        /// </summary>
        public static bool KeyValueExists(RegistryKey baseKey, string subKey, string valueName)
        {
            using (RegistryKey rk = baseKey.OpenSubKey(subKey))
            {
                return rk != null && rk.GetValue(valueName) != null;
            }
        }

        /// <summary>
        /// The sub key must exist; check with KeyValueExists first.
        /// </summary>
        public static object ReadRegistryValue(RegistryKey baseKey, string subKey, string valueName)
        {
            using (RegistryKey rk = baseKey.OpenSubKey(subKey))
            {
                return rk.GetValue(valueName);
            }
        }

        /// <summary>
        /// Creates the sub key when it is missing, then sets the value.
        /// </summary>
        public static void writeToRegistry(RegistryKey baseKey, string subKey, string valueName, object value)
        {
            using (RegistryKey rk = baseKey.CreateSubKey(subKey))
            {
                rk.SetValue(valueName, value);
            }
        }
    }
}
