using System;
using System.Runtime.Serialization;

namespace sytavel.ProcessBridge
{
    /// <summary>
    /// This is a java process exception.
    /// </summary>
    /// <seealso cref="Exception"/>
    [Serializable]
    public class ProcessException : Exception
    {
        private readonly int errorCode;

        internal ProcessException(string message) : this(message, 0)
        {
        }

        /// <summary>
        /// The error code reported by the process is kept next to the message.
        /// </summary>
        internal ProcessException(string message, int errorCode) : base(message)
        {
            this.errorCode = errorCode;
        }

        /// <summary>
        /// This restores the code written under "ErrorCode" by GetObjectData. Both names must stay
        /// the same.
        /// </summary>
        internal ProcessException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            errorCode = info.GetInt32("ErrorCode");
        }

        /// <inheritdoc />
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data goes first so that the base constructor can read it back when
            // deserializing.
            base.GetObjectData(info, context);
            info.AddValue("ErrorCode", ErrorCode);
        }

        /// <summary>
        /// The process error code send from the process .
        /// </summary>
        public virtual int ErrorCode => errorCode;
    }
}
