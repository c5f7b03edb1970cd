// Stand-in for CalraVia.Core.Exceptions.BTException of the CalraVia.Core assembly, which is had nowhere.
using System;

namespace CalraVia.Core.Exceptions
{
    public class BTException : Exception
    {
        public BTException(string message) : base(message)
        {
        }

        public BTException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// The caption goes before the message when there is one.
        /// </summary>
        public BTException(string caption, string message, Exception innerException)
            : base(string.IsNullOrEmpty(caption) ? message : caption + ": " + message, innerException)
        {
        }
    }
}
