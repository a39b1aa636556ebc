using System;

namespace BravaTor.BaseTools
{
    /// <summary>
    /// Compte les messages par tuyau (sortie WS, HTTP, application, entrée application, unicast gare, envoi WS)
    /// et trace chaque passage dans le journal LogSAT.
    /// </summary>
    public static class MessageCounter
    {
        public enum TuyauType { OUTWS, OUTHTTP, OUTAPPLI, INAPPLI, UNICAST, WS_SEND }

        static readonly long[] compteurs = new long[Enum.GetValues(typeof(TuyauType)).Length];

        public static void AddMessage(TuyauType tuyau, string application, string fonction, DateTime date, string idMessage)
        {
            long n = System.Threading.Interlocked.Increment(ref compteurs[(int)tuyau]);
            LogSAT.Debug(String.Format("{0} n°{1} : {2} {3} {4} {5:yyyy-MM-dd HH:mm:ss}", tuyau, n, application, fonction, idMessage, date), typeof(MessageCounter));
        }
    }
}
