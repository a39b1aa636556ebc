/*
 * Reports the state of peer stations, counts synchronisation messages and stores eligibility
 * reports for SynCom. StateSynchroLocalNetwork and StateSynchroRemoteNetwork append to one
 * caller-supplied StringBuilder: each record starts with "$" and its fields are separated by "^".
 * The local method probes LAN peers over HTTP, and the remote method asks the data web service for
 * its peers. The counting methods build SQL on MESSAGES, MESSAGESTRAITES, ARCHIVES and per-licence
 * tables, quoting names with SqlIdentifier and text with SqlLiteral, or call stored procedures
 * with SqlParameter lists. Most public methods log exceptions through Log.Ecrire and return a
 * fallback value instead of throwing. The two status builders, CreateWcfMaintenanceClient and
 * GetNbMessagesToGetToApplicationOptimize have no catch.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using SynRegister;
using BravaTor;
using System.IO;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.Xml.XPath;
using System.Collections;
using System.Collections.Generic;
using ElsaNor;
using Microsoft.Win32;
using RensaVan;
using System.ServiceModel;
using System.ServiceModel.Channels;
using SynXML;
using System.Data;
using SynFTP;
using SynSecure;

namespace syncom
{
	public partial class SynCom : Isyncom
	{
		/// <summary>
		/// Makes a value fit inside a single-quoted SQL string literal by doubling each quote, so
		/// O'Brien becomes O''Brien. A null value gives an empty string, so it matches the same
		/// rows as ''. Callers must still supply the surrounding quotes themselves.
		/// </summary>
		private static string SqlLiteral(string value)
		{
			if (value == null)
			{
				return "";
			}
			return value.Replace("'", "''");
		}

		/// <summary>
		/// Wraps a name as a bracketed SQL Server identifier and doubles any closing bracket, so
		/// a]b becomes [a]]b]. A null name gives [], which no table matches, so the query then
		/// fails and the caller's catch handles it.
		/// </summary>
		private static string SqlIdentifier(string name)
		{
			return "[" + (name ?? "").Replace("]", "]]") + "]";
		}

		/// <summary>
		/// Appends one record for each peer known to the data web service, in the form
		/// $guid^distant^online^count^ with an optional type^ field. The record's second field is
		/// the literal word distant, where StateSynchroLocalNetwork puts an IP address. The method
		/// is static and reads only ms_config, the licence file and the service.
		/// </summary>
		private static void StateSynchroRemoteNetwork(StringBuilder sbReturn)
		{
			//GET Status Remote Poste
			WebServiceAccess wsAccess = new WebServiceAccess();
			TestDorsatix(wsAccess);
			// The configured data URL replaces the proxy's address only when it is non-empty, so
			// an empty setting keeps the address WebServiceAccess already holds.
			if (ms_config.UrlDonnees != "")
			{
				wsAccess.SeturlWsDonnees(ms_config.UrlDonnees);
			}
			// When the licence file is absent, the key stays empty and an encrypted empty string
			// is sent to the service.
			string licencekey = "";

			if (File.Exists(ClassConst.Path_LicenceFile))
			{
				IniFile iniFile = new IniFile(ClassConst.Path_LicenceFile);
				licencekey = licencekey + iniFile.IniReadValue("LICENCE", "CLE1");
			}

			// The WS password and the licence key are both encrypted with Crypte.CrypteChaine
			// using the same two extra arguments before they are sent.
			string resultString = wsAccess.WS_Donnees.GetRemotePostes(Crypte.CrypteChaine(Secure.GetMotDePasseWS(), "KEYPLACEHOLDER16", "KEYPLACEHOLDER16"), Crypte.CrypteChaine(licencekey, "KEYPLACEHOLDER16", "KEYPLACEHOLDER16"));

			// The service answer is a "$"-separated list of entries, each of the form guid£date
			// with an optional third field £type. Empty entries are dropped, so an empty answer
			// gives no records; a non-empty entry without "£" makes the index 1 access throw.
			foreach (string remote_poste in resultString.Split(new char[] { '$' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string guid_remote_peer = remote_poste.Split(new char[] { '£' })[0];
				string datePoste = remote_poste.Split(new char[] { '£' })[1];
				// App_Type stays empty for two-field entries, and the record then omits its fifth
				// field.
				string App_Type = "";
				if (remote_poste.Split(new char[] { '£' }).Length > 2)
				{
					App_Type = remote_poste.Split(new char[] { '£' })[2];
				}
				// The check searches the whole builder text for the guid, not only the guid
				// fields. Any guid already written by an earlier call on the same builder, for
				// example by StateSynchroLocalNetwork, is skipped, so no second "distant" record
				// is added for it.
				if (!sbReturn.ToString().Contains(guid_remote_peer))
				{
					sbReturn.Append('$');
					sbReturn.Append(guid_remote_peer);
					sbReturn.Append('^');
					sbReturn.Append("distant");
					sbReturn.Append('^');

					// A peer is reported online only if its last date is within ten minutes of the
					// local clock. Example: date 14:00 and now 14:15 gives 14:00 < 14:05, so false
					// is appended. DateTime.Parse throws on an unreadable date, which aborts the
					// whole method.
					if (DateTime.Parse(datePoste) < DateTime.Now.AddMinutes(-10))
					{
						sbReturn.Append(false);
					}
					else
					{
						sbReturn.Append(true);
					}
					sbReturn.Append('^');
					

					//Envoyer le nb de message a envoyé du local au remote									
					sbReturn.Append(wsAccess.WS_Donnees.GetNbLocalMessageToSend(Crypte.CrypteChaine(Secure.GetMotDePasseWS(), "KEYPLACEHOLDER16", "KEYPLACEHOLDER16"), Crypte.CrypteChaine(guid_remote_peer, "KEYPLACEHOLDER16", "KEYPLACEHOLDER16")).ToString());
					// The count is the number of local messages still waiting for this remote
					// peer, as reported by the service.
					sbReturn.Append('^');
					if (!string.IsNullOrEmpty(App_Type))
					{
						sbReturn.Append(App_Type);
						sbReturn.Append('^');
					}
				}
			}

		}

		/// <summary>
		/// Appends one record for each station returned by GetMontparnasses. A station that answers
		/// its /TEST page gives $guid^ip^True^machinename^, and any other station gives
		/// $guid^ip^False^-1^. Each station costs one or two blocking HTTP requests, made one after
		/// another.
		/// </summary>
		private void StateSynchroLocalNetwork(StringBuilder sbReturn)
		{
			List<SynGare> goodMontparnasses = GetMontparnasses();
			foreach (SynGare synGare in goodMontparnasses)
			{
				sbReturn.Append('$');
				sbReturn.Append(synGare.guid);
				sbReturn.Append('^');
				sbReturn.Append(synGare.ip);
				sbReturn.Append('^');

				// Only the exact reply OK counts as reachable; any other text, including an error
				// reply, takes the offline branch.
				if (httprequete("http://" + synGare.ip + ":" + ClassConst.PortWebServerGare + "/TEST") == "OK")
				{
					sbReturn.Append(true);
					sbReturn.Append('^');

					sbReturn.Append(httprequete("http://" + synGare.ip + ":" + ClassConst.PortWebServerGare + "/MACHINENAME"));
					sbReturn.Append('^');


				}
				else
				{
					sbReturn.Append(false);
					sbReturn.Append('^');

					sbReturn.Append("-1");
					sbReturn.Append('^');
					sbReturn.Append("");
				}
			}
		}


		//*****************************************************
		//*** Methodes DLL
		//*****************************************************

		public bool SetCle(string id, string valeur)
		{
			return true;

		}

		public string GetCle(string NomCle)
		{
			return "";


		}

		/// <summary>
		/// Returns null, not an empty list, when Partage.GetPartages throws, so callers must check
		/// for null before using the result.
		/// </summary>
		public IList<string> GetPartages(string Application)
		{
			try
			{
				return Partage.GetPartages(Application);
			}
			catch (Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERROR);
				return null;
			}


		}
		/// <summary>
		/// Joins the shares with "$" separators into one string. Example: a and b give "a$b$", and
		/// TrimEnd turns that into "a$b". An empty list gives "". A failure gives the literal text
		/// Erreur rather than null.
		/// </summary>
		public string GetPartagesForWindev(string Application)
		{
			try
			{
				string res = "";
				foreach (string part in Partage.GetPartages(Application))
				{
					res += part + "$";
				}
				// TrimEnd strips every trailing "$", including any that were part of the last
				// share name itself.
				res = res.TrimEnd(new char[] { '$' });
				return res;
			}
			catch (Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERROR);
				return "Erreur";
			}


		}

		/// <summary>
		/// Builds a maintenance service proxy over basic HTTP with every size limit raised to
		/// int.MaxValue, so large buffered replies are not cut off by the default quotas. The address
		/// of config.ini [WS] URLMAINTENANCE, when set, comes first. Only an https address switches
		/// the binding to transport security.
		/// </summary>
		public static IMaintenance CreateWcfMaintenanceClient()
		{
			BasicHttpBinding binding = new BasicHttpBinding();
			binding.MaxBufferSize = int.MaxValue;
			binding.MaxBufferPoolSize = int.MaxValue;
			binding.MaxReceivedMessageSize = int.MaxValue;
			// TimeSpan(days, hours, minutes, seconds): opening and closing a channel may each take
			// one minute, and waiting for a reply may take ten minutes.
			binding.CloseTimeout = new TimeSpan(0, 0, 1, 0);
			binding.OpenTimeout = new TimeSpan(0, 0, 1, 0);
			binding.ReceiveTimeout = new TimeSpan(0, 0, 10, 0);
			binding.MessageEncoding = WSMessageEncoding.Text;
			binding.TextEncoding = System.Text.Encoding.UTF8;
			binding.TransferMode = TransferMode.Buffered;


			ChannelFactory<IMaintenance> channelFactory;
			if (ms_config.UrlMaintenance != "")
			{
				// An http address set in the configuration keeps the binding's default security
				// mode, so only an https address gets transport security here.
				if (ms_config.UrlMaintenance.StartsWith("https:", StringComparison.OrdinalIgnoreCase))
					binding.Security.Mode = BasicHttpSecurityMode.Transport;
				channelFactory = new ChannelFactory<IMaintenance>(
					binding,
					new EndpointAddress(ms_config.UrlMaintenance));
			}
			else if (ms_config.UseServeurProd)
			{
				binding.Security.Mode = BasicHttpSecurityMode.Transport;
				channelFactory = new ChannelFactory<IMaintenance>(
					binding,
					new EndpointAddress(ClassConst.URLMAINTENANCEPROD));
			}
			else
			{
				channelFactory = new ChannelFactory<IMaintenance>(
					binding,
					new EndpointAddress(ClassConst.URLMAINTENANCE));
			}




			// The factory is not kept. The caller receives only the channel proxy and is
			// responsible for closing or aborting it.
			return channelFactory.CreateChannel();
		}

		/// <summary>
		/// Returns the last write time of the licence's folder under the FTP save root. On any
		/// exception it logs the error and returns DateTime.MinValue. For a folder that does not
		/// exist, Directory.GetLastWriteTime returns 1 January 1601 (UTC, shown in local time)
		/// rather than throwing.
		/// </summary>
		public DateTime GetLastDateUploadSave(string _application)
		{
			DateTime _date = DateTime.MinValue;

			try
			{
				string _licence = get_Licence(_application);

				string _path = ClassConst.Path_ServerFTPSavedRepertories + "\\" + _licence;

				_date = Directory.GetLastWriteTime(_path);

			}
			catch (Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERROR);
				_date = DateTime.MinValue;
			}
			return _date;

		}

		/// <summary>
		/// Returns 0 when backup is not active for the application and -1 when the query throws, so
		/// callers can tell "nothing to count" from a failure.
		/// </summary>
		public long GetNbMessagesSaved(string _application)
		{


			long _nbMessageSave = 0;
			try
			{
				if (!SaveIsActive(_application))
				{
					return 0;
				}

				string _suffixBaseNameForTest = "";
				
				// With the test database, the table name gains a TEST_ prefix before the licence.
				// Example: licence ABC123 gives [MESSAGES_TEST_ABC123], and without test mode it
				// gives [MESSAGES_ABC123]. The table is always read from the SYNBASE_SAUVEGARDE
				// database.
				if (ClassSQL.BaseTest)
				{
					_suffixBaseNameForTest= "TEST_";
				}
				// COUNT(DISTINCT) counts each message number once, even if the backup table holds
				// several rows for the same message.
				_nbMessageSave = ClassSQL.NbEnreg("SELECT COUNT(DISTINCT IDNUMMESSAGE) FROM SYNBASE_SAUVEGARDE.dbo." + SqlIdentifier("MESSAGES_" + _suffixBaseNameForTest + get_Licence(_application)) + ";");
				


			}
			catch (Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERROR);
				_nbMessageSave = -1;
			}

			return _nbMessageSave;
		}

		/// <summary>
		/// Passes the report's twenty fields to the InsertEligibilityReport stored procedure. The
		/// parameter names must match the procedure's own parameters. A null report or any database
		/// error is logged and turns the result into false.
		/// </summary>
		public bool InsertElegibilityReport(EligibilityReport _rapport)
		{
			bool _ret = true;

			try
			{
				List<SqlParameter> _array_param = new List<SqlParameter>();
				SqlParameter _param = new SqlParameter("@Licence", SqlDbType.NVarChar);
				_param.Value = _rapport.Licence;
				_array_param.Add(_param);

				_param = new SqlParameter("@ComputerName", SqlDbType.NVarChar);
				_param.Value = _rapport.ComputerName;
				_array_param.Add(_param);

				// The report type is cast to a byte to fit the TinyInt parameter, so its value
				// must lie between 0 and 255.
				_param = new SqlParameter("@RapportType", SqlDbType.TinyInt);
				_param.Value = (Byte)_rapport.Type;
				_array_param.Add(_param);

				_param = new SqlParameter("@LocalIP", SqlDbType.NVarChar);
				_param.Value = _rapport.LocalIP;
				_array_param.Add(_param);

				_param = new SqlParameter("@PublicIP", SqlDbType.NVarChar);
				_param.Value = _rapport.PublicIP;
				_array_param.Add(_param);


				_param = new SqlParameter("@OS", SqlDbType.NVarChar);
				_param.Value = _rapport.Os;
				_array_param.Add(_param);

				_param = new SqlParameter("@Processor", SqlDbType.NVarChar);
				_param.Value = _rapport.Processor;
				_array_param.Add(_param);

				_param = new SqlParameter("@RAM", SqlDbType.NVarChar);
				_param.Value = _rapport.Ram;
				_array_param.Add(_param);

				_param = new SqlParameter("@HardDisk", SqlDbType.NVarChar);
				_param.Value = _rapport.HardDisk;
				_array_param.Add(_param);


				_param = new SqlParameter("@Framework", SqlDbType.NVarChar);
				_param.Value = _rapport.Framework;
				_array_param.Add(_param);

				_param = new SqlParameter("@FTPDownloadDebit", SqlDbType.NVarChar);
				_param.Value = _rapport.DebitDownloadFTP;
				_array_param.Add(_param);

				_param = new SqlParameter("@FTPUploadDebit", SqlDbType.NVarChar);
				_param.Value = _rapport.DebitUpload;
				_array_param.Add(_param);

				_param = new SqlParameter("@HTTPDownloadDebit", SqlDbType.NVarChar);
				_param.Value = _rapport.DebitDownloadHTTP;
				_array_param.Add(_param);

				_param = new SqlParameter("@SizeVegaDirectoryDetails", SqlDbType.NVarChar);
				_param.Value = _rapport.SizeDetails;
				_array_param.Add(_param);

				_param = new SqlParameter("@Antivirus", SqlDbType.NVarChar);
				_param.Value = _rapport.Antivirus;
				_array_param.Add(_param);


				_param = new SqlParameter("@FireWall", SqlDbType.NVarChar);
				_param.Value = _rapport.Firewall;
				_array_param.Add(_param);

				
				_param = new SqlParameter("@Summary", SqlDbType.NVarChar);
				_param.Value = _rapport.Summary;
				_array_param.Add(_param);

				_param = new SqlParameter("@FAI", SqlDbType.NVarChar);
				_param.Value = _rapport.FAI;
				_array_param.Add(_param);

				_param = new SqlParameter("@OtherData", SqlDbType.NVarChar);
				_param.Value = _rapport.OtherDatas;
				_array_param.Add(_param);

				_param = new SqlParameter("@GraphicCard", SqlDbType.NVarChar);
				_param.Value = _rapport.GraphicCard;
				_array_param.Add(_param);

				_ret = ClassSQL.ExecuteProcStock("InsertEligibilityReport", _array_param);


			}
			catch (Exception ex)
			{
				Log.Ecrire("Erreur lors de l'insertion du rapport d'élégibilité \n" + ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERROR);
				_ret = false;
			}
			return _ret;
		}

		/// <summary>
		/// Calls the same procedure but reads its first result cell as the new identifier. The
		/// result is -1 when the DataSet is null or the call throws. An empty result table makes
		/// the row access throw, so that case also gives -1.
		/// </summary>
		public long InsertElegibilityReportWithReturn(EligibilityReport _rapport)
		{
			long _ret = -1;

			try
			{
				List<SqlParameter> _array_param = new List<SqlParameter>();
				SqlParameter _param = new SqlParameter("@Licence", SqlDbType.NVarChar);
				_param.Value = _rapport.Licence;
				_array_param.Add(_param);

				_param = new SqlParameter("@ComputerName", SqlDbType.NVarChar);
				_param.Value = _rapport.ComputerName;
				_array_param.Add(_param);

				_param = new SqlParameter("@RapportType", SqlDbType.TinyInt);
				_param.Value = (Byte)_rapport.Type;
				_array_param.Add(_param);

				_param = new SqlParameter("@LocalIP", SqlDbType.NVarChar);
				_param.Value = _rapport.LocalIP;
				_array_param.Add(_param);

				_param = new SqlParameter("@PublicIP", SqlDbType.NVarChar);
				_param.Value = _rapport.PublicIP;
				_array_param.Add(_param);


				_param = new SqlParameter("@OS", SqlDbType.NVarChar);
				_param.Value = _rapport.Os;
				_array_param.Add(_param);

				_param = new SqlParameter("@Processor", SqlDbType.NVarChar);
				_param.Value = _rapport.Processor;
				_array_param.Add(_param);

				_param = new SqlParameter("@RAM", SqlDbType.NVarChar);
				_param.Value = _rapport.Ram;
				_array_param.Add(_param);

				_param = new SqlParameter("@HardDisk", SqlDbType.NVarChar);
				_param.Value = _rapport.HardDisk;
				_array_param.Add(_param);


				_param = new SqlParameter("@Framework", SqlDbType.NVarChar);
				_param.Value = _rapport.Framework;
				_array_param.Add(_param);

				_param = new SqlParameter("@FTPDownloadDebit", SqlDbType.NVarChar);
				_param.Value = _rapport.DebitDownloadFTP;
				_array_param.Add(_param);

				_param = new SqlParameter("@FTPUploadDebit", SqlDbType.NVarChar);
				_param.Value = _rapport.DebitUpload;
				_array_param.Add(_param);


				_param = new SqlParameter("@HTTPDownloadDebit", SqlDbType.NVarChar);
				_param.Value = _rapport.DebitDownloadHTTP;
				_array_param.Add(_param);


				_param = new SqlParameter("@SizeVegaDirectoryDetails", SqlDbType.NVarChar);
				_param.Value = _rapport.SizeDetails;
				_array_param.Add(_param);

				_param = new SqlParameter("@Antivirus", SqlDbType.NVarChar);
				_param.Value = _rapport.Antivirus;
				_array_param.Add(_param);


				_param = new SqlParameter("@FireWall", SqlDbType.NVarChar);
				_param.Value = _rapport.Firewall;
				_array_param.Add(_param);

				_param = new SqlParameter("@Summary", SqlDbType.NVarChar);
				_param.Value = _rapport.Summary;
				_array_param.Add(_param);

				_param = new SqlParameter("@FAI", SqlDbType.NVarChar);
				_param.Value = _rapport.FAI;
				_array_param.Add(_param);

				_param = new SqlParameter("@OtherData", SqlDbType.NVarChar);
				_param.Value = _rapport.OtherDatas;
				_array_param.Add(_param);

				_param = new SqlParameter("@GraphicCard", SqlDbType.NVarChar);
				_param.Value = _rapport.GraphicCard;
				_array_param.Add(_param);

				DataSet ds = ClassSQL.ExecuteProcStockAvecRetour("InsertEligibilityReport", _array_param);

				if (ds!=null)
				{
					// If the cell is not a number, TryParse sets _ret to 0, not -1, so callers
					// should treat any value below 1 as a failure.
					long.TryParse(ds.Tables[0].Rows[0][0].ToString(), out _ret);
				}


			}
			catch (Exception ex)
			{
				Log.Ecrire("Erreur lors de l'insertion du rapport d'élégibilité \n" + ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERROR);
				_ret = -1;
			}
			return _ret;
		}

		/// <summary>
		/// Inserts the report as InsertElegibilityReportWithReturn does, then uses the returned
		/// identifier to read the row's GUID. Guid.Empty is returned when no id greater than 0
		/// comes back, when no row is found, or when any step throws.
		/// </summary>
		public Guid InsertElegibilityReportWithReturnGUID(EligibilityReport _rapport)
		{
			Guid _ret = Guid.Empty;

			try
			{
				List<SqlParameter> _array_param = new List<SqlParameter>();
				SqlParameter _param = new SqlParameter("@Licence", SqlDbType.NVarChar);
				_param.Value = _rapport.Licence;
				_array_param.Add(_param);

				_param = new SqlParameter("@ComputerName", SqlDbType.NVarChar);
				_param.Value = _rapport.ComputerName;
				_array_param.Add(_param);

				_param = new SqlParameter("@RapportType", SqlDbType.TinyInt);
				_param.Value = (Byte)_rapport.Type;
				_array_param.Add(_param);

				_param = new SqlParameter("@LocalIP", SqlDbType.NVarChar);
				_param.Value = _rapport.LocalIP;
				_array_param.Add(_param);

				_param = new SqlParameter("@PublicIP", SqlDbType.NVarChar);
				_param.Value = _rapport.PublicIP;
				_array_param.Add(_param);


				_param = new SqlParameter("@OS", SqlDbType.NVarChar);
				_param.Value = _rapport.Os;
				_array_param.Add(_param);

				_param = new SqlParameter("@Processor", SqlDbType.NVarChar);
				_param.Value = _rapport.Processor;
				_array_param.Add(_param);

				_param = new SqlParameter("@RAM", SqlDbType.NVarChar);
				_param.Value = _rapport.Ram;
				_array_param.Add(_param);

				_param = new SqlParameter("@HardDisk", SqlDbType.NVarChar);
				_param.Value = _rapport.HardDisk;
				_array_param.Add(_param);


				_param = new SqlParameter("@Framework", SqlDbType.NVarChar);
				_param.Value = _rapport.Framework;
				_array_param.Add(_param);

				_param = new SqlParameter("@FTPDownloadDebit", SqlDbType.NVarChar);
				_param.Value = _rapport.DebitDownloadFTP;
				_array_param.Add(_param);

				_param = new SqlParameter("@FTPUploadDebit", SqlDbType.NVarChar);
				_param.Value = _rapport.DebitUpload;
				_array_param.Add(_param);


				_param = new SqlParameter("@HTTPDownloadDebit", SqlDbType.NVarChar);
				_param.Value = _rapport.DebitDownloadHTTP;
				_array_param.Add(_param);


				_param = new SqlParameter("@SizeVegaDirectoryDetails", SqlDbType.NVarChar);
				_param.Value = _rapport.SizeDetails;
				_array_param.Add(_param);

				_param = new SqlParameter("@Antivirus", SqlDbType.NVarChar);
				_param.Value = _rapport.Antivirus;
				_array_param.Add(_param);


				_param = new SqlParameter("@FireWall", SqlDbType.NVarChar);
				_param.Value = _rapport.Firewall;
				_array_param.Add(_param);

				_param = new SqlParameter("@Summary", SqlDbType.NVarChar);
				_param.Value = _rapport.Summary;
				_array_param.Add(_param);

				_param = new SqlParameter("@FAI", SqlDbType.NVarChar);
				_param.Value = _rapport.FAI;
				_array_param.Add(_param);

				_param = new SqlParameter("@OtherData", SqlDbType.NVarChar);
				_param.Value = _rapport.OtherDatas;
				_array_param.Add(_param);

				_param = new SqlParameter("@GraphicCard", SqlDbType.NVarChar);
				_param.Value = _rapport.GraphicCard;
				_array_param.Add(_param);

				DataSet ds = ClassSQL.ExecuteProcStockAvecRetour("InsertEligibilityReport", _array_param);

				if (ds!=null)
				{
					long _id = -1;
					long.TryParse(ds.Tables[0].Rows[0][0].ToString(), out _id);

					if (_id>0)
					{
						// The id is a parsed long, so it is concatenated into the query as a plain
						// number.
						var result = ClassSQL.ExecuteAvecRetour("SELECT GUID FROM ELIGIBILITYREPORT WHERE Identifiant="+_id+";");

						if (result!=null  && result.Count>0)
						{
							// new Guid throws on text that is not a GUID, and the catch below then
							// returns Guid.Empty.
							_ret = new Guid(result[0][0].ToString());
						}
					}
				}


			}
			catch (Exception ex)
			{
				Log.Ecrire("Erreur lors de l'insertion du rapport d'élégibilité \n" + ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERROR);
				_ret = Guid.Empty;
			}
			return _ret;
		}



		/// <summary>
		/// Delegates sending to the report's own SendOnWCF method. Any exception is logged and
		/// reported as false.
		/// </summary>
		public bool SendEligibilityReport(EligibilityReport _rapport)
		{
			try
			{
				return _rapport.SendOnWCF();
			}
			catch (Exception ex)
			{
				Log.Ecrire("Erreur lors de l'envoi du rapport d'élégibilité \n" + ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERROR);
				return false;
			}
		}

		/// <summary>
		/// Retourne toutes les applications
		/// </summary>
		public List<SynApplicationMetier> GetAllApplications()
		{
			try
			{
				List<SynApplicationMetier> _liste = new List<SynApplicationMetier>();
				string _query = "";

				// In web-service mode the query also fetches SYNCHROVERSION, and the loop then
				// reads a fifth column.
				if (ClassConst.ModeWebService)
				{
					_query = "SELECT APPLICATION,CURSEUR,DATEDERNIERCONTACT,NAME,SYNCHROVERSION FROM APPLICATIONS ";
				}
				else
				{
					_query = "SELECT APPLICATION,CURSEUR,DATEDERNIERCONTACT,NAME FROM APPLICATIONS";
				}

				List<object[]> _result = ClassSQL.ExecuteAvecRetour(_query);
				// Null means the query failed, while an empty list means the table has no rows.
				// Callers must keep these two cases apart.
				if (_result == null)
				{
					return null;
				}
				if (_result.Count > 0)
				{


					for (int i = 0; i < _result.Count; i++)
					{
						// long.Parse and DateTime.Parse throw on an empty or unreadable cell. One
						// such row makes the whole method return null rather than skipping that
						// row.
						SynApplicationMetier _tmpApp = new SynApplicationMetier(_result[i][0].ToString(), long.Parse(_result[i][1].ToString()), DateTime.Parse(_result[i][2].ToString()));
						_tmpApp.Name = _result[i][3].ToString();
						if (ClassConst.ModeWebService)
						{
							double _resDouble = 0d;
							// An unreadable version leaves _resDouble at 0.
							double.TryParse(_result[i][4].ToString(), out _resDouble);
							_tmpApp.SynchroVersion = _resDouble;
						}

						_liste.Add(_tmpApp);
					}
				}

				return _liste;
			}
			catch (Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERROR);
				return null;
			}
		}

		/// <summary>
		/// Retourne toutes les applications d'une licence
		/// </summary>
		public List<SynApplicationMetier> GetApplicationsByLicence(String _licence)
		{
			try
			{
				List<SynApplicationMetier> _liste = new List<SynApplicationMetier>();

				String _query = "";
				if (ClassConst.ModeWebService)
				{
					_query = "SELECT APPLICATION,CURSEUR,DATEDERNIERCONTACT,NAME,SYNCHROVERSION,IDNUM  FROM APPLICATIONS WHERE RIGHT(APPLICATION,6) = '" + SqlLiteral(_licence) + "'";
				}
				else
				{
					_query = "SELECT APPLICATION,CURSEUR,DATEDERNIERCONTACT,NAME  FROM APPLICATIONS  WHERE RIGHT(APPLICATION,6) = '" + SqlLiteral(_licence) + "'";
				}

				List<object[]> _result = ClassSQL.ExecuteAvecRetour(_query);
				if (_result == null)
				{
					return null;
				}
				
				if (_result.Count > 0)
				{
					for (int i = 0; i < _result.Count; i++)
					{
						SynApplicationMetier _tmpApp = new SynApplicationMetier(_result[i][0].ToString(), long.Parse(_result[i][1].ToString()), DateTime.Parse(_result[i][2].ToString()));
						_tmpApp.Name = _result[i][3].ToString();
						// Optional columns are detected by the row's width rather than by the mode
						// flag, so in local mode SynchroVersion and IDNum keep their defaults.
						if (_result[i].Length > 4)
						{
							double _resDouble = 0d;
							double.TryParse(_result[i][4].ToString(), out _resDouble);
							_tmpApp.SynchroVersion = _resDouble;
						}
						if (_result[i].Length > 5)
						{
							int _resIDNUM = 0;
							int.TryParse(_result[i][5].ToString(), out _resIDNUM);
							_tmpApp.IDNum = _resIDNUM;
						}
						_liste.Add(_tmpApp);
					}
				}

				return _liste;
			}
			catch (Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERROR);
				return null;
			}
		}

		//Depuis plateforme pour tester le flux
		public long GetNbMessagesToGetToApplication(string _application)
		{
			SynApplicationMetier appTmp = new SynApplicationMetier(_application, false, null);

			long _nbmessages = 0;

			// Counts messages still waiting for the application: messages not sent by it,
			// addressed to its software type or to the application itself, and with no row in the
			// treated table for this application. The LEFT JOIN with IS NULL is what excludes the
			// treated ones.
			string _messageTable = "MESSAGES";
			string _messageTreatedTable = "MESSAGESTRAITES";

			try
			{
				// With separate tables in web-service mode, both table names gain the licence
				// suffix. Example: licence ABC123 gives [MESSAGES_ABC123] and
				// [MESSAGESTRAITES_ABC123].
				if (ClassConst.ModeWebService && ms_config.WSSeperateTable)
				{
					_messageTable = _messageTable + "_" + get_Licence(_application);
					_messageTreatedTable = _messageTreatedTable + "_" + get_Licence(_application);
				}

				List<object[]> _result = ClassSQL.ExecuteAvecRetour(" SELECT COUNT(m.IDNUMMESSAGE) " +
																	" FROM " + SqlIdentifier(_messageTable) + " as m " +
																	" LEFT OUTER JOIN " + SqlIdentifier(_messageTreatedTable) + " as mt ON m.IDNUMMESSAGE = mt.IDNUMMESSAGE AND mt.APPLICATION = '" + SqlLiteral(_application) + "' " +
																	" WHERE  " +
																	"EMETTEUR <> '" + SqlLiteral(_application) + "' " +
																	"AND " +
																	"(" +
																	"TYPEDEST = '" + SqlLiteral(get_Logiciel(_application)) + "' OR TYPEDEST = '" + SqlLiteral(_application) + "' 		" +
																	")"						+
                                                                    "AND" +
																	" mt.IDNUMMESSAGE IS NULL" +
																	";"
																	);


				if (_result != null)
				{
					if (_result.Count > 0)
					{
						long.TryParse(_result[0][0].ToString(), out _nbmessages);
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are only logged, so a failure returns 0, the same as an empty queue.
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERROR);
			}


			return _nbmessages;
		}


		//Depuis plateforme pour tester le flux
		public long GetNbMessagesToGetToApplicationOptimize(string _application)
		{
			// Computes the same pending count through the GetNbMessageToApplicationWithIDNum
			// procedure, which also receives the application's IDNum from CacheSynchro. This
			// method has no catch, so database errors reach the caller. A missing table or row
			// gives 0.
			long _nbmessages = 0;

			List<SqlParameter> _array_param = new List<SqlParameter>();
			SqlParameter _param = new SqlParameter("@application", SqlDbType.NVarChar);
			_param.Value = _application;
			_array_param.Add(_param);

			_param = new SqlParameter("@licence", SqlDbType.NVarChar);
			_param.Value = get_Licence(_application);
			_array_param.Add(_param);

			_param = new SqlParameter("@logiciel", SqlDbType.NVarChar);
			_param.Value = get_Logiciel(_application);
			_array_param.Add(_param);

			_param = new SqlParameter("@idnumapplication", SqlDbType.Int);
			_param.Value = CacheSynchro.GetIdNum(_application);
			_array_param.Add(_param);

			DataSet ds = ClassSQL.ExecuteProcStockAvecRetour("GetNbMessageToApplicationWithIDNum", _array_param);
			if (ds != null)
			{
				if (ds.Tables.Count > 0)
				{
					if (ds.Tables[0].Rows.Count > 0)
					{
						long.TryParse(ds.Tables[0].Rows[0][0].ToString(), out _nbmessages);
					}
				}
			}

			

			return _nbmessages;
		}

		public long GetNbMessagesToGetToApplicationLocal(string _application)
		{
			SynApplicationMetier appTmp = new SynApplicationMetier(_application, false, null);
			long _nbmessages = 0;
			try
			{

				
				// The starting id for this application sets the lower bound of the count. Messages
				// numbered below it are not counted.
				long _minIDForThisApplication = GetNextIDMessageForThisApplication(_application, false);

				// The %CURSEUR% marker is replaced with the id filter. Example: a minimum of 120
				// makes the query end with AND IDNUMMESSAGE >= 120.
				List<object[]> _result = ClassSQL.ExecuteAvecRetour(("SELECT COUNT(*) from MESSAGES WHERE EMETTEUR != '" + SqlLiteral(_application) + "'  %CURSEUR% ").Replace("%CURSEUR%", " AND IDNUMMESSAGE >= " + _minIDForThisApplication));


				if (_result != null && _result.Count > 0)
				{
					long.TryParse(_result[0][0].ToString(), out _nbmessages);
				}
			}
			catch (Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERROR);
			}


			return _nbmessages;
		}

		public long GetNbMessageArchive()
		{
			long _nbMessageArchive = 0;

			try
			{

				// On SQL Server the count is the row count stored for the heap (indid 0) or
				// clustered index (indid 1) of ARCHIVES, so the table is not scanned. On SQL CE
				// the method counts distinct IDMESSAGE values instead, so the two figures measure
				// different things.
				string _archiveCountQuerySQLServer = "SELECT i.rowcnt[Row_Count]\r\nFROM sys.sysindexes i WITH(NOLOCK)\r\nWHERE i.indid in (0,1) AND id = object_id('ARCHIVES');";
				string _archiveCountQuerySQLCE = "select count(*) from ( select distinct IDMESSAGE FROM ARCHIVES WITH(NOLOCK) )";
				_nbMessageArchive = ClassSQL.NbEnreg(ClassSQL.UseSqlCe() ? _archiveCountQuerySQLCE : _archiveCountQuerySQLServer);
			}
			catch (Exception ex)
			{

				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERROR);
			}

			return _nbMessageArchive;
		}


		/// <summary>
		/// Counts the rows of the treated table for this application, using the per-licence table
		/// under the same condition as GetNbMessagesToGetToApplication. A failure is logged and
		/// returns 0.
		/// </summary>
		public long GetNbMessagesTreated(string _application)
		{
			long _nbmessages = 0;
			string _messageTreatedTable = "MESSAGESTRAITES";

			try
			{
				if (ClassConst.ModeWebService && ms_config.WSSeperateTable)
				{

					_messageTreatedTable = _messageTreatedTable + "_" + get_Licence(_application);
				}

				List<object[]> _result = ClassSQL.ExecuteAvecRetour("SELECT COUNT(IDMESSAGE) FROM " + SqlIdentifier(_messageTreatedTable) + " WHERE  APPLICATION='" + SqlLiteral(_application) + "';");

				if (_result != null && _result.Count > 0)
				{
					long.TryParse(_result[0][0].ToString(), out _nbmessages);
				}
			}
			catch (Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERROR);
			}


			return _nbmessages;
		}

		/// <summary>
		/// Unlike GetNbMessagesTreated, this method starts at -1, so an exception or an empty
		/// result returns -1. A non-numeric count gives 0.
		/// </summary>
		public long GetNbMessagesTreatedLocal(string _application,string _gare="")
		{
			long _nbmessages = -1;
			string _messageTreatedTable = "MESSAGESTRAITES";

			try
			{
				// A non-empty station name is appended to the table name, with double quotes
				// doubled so the name stays inside the quoted identifier. Example: G1 gives
				// "MESSAGESTRAITES_G1".
				if (!string.IsNullOrEmpty(_gare))
				{

					_messageTreatedTable = _messageTreatedTable + "_" + _gare.Replace("\"", "\"\"");
				}

				List<object[]> _result = ClassSQL.ExecuteAvecRetour("SELECT COUNT(IDMESSAGE) FROM \""+_messageTreatedTable+"\" WHERE APPLICATION='"+SqlLiteral(_application)+"'");

				if (_result != null && _result.Count > 0)
				{
					long.TryParse(_result[0][0].ToString(), out _nbmessages);
				}
			}
			catch (Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERROR);
			}


			return _nbmessages;
		}
	}
}
