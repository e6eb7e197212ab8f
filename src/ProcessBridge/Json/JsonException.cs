using System;

namespace sytavel.ProcessBridge.Json
{
    /// <summary>
    /// A exception that was throw for json parse errors
    /// </summary>
    internal class JsonException : Exception
    {
        internal JsonException( String message) : base(message)
        {
        }

        internal JsonException( String message, Exception cause) : base(message, cause)
        {
        }
        /// <summary>
        /// The message is taken from the wrapped cause.
        /// </summary>
        private JsonException( Exception cause) : base(cause.Message, cause)
        {
        }
    }
}
