/*
 * Tests whether a host can be reached on four fixed ports, and does all of it in the constructor.
 * It tries TCP connections to the configured web-service port and to 5959, then UDP connections to
 * 9999 and 9998. Each probe has its own try block, so a failure does not stop the next probe. A
 * failure clears EtatOk and adds a French line to etat, and each probe prints online or offline to
 * the console.
 */
using System;
using System.Text;
using NLog;

namespace BravaTor
{
    public class Firewall
    {
        /// <summary>
        /// Starts true and can only become false, so after construction a caller reads it together
        /// with etat to see which probes failed.
        /// </summary>
        public bool EtatOk = true;
        public StringBuilder etat = new StringBuilder();
        public Firewall(string ip)
            {
                //test si webserver
            try
            {
                System.Net.Sockets.TcpClient tcp = new System.Net.Sockets.TcpClient();
                // Convert.ToInt16 narrows the configured port, so a value above 32767 throws
                // OverflowException, which the catch reports as the port not responding.
                tcp.Connect(ip, Convert.ToInt16(ClassConst.PortWebServerGare));
               
                tcp.Close();
                Console.WriteLine("online");
                
            }
            catch (Exception ex)
            {
                this.EtatOk = false;
                etat.AppendLine("Le port TCP " + ClassConst.PortWebServerGare + " ne répond pas");
                Console.WriteLine("offline");
                Console.WriteLine(ex.Message );
                
            }

            try
            {
                System.Net.Sockets.TcpClient tcp2 = new System.Net.Sockets.TcpClient();
                tcp2.Connect(ip, Convert.ToInt16(5959));
                
                 tcp2.Close();
                 Console.WriteLine("online");
            }
            catch (Exception ex)
            {
                this.EtatOk = false;
                etat.AppendLine("Le port TCP 5959 ne répond pas");
                Console.WriteLine("offline");
                Console.WriteLine(ex.Message);
            }

            try
            {
                System.Net.Sockets.UdpClient ud = new System.Net.Sockets.UdpClient();
                ud.Connect(ip, Convert.ToInt16(9999));
               
                 ud.Close();
                 Console.WriteLine("online");
            }
            catch (Exception ex)
            {
              
                etat.AppendLine("Le port UDP 9999 ne répond pas");
                this.EtatOk = false;
                Console.WriteLine("offline");
                Console.WriteLine(ex.Message);
            }

            try
            {
                System.Net.Sockets.UdpClient ud = new System.Net.Sockets.UdpClient();
                ud.Connect(ip, Convert.ToInt16(9998));
                ud.Close();
                Console.WriteLine("online");
            }
            catch (Exception ex)
            {
                etat.AppendLine("Le port UDP 9998 ne répond pas");
                this.EtatOk = false;
                Console.WriteLine("offline");
                Console.WriteLine(ex.Message);
            }
        }
    }
}
