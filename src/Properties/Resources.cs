/*
 * Loads the embedded Messages.txt once, when the static property is first initialized, into a
 * TxtResourceManager, and closes both streams after the read. If the resource name does not match,
 * the null stream makes StreamReader throw.
 */
using System.IO;
using CalraVia.Core.Resources;

namespace CalraVia.SVM.Properties
{
    /// <summary>
    /// The library's default texts: Messages.txt, embedded as "key=value" lines.
    /// </summary>
    internal static class Resources
    {
        internal static TxtResourceManager Messages { get; } = LoadMessages();

        private static TxtResourceManager LoadMessages()
        {
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("CalraVia.SVM.Properties.Messages.txt"))
            using (var reader = new StreamReader(stream))
            {
                return new TxtResourceManager(reader);
            }
        }
    }
}
