using System.Net.Sockets;

namespace testsyncom
{
    /// <summary>
    /// État d'une réception asynchrone du transfert de fichier (serveur TCP de FormTest).
    /// </summary>
    public class StateObject
    {
        // Socket du client.
        public Socket workSocket = null;
        // Tampon de réception.
        public byte[] buffer = new byte[1024];
    }
}
