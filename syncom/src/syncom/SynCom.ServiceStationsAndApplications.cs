using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Windows.Forms;
using SynFTP;
using BravaTor;
using ElsaNor;
using SynSecure;
using System.Diagnostics;
using System.Runtime.Serialization.Json;
using SynRegister;
using Ionic.Zip;
using SynXML;
using System.ServiceModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.ServiceModel.Web;
using SynConst;

namespace syncom
{
	/// <summary>
	/// Implémente les services WCF du moteur de synchronisation
	/// </summary>
	public partial class SynCom : Isyncom
	{
		#region Public Méthodes

	    #region Coeur Syncom

		/// <summary>
		/// démarre ou stoppe les boucles du service
		/// </summary>
		/// <param name="active"></param>
		public void StartStopService(bool active)//startstopservice
		{
			try
			{
				// Stopping clears the in-memory flag and the persisted flag before killing the
				// process. If the kill throws, both flags stay false anyway.
				if (active == false)
				{
					m_startService = false;
					ms_config.ServiceStartAmodifierPlusTard = false;
					Tools.killProcess("syncomexe");
				}
				else
				{
					m_startService = true; // only if everything is ok

					// configure bool value in registry
					ms_config.ServiceStartAmodifierPlusTard = true;
					// Starting only sets the flags here. startSyncomexe checks m_startService and
					// several other conditions, and can return without launching anything.
					startSyncomexe();
				}
			}
			catch (System.Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
			}

		} // end of function StartStopService

        /// <summary>
        /// Returns true as soon as one local application has more pending messages than
        /// NbMessagesToStopSyncomexe. The comparison is strict, so a count equal to the limit does
        /// not stop it.
        /// </summary>
        public bool SyncomexeMustStop()
        {
            try
            {
                long nbMessages = 0;
                foreach (SynApplicationMetier cLocalApp in GetAllApplications())
                {
                    nbMessages = GetNbMessagesToGetToApplicationLocal(cLocalApp.GetApplication());

                    if (ms_config.NbMessagesToStopSyncomexe < nbMessages)
                    {
                        LogSAT.Info("On doit stopper syncomexe car il y a trop de message pour une application locale : " + nbMessages + ".", typeof(SynCom));
                        return true;
                    }
                }

                return false;
            }
            catch (Exception e)
            {
                LogSAT.Fatal("Erreur lors du test pour savoir si Syncomexe doit s'arréter.", e, typeof(SynCom));
                // On an exception this answers "do not stop", so startSyncomexe goes on and may
                // still launch the process.
                return false;
            }
        }

		/// <summary>
		/// Obtient la session métier
		/// </summary>
		/// <returns></returns>
		public string GetSessionMetier() //getsessionmetier
		{
			return "";
		}

		/// <summary>
		/// reinitialise le curseur d'une application
		/// </summary>
		/// <param name="Application">nom de l'application</param>
		public void ResetCurseur(string Application)//resetcurseur
		{
			try
			{
			    // A reset stores 0 in CURSEUR. Any failure inside SetCurseur is logged there and
			    // does not reach this catch.
			    SetCurseur(Application, 0);
			}
			catch (System.Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);

			}
		}

