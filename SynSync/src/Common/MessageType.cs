/*
 * Enumerates two message kinds, Litteral and Binary, with explicit values 0 and 1.
 */
namespace SynSync.Common
{
    public enum MessageType : int
    {
        Litteral = 0,
        Binary = 1
    }
}
