using System;
using System.Threading;

using syncom;

namespace syncomexe
{
    /// <summary>
    /// syncomexe : l'échangeur en tâche de fond, lancé sans argument par SynCom.startSyncomexe et
    /// arrêté par SynCom.StartStopService(false).
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Le constructeur démarre aussi le serveur http de la gare (startSyncomexeHttp)
            SynCom syn = new SynCom();
            SynConfig config = SynCom.Config;

            DateTime prochainTestWS = DateTime.MinValue;
            DateTime jourVerifie = DateTime.MinValue;
            bool wsOk = false;

            // On s'arrête quand le service est coupé (SERVICE/START=0) ou quand une application locale a trop de messages en attente
            while (config.ServiceStartAmodifierPlusTard && !syn.SyncomexeMustStop())
            {
                // Synchronisation distante avec le web service
                if (config.WebServiceActif)
                {
                    if (DateTime.Now >= prochainTestWS)
                    {
                        wsOk = WS_syn.Test();
                        prochainTestWS = DateTime.Now.AddMilliseconds(config.TimerTestWS);
                    }

                    if (wsOk)
                    {
                        WS_syn.SendMessagePrio();
                        WS_syn.GetMessagePrio();
                        WS_syn.SendLoop();
                        WS_syn.Get();

                        if (jourVerifie != DateTime.Today)
                        {
                            WS_syn.VerifieEnvoiJourneeWS();
                            jourVerifie = DateTime.Today;
                        }

                        syn.SendLockRecordingSaveInLocal();
                        syn.SendUnLockSaveInLocal();
                    }
                }

                // Synchronisation avec les gares du réseau local
                foreach (SynGare gare in syn.GetMontparnasses())
                {
                    syn.GetMessagesFromGare(syn, gare);
                    syn.GetMessagesPrioFromGare(syn, gare);
                }

                Thread.Sleep(config.TimerSynchroDistante);
            }
        }
    }
}
