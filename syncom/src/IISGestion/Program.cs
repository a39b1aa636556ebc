using System;
using syncom;

namespace IISGestion
{
    /// <summary>
    /// Starts the server supervisor: writes out the three events of SynGestion, starts it with the settings of
    /// IISGestion.exe.config and stops its timers on exit (Enter, Ctrl+C or end of input).
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            SynGestion.OnTextActionMustChange += texte => Console.Write(texte);
            SynGestion.OnLibEtatMustChange += texte => Console.WriteLine("Etat IIS : " + texte);
            SynGestion.OnErreur += texte => Console.Error.WriteLine(texte);
            Console.CancelKeyPress += (sender, e) => SynGestion.StopTimer();

            SynGestion.Init();
            Console.ReadLine();
            SynGestion.StopTimer();
        }
    }
}
