/*
 * Declares the minimal client contract: send a message text, and connect.
 */
namespace SynSync.Common
{
    public interface ISynClient
    {
        string SendMessage(string sMessageXML);
        string Connect();
    }
}
