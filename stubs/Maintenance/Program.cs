// Stand-in for the central WCF maintenance service (syncom.IMaintenance, WcfRemoteSynchoMaintenance.svc) that
// SynCom.CreateWcfMaintenanceClient reaches over BasicHttpBinding. It listens on 127.0.0.1 only and shares the central
// data with the ServiceDonnees stand-in, which it asks for what that one keeps (messages).
// Start: mono MaintenanceStandIn.exe <port> <ServiceDonnees stand-in URL>
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using SynSecure;
using syncom;
using syncom.Maintenance;

namespace MaintenanceStandIn
{
    /// <summary>
    /// The operations of syncom.IMaintenance that the code calls (SynCom.RecoverEligibilityReportID, SynCom.GetApplicationOnWs,
    /// SynCom.RecalculCursorOnServer, SynCom.GetReservationRemoteSynchro,
    /// EligibilityReport.SendOnWCF), under the contract's own name and namespace; Reserve_RemoteApplications is how
    /// reservations reach the service.
    /// </summary>
    [ServiceContract(Name = "IMaintenance")]
    public interface IMaintenanceStandIn
    {
        [OperationContract]
        long GetNbMessages(String _password, String _application, bool _BDtest);

        [OperationContract]
        long AddEligibilityReportWithReturnID(String _password, EligibilityReport _report, bool _BDtest);

        [OperationContract]
        long GetIdEligibilityReport(string _password, string _licence, string _computername, string _processor, bool _BDtest);

        [OperationContract]
        bool Reserve_RemoteApplications(string _password, List<Reservation_RemoteApplication> _reservationRemoteApplications, bool _BDtest);

        [OperationContract]
        Reservation_RemoteApplication Get_ReservationRemoteApplication(string _password, string _licence, bool _BDtest);

        [OperationContract]
        bool ReservationRemoteApplicationUsed(string _password, Reservation_RemoteApplication _reservation, bool _BDtest);

        [OperationContract]
        bool RecalculCursor(String password, String application, bool bdtest);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class MaintenanceService : IMaintenanceStandIn
    {
        // Keys of the callers
        const string STATIONS_APPLICATIONS = "KEY_PLACEHOLDER_"; // SynCom.GetApplicationOnWs
        const string ELIGIBILITE = "KEY_PLACEHOLDER!";       // SynCom.RecoverEligibilityReportID, EligibilityReport.SendOnWCF
        const string CLE_CRYPTAGE_WS = "CHANGE_ME_WS_KEY";   // SynCom.CLE_CRYPTAGE_WS
        const string REMOTE_INSTALLATION = "abc123deaoezdf78"; // SynCom.RecalculCursorOnServer

        readonly string urlDonnees;
        readonly List<EligibilityReport> rapports = new List<EligibilityReport>();
        readonly List<Reservation_RemoteApplication> reservations = new List<Reservation_RemoteApplication>();

        public MaintenanceService(string urlDonnees)
        {
            this.urlDonnees = urlDonnees;
        }

        /// <summary>
        /// Checks that the password is the web-service password encrypted with the caller's key, and writes the call on
        /// the console.
        /// </summary>
        static void Verifie(string motDePasse, string cle, string detail, [CallerMemberName] string operation = "")
        {
            Console.WriteLine(operation + " " + detail);
            if (Crypte.CrypteChaine(Secure.GetMotDePasseWS(), cle, cle) != motDePasse)
                throw new FaultException("Mot de passe incorrect");
        }

        /// <summary>
        /// Messages waiting for the application in the central store: the ServiceDonnees stand-in counts them.
        /// </summary>
        public long GetNbMessages(string _password, string _application, bool _BDtest)
        {
            Verifie(_password, STATIONS_APPLICATIONS, _application);
            using (ServiceDonnees ws = new ServiceDonnees())
            {
                ws.Url = urlDonnees;
                // the key and vector of SynCom.getNbMessagesOnWS, the other caller of this count
                return ws.GetNbMessages(Crypte.CrypteChaine(Secure.GetMotDePasseWS(), SynConst.Const.GetKey("abcdefg12345hi67"), SynConst.Const.GetVector("abcdefg12345hi67")), _application);
            }
        }

        public long AddEligibilityReportWithReturnID(string _password, EligibilityReport _report, bool _BDtest)
        {
            Verifie(_password, ELIGIBILITE, _report.Licence);
            _report.Id = rapports.Count + 1;
            rapports.Add(_report);
            return _report.Id;
        }

        /// <summary>
        /// Id of the latest report of that licence, computer and processor; 0 when there is none.
        /// </summary>
        public long GetIdEligibilityReport(string _password, string _licence, string _computername, string _processor, bool _BDtest)
        {
            Verifie(_password, ELIGIBILITE, _licence);
            EligibilityReport r = rapports.LastOrDefault(e => e.Licence == _licence && e.ComputerName == _computername && e.Processor == _processor);
            return r == null ? 0 : r.Id;
        }

        public bool Reserve_RemoteApplications(string _password, List<Reservation_RemoteApplication> _reservationRemoteApplications, bool _BDtest)
        {
            Verifie(_password, CLE_CRYPTAGE_WS, _reservationRemoteApplications.Count.ToString());
            foreach (Reservation_RemoteApplication r in _reservationRemoteApplications)
            {
                if (!reservations.Any(e => e.Licence == r.Licence && e.Guid == r.Guid))
                {
                    r.ID = reservations.Count + 1;
                    reservations.Add(r);
                }
            }
            return true;
        }

        /// <summary>
        /// The first reservation of the licence not yet used; an empty one (Guid.Empty) when there is none.
        /// </summary>
        public Reservation_RemoteApplication Get_ReservationRemoteApplication(string _password, string _licence, bool _BDtest)
        {
            Verifie(_password, CLE_CRYPTAGE_WS, _licence);
            return reservations.FirstOrDefault(r => r.Licence == _licence && !r.Used) ?? new Reservation_RemoteApplication();
        }

        public bool ReservationRemoteApplicationUsed(string _password, Reservation_RemoteApplication _reservation, bool _BDtest)
        {
            Verifie(_password, CLE_CRYPTAGE_WS, _reservation.Application);
            Reservation_RemoteApplication r = reservations.FirstOrDefault(e => e.Licence == _reservation.Licence && e.Guid == _reservation.Guid && !e.Used);
            if (r == null)
                return false;
            r.Used = true;
            return true;
        }

        /// <summary>
        /// The central store keeps no cursor: what waits for an application is worked out on each request, so there is
        /// nothing to recalculate.
        /// </summary>
        public bool RecalculCursor(string password, string application, bool bdtest)
        {
            Verifie(password, REMOTE_INSTALLATION, application);
            return true;
        }
    }

    static class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length < 2 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: MaintenanceStandIn.exe <port> <ServiceDonnees stand-in URL>");
                return 2;
            }
            string adresse = "http://127.0.0.1:" + port + "/WcfMaintenance/WcfRemoteSynchoMaintenance.svc";
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.MaxBufferSize = int.MaxValue;
            binding.MaxReceivedMessageSize = int.MaxValue;
            ServiceHost hote = new ServiceHost(new MaintenanceService(args[1]));
            hote.AddServiceEndpoint(typeof(IMaintenanceStandIn), binding, new Uri(adresse));
            hote.Open();
            Console.WriteLine("Maintenance stand-in listening on " + adresse);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            return 0;
        }
    }
}
