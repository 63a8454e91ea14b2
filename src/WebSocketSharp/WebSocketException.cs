/*
 * Exception that carries a WebSocket close status code alongside a message and an inner exception.
 * Every other constructor chains to the three-argument one and passes Abnormal when no code is
 * given.
 */
using System;
namespace WebSocketSharp
{
    public class WebSocketException : Exception
    {
        private CloseStatusCode _code;

        /// <summary>
        /// Read-only; the constructor sets the code once.
        /// </summary>
        public CloseStatusCode Code
        {
            get
            {
                return _code;
            }
        }

        /// <summary>
        /// The constructors are internal, so only this assembly can create instances.
        /// </summary>
        internal WebSocketException()
            : this(CloseStatusCode.Abnormal, null, null)
        {
        }

        internal WebSocketException(Exception innerException)
            : this(CloseStatusCode.Abnormal, null, innerException)
        {
        }

        internal WebSocketException(string message)
            : this(CloseStatusCode.Abnormal, message, null)
        {
        }

        internal WebSocketException(CloseStatusCode code)
            : this(code, null, null)
        {
        }

        internal WebSocketException(string message, Exception innerException)
            : this(CloseStatusCode.Abnormal, message, innerException)
        {
        }

        internal WebSocketException(CloseStatusCode code, Exception innerException)
            : this(code, null, innerException)
        {
        }

        internal WebSocketException(CloseStatusCode code, string message)
            : this(code, message, null)
        {
        }

        /// <summary>
        /// A null message is replaced by Ext.GetMessage(code), so new
        /// WebSocketException(CloseStatusCode.Abnormal) takes its text from that code.
        /// </summary>
        internal WebSocketException(CloseStatusCode code, string message, Exception innerException)
            : base(message ?? Ext.GetMessage(code), innerException)
        {
            _code = code;
        }
    }
}
