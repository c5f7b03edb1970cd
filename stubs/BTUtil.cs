// Stand-in for CalraVia.Core.Utils.BTUtil of the CalraVia.Core assembly, which is had nowhere.
using CalraVia.Core.Resources;

namespace CalraVia.Core.Utils
{
    public static class BTUtil
    {
        /// <summary>
        /// The text of the first resource manager that holds the key (null managers are skipped),
        /// else the key itself.
        /// </summary>
        public static string GetStringFromMultipleDictionary(string key, params TxtResourceManager[] resourceManagers)
        {
            foreach (var resourceManager in resourceManagers)
            {
                string value;
                if (resourceManager != null && resourceManager.TryGetString(key, out value))
                    return value;
            }
            return key;
        }
    }
}