		/// <summary>
		/// Donne le curseur dynamique d'une application
		/// c'est a dire le prochain message a recupperer, en respectant les partages et les filtres
		/// </summary>
		/// <param name="Application">Nom de l'application a récupper</param>
		/// <param name="bo_erreur">variable passée erreur si erreur du WS master pour arréter cycle sur l'application</param>
		/// <returns>Id numerique du message</returns>
		public long GetCurseurDynamiqueWS(string Application, out bool bo_erreur)//getcurseurdynamiqueWS gcdws
		{
			try
			{
				// Stays 0 when the stored procedure returns no row or a value that does not parse.
				// Callers cannot tell this from a real cursor of 0 unless bo_erreur is set.
				long retour = 0;
				bo_erreur = false;
				SynApplicationMetier cLocalApplication = new SynApplicationMetier(Application, true, null);

				List<SqlParameter> parameters = new List<SqlParameter>();
				SqlParameter param = new SqlParameter("@application", SqlDbType.NVarChar);
				param.Value = cLocalApplication.GetNomApplicationMetier;
				parameters.Add(param);

				param = new SqlParameter("@licence", SqlDbType.NVarChar);
				param.Value = cLocalApplication.NumLicence;
				parameters.Add(param);

				param = new SqlParameter("@logiciel", SqlDbType.NVarChar);
				// The logiciel key is the software name, '^', then the licence. For example,
				// software "ABC" with licence "123456" gives "ABC^123456".
				param.Value = cLocalApplication.GetNomLogiciel() + "^" + cLocalApplication.NumLicence;
				parameters.Add(param);

				DataSet ds = ClassSQL.ExecuteProcStockAvecRetour("GetDynamicCursor", parameters);

				if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				{
					long.TryParse(ds.Tables[0].Rows[0][0].ToString(), out retour);
				}

				return retour;
			}
			catch (System.Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);

				// Set only when an exception occurs. An empty result set returns 0 with bo_erreur
				// still false.
				bo_erreur = true;
				return 0;
			}
		}

		/// <summary>
		///	Obtient le curseur dynamique en local
		///	sinon imposssible de savoir lors de la reception si le message est dans le curseur
		/// </summary>
		/// <param name="Application"> Application en cours</param>
		/// <param name="bo_erreur">variable passée erreur si erreur du WS master pour arréter cycle sur l'application</param>
		/// <returns></returns>
		public long GetCurseurDynamique(string Application, out bool bo_erreur)//getcurseurdynamique gcd
		{
			try
			{
				long retour = 0;
				bo_erreur = false;
				SynApplicationMetier cLocalApplication = new SynApplicationMetier(Application, true, null);//getcurseurdynamique

				// Restricts candidates to messages addressed to this application by name, or whose
				// TYPEDEST carries this licence in the six characters after the first '^'. For
				// TYPEDEST "X^123456", CHARINDEX gives 2, so SUBSTRING starts at 3 and yields
				// "123456".
				string conditionSupp = " AND (TYPEDEST = '" + ProtegerSql(Application) + "' OR  SUBSTRING(TYPEDEST,(CHARINDEX('^',TYPEDEST)+1),6) =  '" + ProtegerSql(cLocalApplication.GetNumLicence()) + "' ";

				// Sharing pairs are stored in either column order, so both directions are unioned
				// into the single column res. Each row therefore holds only one value.
				List<object[]> dataPartag = ClassSQL.ExecuteAvecRetour("(SELECT APPLICATION1 AS res FROM PARTAGES WHERE APPLICATION2 = '" + ProtegerSql(get_Logiciel(Application)) + "') UNION (SELECT APPLICATION2 AS res FROM PARTAGES AS PARTAGES_1 WHERE APPLICATION1 =  '" + ProtegerSql(get_Logiciel(Application)) + "');");

				if (dataPartag != null && dataPartag.Count > 0)
				{
					for (int i = 0; i < dataPartag.Count; i++)
					{
						// The opening parenthesis and the TYPEDEST test are already in
						// conditionSupp, so the first sharing term needs a leading OR. Later terms
						// are joined by the OR added after each term, which is skipped after the
						// last one.
						if (i == 0)
						{
							conditionSupp += "OR ";
						}
						if (dataPartag[i][0].ToString() != get_Logiciel(Application))
							conditionSupp += "EMETTEUR = '" + ProtegerSql(dataPartag[i][0]) + "' ";
						else
							conditionSupp += "EMETTEUR = '" + ProtegerSql(dataPartag[i][1]) + "' ";

						if (i != dataPartag.Count - 1)
							conditionSupp += " OR ";
					}

				}
				// Closes the parenthesis opened in conditionSupp, so the group stays intact
				// whether or not any sharing rows were found.
				conditionSupp += " ) ";

				// Finds the lowest IDNUMMESSAGE not sent by this application and not yet recorded
				// in MESSAGESTRAITES for it. The left join with "mt.IDMESSAGE IS NULL" keeps only
				// messages without a processed row.
				List<object[]> Messages = ClassSQL.ExecuteAvecRetour(@"
                                    SELECT TOP(1) MESSAGES.IDNUMMESSAGE
                                    FROM MESSAGES
                                    LEFT OUTER JOIN MESSAGESTRAITES as mt ON MESSAGES.IDMESSAGE = mt.IDMESSAGE AND mt.APPLICATION = '" + ProtegerSql(Application) + @"' 
                                    WHERE  
                                    EMETTEUR <> '" + ProtegerSql(Application) + "' " + conditionSupp + @"
                                    AND
                                    mt.IDMESSAGE IS NULL 
                                    ORDER BY MESSAGES.IDNUMMESSAGE;");


				if (Messages != null && Messages.Count > 0)
				{
					long.TryParse(Messages[0][0].ToString(), out retour);
				}
				// A null result is treated as a query failure and sets bo_erreur. An empty result
				// is not an error: the cursor stays 0 and bo_erreur stays false.
				if (Messages == null)
				{
					Log.Ecrire("RECORDSCURSEUR null pour" + Application, Log.NIVEAULOG.NORMAL);
					bo_erreur = true;
				}
				Log.Ecrire("curseur dynamique pour " + Application + ": " + retour, Log.NIVEAULOG.NORMAL);
				return retour;
			}
			catch (System.Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
				bo_erreur = true;
				return 0;
			}
		}

		/// <summary>
		/// Donne le curseur d'une application 
		/// c'est a dire le prochain message que va envoyer l'application
		/// </summary>
		/// <param name="Application">nom de l'application</param>
		/// <returns>id numérique du message</returns>
		public long GetCurseur(string Application)//getcurseur gc
		{
			try
			{
				long retour = 0;
				List<object[]> cursus = ClassSQL.ExecuteAvecRetour("SELECT CURSEUR from APPLICATIONS  WHERE APPLICATION = '" + ProtegerSql(Application) + "';");
				if (cursus != null && cursus.Count > 0)
				{
					long.TryParse(cursus[0][0].ToString(), out retour);
				}
				return retour;
			}
			catch (System.Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
				return 0;
			}
		}

		/// <summary>
		///  pousse a jour le curseur d'une application
		/// </summary>
		/// <param name="Application"> nom de l'application </param>
		/// <param name="curseur"> numérique du prochain message a envoyer </param>
		public void SetCurseur(string Application, long curseur) //setcurseur sc
		{
			try		  // s'execute plus souvent que check application donc on eait pas appel a checkapplication
			{
				// curseur is a long and is concatenated as a number, so only the application name
				// needs quote doubling.
				string requeteupdatecurseur = "UPDATE APPLICATIONS SET CURSEUR = " + curseur + " WHERE APPLICATION = '" + ProtegerSql(Application) + "';";
				Log.Ecrire("Set curseur : " + curseur + " pour " + Application, Log.NIVEAULOG.NORMAL);

				ClassSQL.Execute(requeteupdatecurseur);
			}
			catch (System.Exception ex)
			{

				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
			}
		}

		#endregion

		#region Gestions des Gares

		/// <summary>
		///	Ajoute, modifie une gare
		/// </summary>
		/// <param name="gare">nouvelle adresse ip </param>
		/// <param name="guid">numero de clé récupérer dans la base de ré¢ce¢ption</param>
		public void AddGare(string gare, string guid, bool  question = false)
		{
			try
			{
                // Re-entrancy guard: a call made while another AddGare is running returns
                // immediately and is not queued. The flag is cleared in the inner finally, so
                // every path resets it, including the early returns.
                if (ms_bo_AddGare == true)
                {
                    return;
                }

                try
                {
                    ms_bo_AddGare = true;

				    EnvoyerEvenementWindows("Analyse adresse " + gare + " guid " + guid);
					string local_guid = ms_config.Identifiant;

					// An empty guid cannot identify a site and is ignored before any database
					// access.
					if (guid == "") return;

					// When the guid matches this site's own Identifiant, the address is recorded
					// as the local server IP and no site row is created.
					if (guid == local_guid) // only local ip
					{
						ms_config.IpServeurAmodififierplustard = gare;
						return;
					}

					if ( gare == "127.0.0.1") return;

					// Whitelist screening only runs when question is true. Otherwise every
					// non-local guid goes straight to registration.
					if(question == true)
					{
						string askonce = ms_myIni.IniReadValue("WHITEGUIDQUESTION", guid);
						string listgare = ms_myIni.IniReadValue("SERVICE", "WHITEGUID");

						if(GetChezDorsatix())// chez dorsatix, une liste est importante
						{

							// IndexOf does a substring match on the ';'-separated list, so a guid
							// that appears inside a longer entry also counts as present.
							if(listgare.IndexOf(guid) != -1)
							{
								// gare is in list
								question = false;
								EnvoyerEvenementWindows("Analyse adresse " + gare + " guid " + guid + " chez dorsatix");

							}

							if(question == true)
							{
							
								List<object[]> data = ClassSQL.ExecuteAvecRetour("SELECT * FROM MONTPARNASSES WHERE GUID = '" + ProtegerSql(guid) + "'");
								if (data == null) return;


								// Asks the user only for a guid unknown to MONTPARNASSES and never
								// asked before. The WHITEGUIDQUESTION marker is written whether
								// the answer is Yes or No.
								if (data.Count <= 0 && (askonce != "1"))
								{
									DialogResult result = DialogResult.No;
									// When RefuseMontparnassesAtDorsatix is set, result stays No
									// and the method returns without showing a dialog or writing
									// the marker.
									if (ms_config.RefuseMontparnassesAtDorsatix == false)
									{
										result = MessageBox.Show("Ajouter cette gare " + gare, "Service de synchronisation",
													MessageBoxButtons.YesNo);
										ms_myIni.IniWriteValue("WHITEGUIDQUESTION", guid, "1"); // ask once
									}
									if (result == DialogResult.Yes)
									{
										ms_myIni.IniWriteValue("SERVICE", "WHITEGUID", listgare + ";" + guid);
									}
									else
									if (result == DialogResult.No)
									{
										return;
									}
								}
							}
						}

						// Re-read because the dialog branch above may have just appended the guid.
						listgare = ms_myIni.IniReadValue("SERVICE", "WHITEGUID");

						// An empty whitelist outside the Dorsatix case lets every guid through. In
						// the Dorsatix case the call stops here.
						if (listgare == "") // no guid  
						{
							if (GetChezDorsatix()) // if at dorsatix, we do not create whitelist
							{
								return;
							}
						}
						else
						if (listgare.IndexOf(guid) == -1)  // guid not exist in keys
						{
							// look up in database
							List<object[]> data = ClassSQL.ExecuteAvecRetour("SELECT * FROM MONTPARNASSES WHERE GUID = '" + ProtegerSql(guid) + "' ");

							// A guid missing from the whitelist is accepted only if MONTPARNASSES
							// already knows it, and it is then appended to the list.
							if (data != null && data.Count > 0)
							{
								// add to config
								ms_myIni.IniWriteValue("SERVICE", "WHITEGUID", listgare + ";" + guid);
							}
							else
							{
								return;  // guid not found
							}
						}
					}

					// update date last contact in database
					UpdateMontparnasseDateLastAccess(guid);
					
					if (ms_config.WsMaster)
					{
						// get all applications from this montparnasse.
						SaveApplicationToOneGare(gare);
					}
					string nom = "";

					string url = "http://" + gare + ":" + ClassConst.PortWebServerGare +
						"/" + "GETNOM:";

					nom = httprequete(url);
					// httprequete signals failure with this exact text. In that case the name
					// falls back to empty instead of storing the error message.
					if (nom != "IMPOSSIBLE de lire GETNOM:")
					{
						ClassSQL.Execute("UPDATE MONTPARNASSES SET NOM ='" + ProtegerSql(nom) + "' WHERE GUID='" + ProtegerSql(guid) + "'");
					}
					else
					{
						nom = "";
					}

					// Stop if the query failed or the same guid/IP pair already exists. Only a new
					// pair, or a known guid at a new IP, continues.
					List<object[]> datamontparnasse = ClassSQL.ExecuteAvecRetour("SELECT * FROM MONTPARNASSES WHERE GUID = '" + ProtegerSql(guid) + "' AND MONTPARNASSE = '" + ProtegerSql(gare) + "'");

					//test si la gare existe pas
					if (datamontparnasse == null ||datamontparnasse.Count > 0) return;

					// supprime la gare si le guid existe mais avec un ip différent 
					// pour éviter de la bloquer si changement d'adresse ip 
					ClassSQL.Execute("DELETE from MONTPARNASSES WHERE GUID='" + ProtegerSql(guid) + "'");

					// Runs after the delete of any older row for this guid, so each guid keeps at
					// most one row. The message table is created only when this insert succeeds on
					// the local master.
					string requeteaddgare = "INSERT INTO MONTPARNASSES (MONTPARNASSE, GUID, NOM) ";
					requeteaddgare += "VALUES ('" + ProtegerSql(gare) + "','" + ProtegerSql(guid) + "','" + ProtegerSql(nom) + "');";
					bool erreur = ClassSQL.Execute(requeteaddgare);

					// write to list
				    if (GetChezDorsatix() && !question)
				    {
				        string listgare = ms_myIni.IniReadValue("SERVICE", "WHITEGUID");
				        if (listgare.IndexOf(guid) == -1) // guid not exist in keys
				        {
				            // look up in database
				            List<object[]> data = ClassSQL.ExecuteAvecRetour("SELECT * FROM MONTPARNASSES WHERE GUID = '" + ProtegerSql(guid) + "' ");

				            if (data != null && data.Count > 0)
				            {
				                // add to config
				                ms_myIni.IniWriteValue("SERVICE", "WHITEGUID", listgare + ";" + guid);
				            }
				        }
				    }

				    if (erreur == true && ms_config.LocalMaster) // if gare is added and we are on local master
					{
						// then add table
						ClassSQL.CreateTableMessageMontparnasse(guid);
					}

				}
				catch (System.Exception ex)
				{
					Log.Ecrire("impossible d'ajouter la gare : " + gare + " : " + guid + "\n" + ex.Message, Log.NIVEAULOG.ERREUR);
				}
                finally
                {
                    ms_bo_AddGare = false;
                }
            }
			catch (System.Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
			}
		}

		/// <summary>
		/// Enregistre les applications d'une gare distante
		/// </summary>
		/// <param name="Ipgare">adresse ip de la gare</param>
		public void SaveApplicationToOneGare(string Ipgare)
		{
			try
			{
				string url = "http://" + Ipgare + ":" + ClassConst.PortWebServerGare + "/GETAPPS:";
				string applications = httprequete(url);
				// A reply starting with "IMPOSSIBLE" is the httprequete failure text. Entries are
				// separated by '$', and the key written to the ini is the part before the first
				// '^'.
				if (applications != "" && applications.IndexOf("IMPOSSIBLE") != 0)
				{
					foreach (string application in applications.Split('$'))
					{
						if (application.Trim() != "")
						{
							try
							{
								ms_myIni.IniWriteValue("APPLICATIONS", application.Split('^')[0], Ipgare);
							}
							catch (System.Exception ex)
							{
								Log.Ecrire("impossible d'ajouter la gare : " + Ipgare + "dans le ini \n" + ex.Message, Log.NIVEAULOG.ERREUR);
							}
							if (ms_config.WsMaster)
							{
								SynApplicationMetier cApplication = new SynApplicationMetier(application, true, null);
								cApplication.EnregistreWS();
							}
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
			}
		}

		/// <summary>
		/// Retourne la liste des gares
		/// </summary>
		/// <returns>
		/// Adresse Ip + "$" + Nom de la gare + "^" etc...
		/// </returns>
		public string get_gares()
		{
			try
			{
				string retour = "";
				List<object[]> datamontparnasse = ClassSQL.ExecuteAvecRetour("SELECT * FROM MONTPARNASSES ;");
				if (datamontparnasse == null) return "";

				for (int i = 0; i < datamontparnasse.Count; i++)
				{
					// Uses columns 0 and 2 of SELECT *, which depend on the table's column order.
					// Each entry ends with '^', including the last one.
					retour += datamontparnasse[i][0] + "$" + datamontparnasse[i][2] + "^";
				}

				return retour;
			}
			catch (System.Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
				return "";
			}
		}

		/// <summary>
		/// Vide la table Apps 
		/// seulement depuis le Webservice maitre
		/// </summary>
		/// <returns>renvoit False en cas d'erreur</returns>
		public bool VideAppWS()
		{
			try
			{
				return SynApplicationMetier.VideAppWS();
			}
			catch (System.Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
				return false;
			}
		}



		/// <summary>
		/// Appelle méthode Enregistre de la gare distante (get)
		/// seulement depuis le Webservice maitre
		/// </summary>
		/// <param name="Application"></param>
		/// <returns></returns>
		public bool ApplicationEnregistreWS(string Application)
		{
			try
			{
				SynApplicationMetier cApplication = new SynApplicationMetier(Application, true, this);
				return cApplication.Enregistre();
			}
			catch (System.Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
				return false;
			}
		}
		/// <summary>
		/// Retourne la liste de toutes les gares répertoriées
		/// </summary>
		/// <returns>
		/// les gares avec adresse ip, guid, nom et date du dernier contact
		/// </returns>
		public List<SynGare> GetMontparnasses()
		{
			List<SynGare> lstGare = new List<SynGare>();

			try
			{
				List<object[]> datamontparnasse = ClassSQL.ExecuteAvecRetour("SELECT MONTPARNASSE,GUID,NOM,DATEDERNIERCONTACT FROM MONTPARNASSES ;");
				if (datamontparnasse != null)
				{
					lstGare.Clear();
					int nb = datamontparnasse.Count;
					for (int i = 0; i < nb; i++)
					{
						SynGare objGare = new SynGare();
						objGare.ip = datamontparnasse[i][0].ToString();
						objGare.guid = datamontparnasse[i][1].ToString();
						objGare.Name = datamontparnasse[i][2].ToString();
						// DateTime.Parse throws on an empty or invalid date. That aborts the loop,
						// and the caller gets only the rows read before the bad one.
						objGare.DateLastContact = DateTime.Parse(datamontparnasse[i][3].ToString());
						lstGare.Add(objGare);
					}
				}
			}
			catch (System.Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);

			}
			return lstGare;
		}

		public SynGare GetMontparnassesByIP(string _ip)
		{
			try
			{
				List<object[]> datamontparnasse = ClassSQL.ExecuteAvecRetour("SELECT MONTPARNASSE,GUID,NOM,DATEDERNIERCONTACT FROM MONTPARNASSES WHERE MONTPARNASSE='" + ProtegerSql(_ip) + "' ;");
				if (datamontparnasse != null && datamontparnasse.Count > 0)
				{
                    return new SynGare
                               {ip = datamontparnasse[0][0].ToString(), guid = datamontparnasse[0][1].ToString(), Name = datamontparnasse[0][2].ToString(), DateLastContact = DateTime.Parse(datamontparnasse[0][3].ToString())};
				}
                return null;
			}
			catch (System.Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return null;
			}
		}

		public SynGare GetMontparnassesByGUID(string _guid)
		{
			try
			{
				List<object[]> datamontparnasse = ClassSQL.ExecuteAvecRetour("SELECT MONTPARNASSE,GUID,NOM,DATEDERNIERCONTACT FROM MONTPARNASSES WHERE GUID='" + ProtegerSql(_guid) + "' ;");
				if (datamontparnasse != null && datamontparnasse.Count > 0)
				{
                    return new SynGare
                               {ip = datamontparnasse[0][0].ToString(), guid = datamontparnasse[0][1].ToString(), Name = datamontparnasse[0][2].ToString(), DateLastContact = DateTime.Parse(datamontparnasse[0][3].ToString())};
				}
                return null;
			}
			catch (System.Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return null;
			}
		}

		/// <summary>
		/// Supprime une gare
		/// </summary>
		/// <param name="ip">adresse ip de la gare</param>
		public void deleteGare(string ip)
		{
			try
			{
				ClassSQL.Execute("DELETE FROM MONTPARNASSES WHERE MONTPARNASSE='" + ProtegerSql(ip) + "'");
			}
			catch (System.Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);

			}
		}

		/// <summary>
		/// supprime une application
		/// </summary>
		/// <param name="application"></param>
		public void deleteApplication(string application)
		{
			try
			{
				ClassSQL.Execute("DELETE FROM APPLICATIONS WHERE APPLICATION='" + ProtegerSql(application) + "'");
			}
			catch (System.Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);

			}
		}

		#endregion


		/// <summary>
		/// Retourne la liste de toutes les applications répertoriées
		/// </summary>
		/// <returns>
		/// Nom de l'application + "^"
		/// Nom de l'application + "^"
		/// Nom de l'application + "^" etc...
		/// </returns>
        public string get_applications()
        {
            try
            {
                string retour = "";
                List<object[]> dataapplications = ClassSQL.ExecuteAvecRetour("SELECT * FROM APPLICATIONS ;");
                if (dataapplications == null) return "";

                for (int i = 0; i < dataapplications.Count; i++)
                {
                    retour += dataapplications[i][0] + "^";

                }

                return retour;
            }
            catch (System.Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return "";
            }
        }

		/// <summary>
		/// Obtient le nombre d'applications enregistrée sur la gare
		/// </summary>
		/// <returns></returns>
		public int GetNbApplications()
		{
			return ClassSQL.NbEnreg("SELECT COUNT(APPLICATION) FROM APPLICATIONS");
		}

		/// <summary>
		/// Obtient toutes les applications ayant la même licence
		/// </summary>
		/// <param name="_licence"></param>
		/// <returns></returns>
		public string GetApplicationsToLicence(string _licence)
		{
			StringBuilder ApplicationsLicence = new StringBuilder();
			// Matches on the last six characters of the application key, which holds the licence
			// after the '^'.
			string sql = "SELECT APPLICATION,DATEDERNIERCONTACT,NAME,SYNCHROVERSION FROM APPLICATIONS  WHERE RIGHT(APPLICATION,6) = '" + ProtegerSql(_licence) + "'";
			try
			{
				List<object[]> dataapplications = ClassSQL.ExecuteAvecRetour(sql);
				if (dataapplications != null)
				{
					for (int i = 0; i < dataapplications.Count; i++)
					{
						// Rows are separated by '$' and fields by '£': application, date, name,
						// synchroversion. GetApplicationOnWs splits remote replies on the same
						// characters.
						if (i != 0)
							ApplicationsLicence.Append('$');

						ApplicationsLicence.Append(dataapplications[i][0].ToString());
						ApplicationsLicence.Append('£');
						ApplicationsLicence.Append(dataapplications[i][1].ToString());
						ApplicationsLicence.Append('£');
						ApplicationsLicence.Append(dataapplications[i][2].ToString());
						ApplicationsLicence.Append('£');
						ApplicationsLicence.Append(dataapplications[i][3].ToString());
					}
				}
			}
			catch (System.Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
				return "";
			}
			return ApplicationsLicence.ToString();
		}

		/// <summary>
		/// Obtient les différentes applications sur le serveur
		/// </summary>
		public void GetApplicationOnWs()
		{
			Log.Ecrire("On récupére les applications sur le serveur", Log.NIVEAULOG.NORMAL);
			try
			{
				WebServiceAccess cWebServiceDonnees = new WebServiceAccess();
				IMaintenance cMaintenanceWcf = CreateWcfMaintenanceClient();

				// The list is cleared before any call that can throw, so after an error it holds
				// only the applications read up to that point.
				m_LstRemoteApplication.Clear();

				TestDorsatix(cWebServiceDonnees);

				if (ms_config.UrlDonnees != "")
				{
					cWebServiceDonnees.SeturlWsDonnees(ms_config.UrlDonnees);
				}
				List<string> licences = GetDifferentLicences();

				foreach (string licence in licences)
				{
					string tablineAppLicence = cWebServiceDonnees.WS_Donnees.AllApplicationToLicence(
						Crypte.CrypteChaine(Secure.GetMotDePasseWS(),
										"KEY_PLACEHOLDER_", "KEY_PLACEHOLDER_"),
						Crypte.CrypteChaine(licence,
										"KEY_PLACEHOLDER_", "KEY_PLACEHOLDER_"));
				   Log.Ecrire("Licences :" + tablineAppLicence, Log.NIVEAULOG.NORMAL);  

					// An empty reply still yields one empty entry. DateTime.Parse on its missing
					// field then throws, and the rest of the load is abandoned.
					foreach (string appLicence in tablineAppLicence.Split('$'))
					{
						SynApplicationDistanteMetier cRemoteApplication = new SynApplicationDistanteMetier(appLicence.Split('£')[0], true, null);
						cRemoteApplication.DateLastAccess = DateTime.Parse(appLicence.Split('£')[1]);
						cRemoteApplication.Name = appLicence.Split('£')[2];
						cRemoteApplication.NbMessagesOnServer = cMaintenanceWcf.GetNbMessages(
							Crypte.CrypteChaine(Secure.GetMotDePasseWS(),
											"KEY_PLACEHOLDER_", "KEY_PLACEHOLDER_"),
							appLicence.Split('£')[0], GetChezDorsatix());

						// on enregistre la synchro version si elle existe
						if (appLicence.Split('£').Length == 4)
						{
							double version = 0.0;
							if (double.TryParse(appLicence.Split('£')[3], out version))
							{
								cRemoteApplication.SynchroVersion = version;
							}
						}

						m_LstRemoteApplication.Add(cRemoteApplication);
					}
				}
			}
			catch (Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);

			}
		}

		/// <summary>
		///  Obtient les différentes licences existantes sur Syncom
		/// </summary>
		/// <returns></returns>
		public List<string> GetDifferentLicences()
		{
			List<string> licences = new List<string>();
			try
			{
				string licenceTemp = "";

				foreach (string application in GetApplications(Config.WsMaster).Split('$'))
				{
					licenceTemp = get_Licence(application);

					// Applications without a licence, and repeated licences, are skipped, so each
					// licence is queried only once.
					if (!string.IsNullOrEmpty(licenceTemp) && !licences.Contains(licenceTemp))
					{
						licences.Add(licenceTemp);
					}
				}
			}
			catch (Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
			}
			return licences;
		}

		/// <summary>
		/// Met à jour le nom d'une application
		/// </summary>
		/// <param name="_application"></param>
		/// <param name="_name"></param>
		/// <param name="_ws"></param>
		/// <param name="_UpdateServer"></param>
		/// <returns></returns>
		public bool UpdateApplicationName(string _application, string _name, bool _ws = false, bool _UpdateServer = true)
		{
			bool r = false;
			try
			{
				string table = "APPLICATIONS";
				if (_ws)
				{
					table = "WS_" + table;
				}

				r = ClassSQL.Execute("UPDATE " + table + " SET NAME='" + ProtegerSql(_name) + "' WHERE APPLICATION = '" + ProtegerSql(_application) + "'");

				// In web-service mode only the local table is updated, and the remote propagation
				// below is skipped.
				if (ClassConst.ModeWebService) return r;

				if (ms_config.LocalMaster == false)
				{
					List<object[]> datamontparnasse = ClassSQL.ExecuteAvecRetour("SELECT * FROM MONTPARNASSES ;");
					if (datamontparnasse != null)
					{
						int nb = datamontparnasse.Count;
						for (int i = 0; i < nb; i++)
						{
							SynGare objGare = new SynGare();
							objGare.ip = datamontparnasse[i][0].ToString();
							objGare.guid = datamontparnasse[i][1].ToString();

							string estMaster = httprequete("http://" + objGare.ip + ":" + ClassConst.PortWebServerGare + "/ESTMASTER");
							// Only the first site that answers "OUI" to ESTMASTER receives the new
							// name. The loop stops there.
							if (estMaster == "OUI")
							{
								httprequete("http://" + objGare.ip + ":" + ClassConst.PortWebServerGare + "/SETNOMAPPLICATION:" + _application + ":" + _name);
								break;
							}
						}
					}
				}

				// The name is pushed to the central data service only when the local update
				// succeeded.
				if (r && ms_config.WsMaster && _UpdateServer)
				{
					WebServiceAccess cWebServiceDonnees = new WebServiceAccess();
					TestDorsatix(cWebServiceDonnees);

					if (ms_config.UrlDonnees != "")
					{
						cWebServiceDonnees.SeturlWsDonnees(ms_config.UrlDonnees);
					}
					cWebServiceDonnees.WS_Donnees.UpdateApplicationName(
						Crypte.CrypteChaine(Secure.GetMotDePasseWS(), "KEY_PLACEHOLDER_", "KEY_PLACEHOLDER_"), _application,
						_name);
				}
			}
			catch (System.Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
			}
			return r;
		}

		/// <summary>
		/// récupère le nom d'une application
		/// </summary>
		/// <returns>le nom si il y en a un</returns>
		public string GetApplicationName(string _application)
		{
			string name = "";
			try
			{
				List<object[]> datamontparnasse = ClassSQL.ExecuteAvecRetour("SELECT NAME FROM APPLICATIONS WHERE APPLICATION = '" + ProtegerSql(_application) + "'");
				if (datamontparnasse != null && datamontparnasse.Count > 0)
				{
					name = datamontparnasse[0][0].ToString();
				}
			}
			catch (System.Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
			}
			return name;
		}

		/// <summary>
		/// récupère le guid d'un montpanasse
		/// </summary>
		/// <returns></returns>
		public string getGUIDMontparnasse(string _ip)
		{
			string guid = "";
			try
			{
				List<object[]> datamontparnasse = ClassSQL.ExecuteAvecRetour("SELECT GUID FROM MONTPARNASSES WHERE MONTPARNASSE = '" + ProtegerSql(_ip) + "'");
				if (datamontparnasse != null && datamontparnasse.Count > 0)
				{
					guid = datamontparnasse[0][0].ToString();
				}
			}
			catch (System.Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
			}
			return guid;
		}

		/// <summary>
		/// Récupère l'ip du montparnasse en fonction a du guid donnée
		/// </summary>
		/// <param name="_guid"></param>
		/// <returns></returns>
		public string GetIPMontparnasse(string _guid)
		{
			string ip = "";
			try
			{
				List<object[]> datamontparnasse = ClassSQL.ExecuteAvecRetour("SELECT MONTPARNASSE FROM MONTPARNASSES WHERE GUID = '" + ProtegerSql(_guid) + "'");
				if (datamontparnasse != null && datamontparnasse.Count > 0)
				{
					ip = datamontparnasse[0][0].ToString();
				}
			}
			catch (System.Exception ex)
			{
				Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
			}
			return ip;
		}

		/// <summary>
		///  Supprime les doublons de montparnasses
		/// </summary>
		public void TestAndDeleteDoubleMontparnasse()
		{
			if (ms_config.TestDoublonsMontparnasse == false) return;

			int nbRow = 0;
			List<string> guidsProcesses = new List<string>();
			try
			{
				foreach (SynGare Gare in GetMontparnasses())
				{
					nbRow = 0;
					nbRow = ClassSQL.NbEnreg("SELECT COUNT(*) FROM MONTPARNASSES WHERE GUID ='" + ProtegerSql(Gare.guid) + "'");

					// Each duplicated guid is collapsed once: all its rows are deleted and a
					// single row is rebuilt from the first SynGare seen. Later occurrences of the
					// same guid are skipped through guidsProcesses.
					if (!guidsProcesses.Contains(Gare.guid) && nbRow > 1)
					{
						Log.Ecrire("On a des doublons pour la gare " + Gare.guid + " : " + Gare.AdresseIP, Log.NIVEAULOG.MINIMAL);
						ClassSQL.Execute("DELETE FROM MONTPARNASSES WHERE GUID ='" + ProtegerSql(Gare.guid) + "'");
						bool r = ClassSQL.Execute(@"INSERT INTO MONTPARNASSES                  
                       (MONTPARNASSE
                       ,GUID
                       ,NOM
                       ,DATEDERNIERCONTACT
                       ,ENVACANCE)
                    VALUES
                        ('" + ProtegerSql(Gare.AdresseIP) + @"',
                          '" + ProtegerSql(Gare.guid) + @"',
                          '" + ProtegerSql(Gare.Name) + @"',
                          '" + Gare.DateLastContact.ToString("yyyyMMdd HH:mm") + @"',
                          '0')");
						guidsProcesses.Add(Gare.guid);
						if (r && ms_config.LocalMaster)
						{
							ClassSQL.CreateTableMessageMontparnasse(Gare.guid);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.Ecrire("TestAndDeleteDoubleMontparnasse :" + ex.Message + Environment.NewLine + ex.StackTrace, Log.NIVEAULOG.MINIMAL);
			}
		}

		/// <summary>
		/// Retourne l'état du réseau de synchronisation
		/// </summary>
		/// <param name="type">
		/// Type du retour 
		/// / 0 => Partie locale de la synchro
		/// / 1 => Partie distant de la synchro
		/// / 2 => Partie distant et locale de la synchro
		/// </param>
		/// <returns></returns>
		public string StateSynchroNetwork(byte type = 0)
		{
			try
			{
				StringBuilder sbRetour = new StringBuilder();

				//	1 : Identifiant
				sbRetour.Append(ms_config.Identifiant);
				sbRetour.Append('^');

				//	2 : Ip serveur
				sbRetour.Append(ms_config.IpServeur);
				sbRetour.Append('^');

				//	3 : Syncomexe est actif ?
				if (IsStarted("syncomexe"))
				{
					sbRetour.Append(true);
				}
				else
				{
					sbRetour.Append(false);
				}
				sbRetour.Append('^');

				//	4 : Nb message syncomexe restant
				sbRetour.Append(getNbMessagesLocalTotal());
				sbRetour.Append('^');

				//	Nom de la machine
				sbRetour.Append(Environment.MachineName);

				// Any type other than 0, 1 or 2 returns only the common fields.
				switch (type)
				{
					case 0:
						StateSynchroLocalNetwork(sbRetour);
						break;
					case 1:
						StateSynchroRemoteNetwork(sbRetour);
						break;
					case 2:
						StateSynchroLocalNetwork(sbRetour);
						StateSynchroRemoteNetwork(sbRetour);
						break;
				}

				return sbRetour.ToString();
			}
			catch (System.Exception ex)
			{
				string logMessage = "";
				switch (type)
				{
					case 0:
						logMessage = "Exception quand on analyse l'état du réseau local de la synchronisation";
						break;
					case 1:
						logMessage = "Exception quand on analyse l'état du réseau distant de la synchronisation";
						break;
					case 2:
						logMessage = "Exception quand on analyse l'état du réseau local et distant de la synchronisation";
						break;
				}

				LogSAT.Fatal(logMessage, ex, typeof(SynCom));
				// This literal is the error signal, so callers must check for it before splitting
				// on '^'.
				return "Erreur";
			}
		}


		#endregion

		#region Fonceurs
		private void startSyncomexeHttp()
		{
			DemarreServeurGare();
		}

		private void startSyncomexe()
		{
			bool syncomexeEnCours = IsStarted("syncomexe");

			// These guards run before the process check is acted on: nothing is launched from
			// these processes, in web-service mode, or when the service was stopped.
			if (ms_nomApp.ToUpper() == "DOCSYNCHRO") return;

			if (ms_nomApp.ToUpper() == "SYNCOMEXE") return;

			if (m_startService == false) return;

			if (ClassConst.ModeWebService) return;

			if (ms_config.ExportByMessage)
			{
				if (ms_config.GetExportMessageAsking())
				{
					// A pending export request is cleared only while syncomexe is not running.
					if (syncomexeEnCours == false)
					{
						ms_config.SetExportMessageAsking(false);
					}
				}
			}

			// NE PAS DEMARRER SYNCOMEXE CA PALROIT DE LA PRÉPARATION POSTE SUPP
			if (!syncomexeEnCours && ms_config.GetPreparationPosteSupp()) return;


            // Checked last, because it queries message counts for every local application.
            if (SyncomexeMustStop()) return;

            // si syncom n'est pas déjà en cours et si le staratservice est true
            try
			{
				if (!syncomexeEnCours)
				{
					Log.Ecrire("Démarre syncom", Log.NIVEAULOG.NORMAL);

					string syncomexepath = System.IO.Path.Combine(ClassConst.rep_program(), "syncomexe.exe");
					Process.Start(syncomexepath);
					Log.Ecrire(syncomexepath, Log.NIVEAULOG.NORMAL);
				}
			}
			catch (System.Exception e)
			{
				Log.Ecrire(e.Message, Log.NIVEAULOG.ERREUR);

			}
		}
		#endregion

		#region Functions à virer

		public void SetSessionMetier(string guidsession)
		{
			m_sessionEnCoursMetiers = guidsession;
		}

		#endregion

		/// <summary>
		/// Double les apostrophes d'une valeur insérée dans une requête
		/// </summary>
		private static string ProtegerSql(object valeur)
		{
			// null becomes an empty string. Doubling single quotes keeps a value inside its quoted
			// SQL literal.
			if (valeur == null) return "";
			return valeur.ToString().Replace("'", "''");
		}
	}
}
