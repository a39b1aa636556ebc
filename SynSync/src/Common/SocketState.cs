using System.Net.Sockets;

namespace SynSync.Common
{
    /// <summary>
    /// Tool class to encapsulate BeginReceive (async. function) which needs a buffer
    /// </summary>
    public class SocketState
    {
        public Socket moWorkingSocket = null;
        /// <summary>
        /// 1 &lt;&lt; 17 = 131072 bytes, the same size as the peek buffer in SocketHelper.
        /// </summary>
        public byte[] abBuffer = new byte[1 << 17]; // 2 puissance 17 = 128 Ko
    }
}
