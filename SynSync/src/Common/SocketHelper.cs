/*
 * Sends serialized SyncMessage objects over TCP and, on request, reads back and deserializes one
 * reply. ConnectSendMessageAndRetrieveResponse opens a TcpClient to a literal IP address, sets the
 * receive timeout and hands the socket to SendMessageAndRetrieveResponse. That method sends, polls
 * for available bytes, peeks, then deserializes the reply through a binder that only admits known
 * types. SendMessageToLocalPort runs this path against the address read in the constructor and
 * judges the reply text, while SendMessage only sends on a socket the caller already holds. Every
 * wait reads DefaultCommunicationTimeOut, in seconds.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Threading;
using BravaTor;

namespace SynSync.Common
{
    /// <summary>
    /// Typical use of this class
    /// This should replace the old Sync_BroadCastMessage, Sync_ConnectAndSendAndReceiveMessage, Sync_SendMessage functions.
    /// use the methods ConnectSendMessageAndRetrieveResponse, SendMessageAndRetrieveResponse & SendMessage 
    /// with custom Socket in order to be able to handle precisely your communication 
    /// NO SocketHelper object can be shared by a multi threaded application, only ONE message communication can occur at a time
    /// 
    /// Does provide functionalities to send/receive data
    /// </summary>
    public class SocketHelper
    {
        /// <summary>
        /// Default wait time for socket operations (receive / write data)
        /// </summary>
        int _DefaultCommunicationTimeOut = 0;
        /// <summary>
        /// Value is in seconds; the getter turns a stored 0 or negative into 30, so setting 0 reads
        /// back 30 while setting 45 reads back 45.
        /// </summary>
        public int DefaultCommunicationTimeOut
        {
            get
            {
                if (_DefaultCommunicationTimeOut <= 0)
                {
                    return 30;
                }
                else
                {
                    return _DefaultCommunicationTimeOut;
                }
            }
            set
            {
                if (value < 0)
                {
                    _DefaultCommunicationTimeOut = 30; // set default value [30 secs] as it is not possible to set a negative time out
                }
                else
                {
                    _DefaultCommunicationTimeOut = value;
                }
            }
        }

        private string msMonIp;
        public SocketHelper()
        {
            // Read once per instance; SendMessageToLocalPort always connects to this address, so a
            // different address needs a new SocketHelper.
            msMonIp = new syncom.SynCom().GetMonIp();
        }

        /// <summary>
        /// Send a message (socket sync communication) to a local port
        /// </summary>
        public bool SendMessageToLocalPort(SyncMessage oClearMessage, int iPort, string sExpectedResponse = "")
        {
            if (oClearMessage == null)
            {
                throw new ArgumentNullException("oClearMessage", "Server.SendMessageToLocalPort() : Message must not be null");
            }
            if (iPort <= 0)
            {
                throw new ArgumentException(string.Format("Server.SendMessageToLocalPort() : Port value is not correct (must be greater or equal to 0). Actual {0}", iPort), "iPort");
            }
            bool bSuccessSending = true; // be optimistic

            try
            {
                // Failures inside this call come back already wrapped and are wrapped again by the
                // catch below, so the caller gets one Exception whose text holds both messages.
                SyncMessage oResponse = ConnectSendMessageAndRetrieveResponse(oClearMessage, msMonIp, iPort);
                // A null response comes from the inner method when its send wait or peek wait runs
                // out without an error.
                if (oResponse == null)
                {
                    return false;
                }
                // With an expected text the reply must match it exactly with an ordinal,
                // case-sensitive compare; without one any non-empty Message counts, e.g. "OK"
                // passes and "" fails.
                if (!string.IsNullOrEmpty(sExpectedResponse))
                {
                    bSuccessSending = oResponse.Message == sExpectedResponse;
                }
                else
                {
                    bSuccessSending = !string.IsNullOrEmpty(oResponse.Message);
                }
            }
            catch (Exception ex)
            {
                bSuccessSending = false;
                throw new Exception(string.Format("SocketHelper.SendMessageToLocalPort() : Exception. Cannot broadcast to local port {0}. ", iPort) + ex.ToString());
            }
            return bSuccessSending;
        }

        public bool SendMessage(SyncMessage oMessage, Socket oSocketMessage)
        {
            if (oMessage == null)
            {
                throw new ArgumentNullException("oMessage", "SocketHelper.SendMessage : Message provided cannot be NULL");
            }
            if (oSocketMessage == null)
            {
                throw new ArgumentNullException("oSocketMessage", "SocketHelper.SendMessage : Socket provided is NULL, treatment cannot be done");
            }
            if (oSocketMessage.RemoteEndPoint == null)
            {
                throw new ArgumentException("oSocketMessage", "SocketHelper.SendMessage : Remote end point cannot be null");
            }
            var RemoteEndPoint = oSocketMessage.RemoteEndPoint as IPEndPoint;

            int iSentCount = 0;

            try
            {
                // SendTime is stamped before serializing so the value travels in the sent bytes;
                // the caller's object keeps the new stamp afterwards.
                oMessage.SendTime = DateTime.Now;
                byte[] arrMessage = oMessage.BinarySerialize();
                var ar = oSocketMessage.BeginSend(arrMessage, 0, arrMessage.Length, SocketFlags.None, null, null);
                // If the send does not finish within the timeout, EndSend is skipped and the
                // method returns false instead of throwing.
                if (ar.AsyncWaitHandle.WaitOne(new TimeSpan(0, 0, DefaultCommunicationTimeOut)))
                {
                    SocketError socketError;
                    iSentCount = oSocketMessage.EndSend(ar, out socketError);
                    // Zero bytes sent counts as a failure and throws with the SocketError reported
                    // by EndSend.
                    if (iSentCount == 0)
                    {
                        throw new Exception("Error during send. Socket Error : " + socketError.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure in the try, including the zero-byte case, is rethrown as a plain
                // Exception naming the remote address and port.
                throw new Exception(string.Format("SocketHelper.SendMessage : Cannot send message to {0} on port {1}. Exception : {2}", RemoteEndPoint.Address.ToString(), RemoteEndPoint.Port, ex.ToString()));
            }

            return iSentCount > 0;
        }
        public SyncMessage ConnectSendMessageAndRetrieveResponse(SyncMessage oMessage, string sIP, int iPort, int iReceivePort = 0)
        {
            if (oMessage == null)
            {
                throw new ArgumentNullException("oMessage", "SocketHelper.SendMessageAndRetrieveReponse : Message provided cannot be NULL");
            }
            if (string.IsNullOrEmpty(sIP))
            {
                throw new ArgumentNullException("sIP", "SocketHelper.SendMessageAndRetrieveReponse : IP provided cannot be NULL nor empty");
            }
            if (iPort <= 0)
            {
                throw new ArgumentNullException("iPort", string.Format("SocketHelper.SendMessageAndRetrieveReponse : Port provided is not correct (must be greater or equal to 0). Actual {0}", iPort));
            }
            try
            {
                IPAddress oIP;
                // TryParse accepts only literal IPv4 or IPv6 text, so a host name fails here with
                // an ArgumentException that the catch below wraps.
                if (!IPAddress.TryParse(sIP, out oIP))
                {
                    throw new ArgumentException("sIP", string.Format("SocketHelper.SendMessageAndRetrieveReponse : IP provided seems not be in correct format. Actual {0}", sIP));
                }
                // Disposing the TcpClient closes the connection once the reply is deserialized, so
                // each call uses a fresh connection.
                using (TcpClient oSenderClient = new TcpClient())
                {
                    oSenderClient.Connect(new IPEndPoint(oIP, iPort));
                    Socket oSocketMessage = oSenderClient.Client;
                    // if we need to read some data, we just set a read timeout
                    // even if we do not wait a return, this timeout is necessary
                    // because we use Available property to read data returned by the socket
                    oSocketMessage.ReceiveTimeout = DefaultCommunicationTimeOut * 1000;

                    // Returns null in the same cases as SendMessageAndRetrieveResponse, and any
                    // exception it throws, including TimeoutException, is wrapped by the catch
                    // below as a plain Exception.
                    return SendMessageAndRetrieveResponse(oMessage, oSocketMessage);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("SocketHelper.SendMessageAndRetrieveReponse() : Exception. Cannot send message to ip {0} on port {1}. {2}", sIP, iPort, ex.ToString()));
            }
        }
        /// <summary>
        /// UNIQUE function that manages socket communication and message exception handling
        /// </summary>
        public SyncMessage SendMessageAndRetrieveResponse(SyncMessage oMessage, Socket oSocketMessage)
        {

            if (oMessage == null)
            {
                throw new ArgumentNullException("sMessage", "SocketHelper.SendMessageAndRetrieveResponse : Message provided cannot be NULL nor empty");
            }
            if (oSocketMessage == null)
            {
                throw new ArgumentNullException("oSocketMessage", "SocketHelper.SendMessageAndRetrieveResponse : Socket provided is NULL, treatment cannot be done");
            }

            // Stays null, and is returned as null, when the send wait or the peek wait times out.
            SyncMessage oResponse = null;

            try
            {
                oMessage.SendTime = DateTime.Now;
                byte[] arrMessage = oMessage.BinarySerialize();
                // Up to three waits follow, each bounded by the timeout: send completion, data
                // becoming available and the peek, so one call can block about three times the
                // timeout, 90 seconds at the default.
                var ar = oSocketMessage.BeginSend(arrMessage, 0, arrMessage.Length, SocketFlags.None, null, null);
                if (ar.AsyncWaitHandle.WaitOne(new TimeSpan(0, 0, DefaultCommunicationTimeOut)))
                {
                    SocketError socketError;
                    var sentCount = oSocketMessage.EndSend(ar, out socketError);
                    if (sentCount > 0)
                    {
                        // check if socket has responses in Response Buffer
                        var bCheckIfAvailable = RetryUntilSuccessOrTimeout(() => oSocketMessage.Available > 0, new TimeSpan(0, 0, DefaultCommunicationTimeOut), 50);
                        // Available is polled every 50 ms; if nothing arrives within the whole
                        // timeout, a TimeoutException is thrown.
                        if (bCheckIfAvailable)
                        {
                            SocketError socketErrorOperation;
                            // 1 << 17 is 131072 bytes; the peek only proves that bytes arrived,
                            // and the formatter below reads the full message from the stream, so
                            // this size does not cap the reply.
                            byte[] arrResponse = new byte[1 << 17];
                            // Peek leaves the received bytes queued in the socket, so the
                            // deserializer below still reads the message from its first byte.
                            var arSocket = oSocketMessage.BeginReceive(arrResponse, 0, arrResponse.Length, SocketFlags.Peek, out socketErrorOperation, null, null);
                            if (arSocket.AsyncWaitHandle.WaitOne(new TimeSpan(0, 0, DefaultCommunicationTimeOut)))
                            {
                                var sentCountSocket = oSocketMessage.EndReceive(arSocket, out socketErrorOperation);
                                if (sentCountSocket > 0)
                                {
                                    // traitement à effectuer
                                    try
                                    {
                                        // Passing false for ownsSocket means disposing the stream
                                        // leaves the socket open for whoever owns it; reads here
                                        // block subject to the socket's ReceiveTimeout.
                                        using (NetworkStream oResponseStream = new NetworkStream(oSocketMessage, false))
                                        {
                                            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter oBF = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                                            // The binder rejects any type it does not list, so
                                            // such a payload fails inside Deserialize and is
                                            // reported through the catch below as a decrypt error.
                                            oBF.Binder = new SyncMessageBinder();
                                            oResponse = (SyncMessage)oBF.Deserialize(oResponseStream);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        throw new Exception("SocketHelper.SendMessageAndRetrieveResponse() : Decrypt received data error. Exception : " + ex.ToString());
                                    }

                                }
                                else
                                {
                                    throw new Exception("SocketHelper.SendMessageAndRetrieveResponse() : No bytes received. Socket Error code : " + socketErrorOperation.ToString());
                                }

                            }

                        }
                        else
                        {
                            throw new TimeoutException(string.Format("SocketHelper.SendMessageAndRetrieveResponse() : Socket cannot receive any data (wait for {0} secs)", DefaultCommunicationTimeOut));
                        }
                    }
                    else
                    {
                        throw new Exception("SocketHelper.SendMessageAndRetrieveResponse() : No bytes sent. Socket Error code : " + socketError.ToString());
                    }
                }
            }
            catch (Exception)
            {
                // A bare throw keeps the original exception type and stack trace, so callers of
                // this method see TimeoutException as such.
                throw;
            }

            return oResponse;
        }

        #region technical functions


        /// <summary>
        /// Sleeps before each test, so the first check comes after iWaitTime ms; with 30 seconds
        /// and 50 ms the counter runs 0, 50, … 29950, giving at most 600 checks, and the loop ends
        /// at the first true result.
        /// </summary>
        private bool RetryUntilSuccessOrTimeout(Func<bool> oTestingMethod, TimeSpan oTimeOut, int iWaitTime)
        {
            // https://codereview.stackexchange.com/questions/42686/implement-a-timeout-for-polling-in-net
            bool bExecutionResult = false;
            for (int iSpentTime = 0; !bExecutionResult && iSpentTime < oTimeOut.TotalMilliseconds; iSpentTime += iWaitTime)
            {
                Thread.Sleep(iWaitTime);
                bExecutionResult = oTestingMethod.Invoke();
            }
            return bExecutionResult;

        }

        /// <summary>
        /// Restricts deserialized messages to the types a SyncMessage is made of
        /// </summary>
        internal sealed class SyncMessageBinder : SerializationBinder
        {
            /// <summary>
            /// Only the full type name is compared and assemblyName is ignored, so a matching name
            /// from any assembly binds to the local type; any other type name anywhere in the
            /// object graph throws SerializationException and stops deserialization.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(SyncMessage).FullName)
                {
                    return typeof(SyncMessage);
                }
                if (typeName == typeof(MessageType).FullName)
                {
                    return typeof(MessageType);
                }
                if (typeName == typeof(List<string>).FullName)
                {
                    return typeof(List<string>);
                }
                throw new SerializationException(string.Format("SocketHelper : Type {0} is not allowed in a message", typeName));
            }
        }
        #endregion
    }
}
