// Stand-in for CalraVia.Core.Resources.TxtResourceManager of the CalraVia.Core assembly, which is had nowhere:
// it reads "key=value" lines and looks a key up.
using System.Collections.Generic;
using System.IO;

namespace CalraVia.Core.Resources
{
    public class TxtResourceManager
    {
        private readonly Dictionary<string, string> _strings = new Dictionary<string, string>();

        /// <summary>
        /// Blank lines, lines starting with '#' and lines without '=' are skipped; the value is
        /// everything after the first '='.
        /// </summary>
        public TxtResourceManager(TextReader reader)
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                int separator = line.IndexOf('=');
                if (separator > 0 && !line.StartsWith("#"))
                    _strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1);
            }
        }

        public bool TryGetString(string key, out string value)
        {
            return _strings.TryGetValue(key, out value);
        }
    }
}
