/*
 * Thin instance wrapper over the static CRegConfig registry calls, reached through App.Native.
 * Each method forwards its key and value name unchanged and returns the component's result.
 */
using LumiaGestureSettings_WinPRTComponent;

namespace LumiaGestureSettingsBeta
{
    /// <summary>
    /// Wrapper for winprtcomponent access and initialization
    /// </summary>
    public class PRTAccess
    {   
        /// <summary>
        /// Basic initialization
        /// </summary>
        public PRTAccess()
        {
        }

        public bool RegistryKeyExists(string key)
        {
            return CRegConfig.KeyExists(key);
        }

        public bool CreateRegistryKey(string key)
        {
            return CRegConfig.CreateKey(key);
        }

        public bool RegistryValueExists(string key, string name)
        {
            return CRegConfig.PropertyExists(key, name);
        }

        /// <summary>
        /// The DWORD is cast unchecked from uint to int, so values above 2147483647 come back
        /// negative; for example, 4294967295 reads as -1.
        /// </summary>
        public int GetRegistryValue(string key, string name)
        {
            return (int)CRegConfig.GetDWORDProperty(key, name);
        }

        /// <summary>
        /// The reverse cast stores -1 as 4294967295, so negative ints round-trip through
        /// GetRegistryValue.
        /// </summary>
        public bool SetRegistryValue(string key, string name, int value)
        {
            return CRegConfig.SetDWORDProperty(key, name, (uint)value);
        }

        public string GetRegistryString(string key, string name)
        {
            return CRegConfig.GetStringProperty(key, name);
        }
        
        public bool SetRegistryString(string key, string name, string value)
        {
            return CRegConfig.SetStringProperty(key, name, value);
        }

        public bool DeleteRegistryProperty(string key, string name)
        {
            return CRegConfig.RemoveProperty(key, name);
        }
    }
}
