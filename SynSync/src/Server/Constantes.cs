/*
 * Declares a parameterless NewMessages callback type and the SQLMode choices with fixed numbers.
 */
namespace SynSync.Server
{
    public delegate void NewMessages();

    public enum SQLMode : int
    {
        SQLServer = 0,
        SQLServerTest = 1,
        SQLCompact = 2
    }
}
