using System.Collections;
using CalraVia.Core.Resources;
using CalraVia.Core.Utils;
using CalraVia.SVM.Model;
using CalraVia.SVM.Model.RulesImplementation;
using CalraVia.SVM.Properties;

namespace CalraVia.SVM.Localization
{
    /// <summary>
    /// Static, process-wide lookup state, so changing the current device resource manager affects
    /// every later message until it is reset.
    /// </summary>
    internal class Localize 
    {
        private static TxtResourceManager _currentDeviceRM;

        internal static TxtResourceManager CallerResourceManager { get; set; }

        internal static TxtResourceManager SvmResourceManager { get; set; } = Resources.Messages;

        internal static Hashtable DeviceTypeResourceManagers { get; set; }
        
        /// <summary>
        /// Get a localized string for the input key. The search strategy for the string follow this rule:
        /// 
        /// 1 - if a DeviceType resource manager is set (by calling the method SetCurrentDeviceRM) the search is performed at this level;
        /// 2 - otherwise, if exist a Caller resource manager the string is searched at this level
        /// 3 - if the previous search fails then the string is retrieved from the SVM resource manager
        /// </summary>
        /// <param name="key">string key</param>
        /// <returns></returns>
        internal static string GetString(string key)
        {
            // A device resource manager set by SetCurrentDeviceRM hides the caller one entirely;
            // the SVM resource manager is always the last fallback.
            return BTUtil.GetStringFromMultipleDictionary(key, _currentDeviceRM??CallerResourceManager, SvmResourceManager);
        }

        internal static string GetString(string key, string arg0)
        {
            // The localized text must contain only placeholders up to the number of arguments
            // passed, or string.Format throws FormatException.
            return string.Format(GetString(key), arg0);
        }

        internal static string GetString(string key, string arg0, string arg1)
        {
            return string.Format(GetString(key), arg0, arg1);
        }

        internal static string GetString(string key, string arg0, string arg1, string arg2)
        {
            return string.Format(GetString(key), arg0, arg1, arg2);
        }

        internal static string GetString(string key, string arg0, string arg1, string arg2, string arg3)
        {
            return string.Format(GetString(key), arg0, arg1, arg2, arg3);
        }

        internal static void SetCurrentDeviceRM(TxtResourceManager rm)
        {
            _currentDeviceRM = rm;
        }

        internal static void SetCurrentDeviceRM(DeviceTypeIdentifier deviceTypeIdentifier)
        {
            // An unknown device type leaves the previous current resource manager in place instead
            // of clearing it, so callers should reset between devices. DeviceTypeResourceManagers
            // must be set before this call.
            if(DeviceTypeResourceManagers.ContainsKey(deviceTypeIdentifier))
            {
                SetCurrentDeviceRM((TxtResourceManager)DeviceTypeResourceManagers[deviceTypeIdentifier]);
            }
        }

        internal static void SetCurrentDeviceRM(string deviceType)
        {
            SetCurrentDeviceRM(new DeviceTypeIdentifier(deviceType));
        }

        internal static void ResetCurrentDeviceRM()
        {
            _currentDeviceRM = null;
        }
    }
}
