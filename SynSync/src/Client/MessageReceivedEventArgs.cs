/*
 * Wraps a received message string as event data.
 */
namespace SynSync.Client
{
    using System;

    public class MessageReceivedEventArgs : EventArgs
    {
        public string Message { get; set; }

        public MessageReceivedEventArgs( string sMessage )
        {
            // Stored as given; null is not rejected.
            Message = sMessage;
        }
    }
}
