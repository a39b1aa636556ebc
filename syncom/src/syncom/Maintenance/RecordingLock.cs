/*
 * Reads recording locks from a lock table named LOCKENREGISTREMENT, or in web-service mode
 * LOCKENREGISTREMENT_ followed by a licence. The licence comes from the argument or from the
 * '^'-separated recipient. In web-service mode each method first checks that the table exists.
 * Queries bracket the table name through QuoteIdentifier and double quotes in text values through
 * EscapeSql. GetRecordingLocks returns typed objects, while the other three readers return text
 * rows whose columns are joined by '£'. Errors are logged and turned into null or an empty string.
 */
using System;
using System.Data;
using System.Runtime.Serialization;
using ElsaNor;
using System.Collections.Generic;
using BravaTor;

namespace syncom.Maintenance
{
    public class RecordingLock
    {
        #region Attribute
        [DataMember] Guid m_ID_LOCK = Guid.Empty;
        [DataMember] string m_Sender = "";
        [DataMember] string m_Receiver = "";
        [DataMember] string m_ID_Recording = "";
        [DataMember] string m_HF_File = "";
        [DataMember] string m_Path_File = "";
        [DataMember] DateTime m_Date = DateTime.MinValue;
        [DataMember] bool m_Unlock = false; 
        #endregion

        #region Propriétés
        public Guid ID_LOCK { get { return m_ID_LOCK; } set { m_ID_LOCK = value; } }
        public string Sender { get { return m_Sender; } set { m_Sender = value; } }
        public string Receiver { get { return m_Receiver; } set { m_Receiver = value; } }
        public string ID_Recording { get { return m_ID_Recording; } set { m_ID_Recording = value; } }
        public string HF_File { get { return m_HF_File; } set { m_HF_File = value; } }
        public string Path_File { get { return m_Path_File; } set { m_Path_File = value; } }
        public DateTime Date { get { return m_Date; } set { m_Date = value; } }
        public bool Unlock { get { return m_Unlock; } set { m_Unlock = value; } }
        #endregion

        #region Méthodes de classe
        /// <summary>
        /// Récupération de la liste de tout les locks d'enregistrement.
        /// </summary>
        /// <returns>retourne la liste de tout les locks d'enregistrement.</returns>
        public static List<RecordingLock> GetRecordingLocks(string _licence)
        {
            try
            {
                string tableLock = "LOCKENREGISTREMENT";
                // In web-service mode each licence has its own table, and a missing table gives an
                // empty list rather than an error.
                if (ClassConst.ModeWebService)
                {
                    tableLock = tableLock + "_" + _licence;
                    if (!ClassSQL.TableExist(tableLock))
                    {
                        return new List<RecordingLock>();
                    }
                }
                List<RecordingLock> listLocks = new List<RecordingLock>();
                string cosnstruct = @"SELECT   ID_LOCK,
            Emetteur
           ,Destinataire
           ,ID_Enregistrement
           ,HF_Fichier
           ,Chemin_Fichier
           ,Date
           ,Unlock FROM " + QuoteIdentifier(tableLock) + @" ";

                // LIKE with % on both sides matches any sender containing the licence anywhere,
                // e.g. licence ABC matches both ABC^X and X^ABC.
                string where = " WHERE Emetteur LIKE '%" + EscapeSql(_licence) + @"%'";

                // With a null or empty licence no filter is added, and every row of the table is
                // returned.
                if (!string.IsNullOrEmpty(_licence))
                {
                    cosnstruct += where;
                }

                DataSet dsRecordingLock = ClassSQL.ExecuteAvecDataSet(cosnstruct);
                RecordingLock RecordingFileLock = new RecordingLock();
                if (dsRecordingLock.Tables.Count > 0 && dsRecordingLock.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < dsRecordingLock.Tables[0].Rows.Count; i++)
            {
                RecordingFileLock = new RecordingLock();
                // new Guid, DateTime.Parse and bool.Parse throw on a malformed value, which
                // abandons the whole load and returns null through the catch below.
                RecordingFileLock.ID_LOCK = new Guid(dsRecordingLock.Tables[0].Rows[i]["ID_LOCK"].ToString());
                    RecordingFileLock.Sender = dsRecordingLock.Tables[0].Rows[i]["Emetteur"].ToString();
                    RecordingFileLock.Receiver = dsRecordingLock.Tables[0].Rows[i]["Destinataire"].ToString();
                    RecordingFileLock.ID_Recording = dsRecordingLock.Tables[0].Rows[i]["ID_Enregistrement"].ToString();
                    RecordingFileLock.HF_File = dsRecordingLock.Tables[0].Rows[i]["HF_Fichier"].ToString();
                    RecordingFileLock.Path_File = dsRecordingLock.Tables[0].Rows[i]["Chemin_Fichier"].ToString();
                    RecordingFileLock.Date = DateTime.Parse(dsRecordingLock.Tables[0].Rows[i]["Date"].ToString());
                    RecordingFileLock.Unlock = bool.Parse(dsRecordingLock.Tables[0].Rows[i]["Unlock"].ToString());
                    listLocks.Add(RecordingFileLock);
                }
                }
                return listLocks;
            }
            catch (Exception ex)
            {
                Log.Ecrire("Exception lorsque l'on essaye de récupérer les locks d'enregistrement." + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace, Log.NIVEAULOG.Erreur);
                return null;
            }
        }

        /// <summary>
        /// Récupération de l'ID du lock d'un enregistrement.
        /// </summary>
        /// <param name="_IDRecording">Id de l'enregistrement</param>
        /// <param name="_HFFile">Nom et extension de l'enregistrement.</param>
        /// <returns>retourne l'ID du lock d'un enregistrement.</returns>
        public static string GetIDLock(string _IDRecording, string _HFFile, string _destinataire)
        {
            try
            {
                string tableLock = "LOCKENREGISTREMENT";

                if (ClassConst.ModeWebService)
                {
                    // RemoveEmptyEntries drops empty pieces, so A^^LIC counts as two parts. With
                    // two parts the second is the licence, e.g. A^LIC gives
                    // LOCKENREGISTREMENT_LIC. With three parts the third is used, and any other
                    // count returns an empty id.
                    string[] splitter = _destinataire.Split(new char[] { '^' }, StringSplitOptions.RemoveEmptyEntries);
                    if (splitter.Length == 2)
                    {
                        tableLock = tableLock + "_" + splitter[1];
                    }
                    else if (splitter.Length == 3)
                    {
                        tableLock = tableLock + "_" + splitter[2];
                    }
                    else
                    {
                        return "";
                    }
                    if (!ClassSQL.TableExist(tableLock))
                    {
                        return "";
                    }
                }
                // The recipient is compared in full, '^' parts included, not only by its licence
                // part.
                List<object[]> listIdLOCK = ClassSQL.ExecuteAvecRetour("SELECT ID_LOCK FROM " + QuoteIdentifier(tableLock) + " WHERE ID_Enregistrement='" + EscapeSql(_IDRecording) + "' AND HF_Fichier='" + EscapeSql(_HFFile) + "' AND Destinataire = '" + EscapeSql(_destinataire) + "'");
                string id = "";
                if (listIdLOCK != null && listIdLOCK.Count > 0)
                {
                    // Only the first matching row is used; no match gives an empty string, the
                    // same value that is returned on errors.
                    id = listIdLOCK[0][0].ToString();
                }
                return id;
            }
            catch (Exception ex)
            {
                Log.Ecrire("Erreur dans la récupération de l'IDLOCK d'un enregistrement : " + ex.Message + Environment.NewLine + ex.StackTrace, Log.NIVEAULOG.Erreur);
                return "";
            }
        }


        public static string GetLockRecording(string _IDRecording, string _HFFile, string _destinataire)
        {
            try
            {
                string tableLock = "LOCKENREGISTREMENT";

                if (ClassConst.ModeWebService)
                {
                    string[] splitter = _destinataire.Split(new char[] { '^' }, StringSplitOptions.RemoveEmptyEntries);
                    if (splitter.Length == 2)
                    {
                        tableLock = tableLock + "_" + splitter[1];
                    }
                    else if (splitter.Length == 3)
                    {
                        tableLock = tableLock + "_" + splitter[2];
                    }
                    else
                    {
                        return "";
                    }
                    if (!ClassSQL.TableExist(tableLock))
                    {
                        return "";
                    }
                }

                // Unlike GetRecordingLocks, this query does not select Unlock, so the text built
                // below has seven fields.
                List<object[]> listIdLOCK = ClassSQL.ExecuteAvecRetour(@"SELECT ID_LOCK
            ,Emetteur
           , Destinataire
           , ID_Enregistrement
           , HF_Fichier
           , Chemin_Fichier
           , Date FROM " + QuoteIdentifier(tableLock) + @" WHERE ID_Enregistrement='" + EscapeSql(_IDRecording) + @"' AND HF_Fichier='" + EscapeSql(_HFFile) + @"' AND Destinataire = '" + EscapeSql(_destinataire) + "'");
                
                System.Text.StringBuilder retour = new System.Text.StringBuilder();

                if (listIdLOCK != null && listIdLOCK.Count > 0)
                {
                    // Fields are joined in SELECT order, with '£' between them and none after the
                    // last, e.g. id£sender£receiver£recording£file£path£date.
                    retour.Append(listIdLOCK[0][0].ToString() + "£");
                    retour.Append(listIdLOCK[0][1].ToString() + "£");
                    retour.Append(listIdLOCK[0][2].ToString() + "£");
                    retour.Append(listIdLOCK[0][3].ToString() + "£");
                    retour.Append(listIdLOCK[0][4].ToString() + "£");
                    retour.Append(listIdLOCK[0][5].ToString() + "£");
                    retour.Append(listIdLOCK[0][6].ToString());

                }
                return retour.ToString();
            }
            catch (Exception ex)
            {
                Log.Ecrire("Erreur dans la récupération de l'IDLOCK d'un enregistrement : " + ex.Message + Environment.NewLine + ex.StackTrace, Log.NIVEAULOG.Erreur);
                return "";
            }
        }

        public static List<string> GetAllLockRecordingForOneDest(string _destinataire, bool _lock)
        {
            try
            {
                List<string> retour = new List<string>();
                // _lock true selects rows with Unlock = 0, i.e. still locked, and false selects
                // Unlock = 1; the byte is appended to the query as a digit.
                byte temp;
                if (_lock)
                {
                    temp = 0;
                }
                else
                {
                    temp = 1;
                }
                string tableLock = "LOCKENREGISTREMENT";

                if (ClassConst.ModeWebService)
                {
                    string[] splitter = _destinataire.Split(new char[] { '^' }, StringSplitOptions.RemoveEmptyEntries);
                    if (splitter.Length == 2)
                    {
                        tableLock = tableLock + "_" + splitter[1];
                    }
                    else if (splitter.Length == 3)
                    {
                        tableLock = tableLock + "_" + splitter[2];
                    }
                    else
                    {
                        // An unrecognised recipient format or a missing table gives an empty list,
                        // whereas a caught exception gives null.
                        return new List<string>();
                    }
                    if (!ClassSQL.TableExist(tableLock))
                    {
                        return new List<string>();
                    }
                }

                List<object[]> listIdLOCK = ClassSQL.ExecuteAvecRetour(@"SELECT ID_LOCK
            ,Emetteur
           , Destinataire
           , ID_Enregistrement
           , HF_Fichier
           , Chemin_Fichier
           , Date FROM " + QuoteIdentifier(tableLock) + @" WHERE Destinataire = '" + EscapeSql(_destinataire) + @"' AND Unlock=" + temp);
                System.Text.StringBuilder info = new System.Text.StringBuilder();
                if (listIdLOCK != null && listIdLOCK.Count > 0)
                {
                    for (int j = 0; j < listIdLOCK.Count; j++)
                {
                    // A fresh builder per row keeps each list entry to its own seven '£'-separated
                    // fields.
                    info = new System.Text.StringBuilder();
                        info.Append(listIdLOCK[j][0].ToString() + "£");
                        info.Append(listIdLOCK[j][1].ToString() + "£");
                        info.Append(listIdLOCK[j][2].ToString() + "£");
                        info.Append(listIdLOCK[j][3].ToString() + "£");
                        info.Append(listIdLOCK[j][4].ToString() + "£");
                        info.Append(listIdLOCK[j][5].ToString() + "£");
                        info.Append(listIdLOCK[j][6].ToString());
                        retour.Add(info.ToString());

                }
                }
                return retour;
            }
            catch (Exception ex)
            {
                Log.Ecrire("Erreur dans la récupération de l'IDLOCK d'un enregistrement : " + ex.Message + Environment.NewLine + ex.StackTrace, Log.NIVEAULOG.Erreur);
                return null;
            }
        }

        private static string EscapeSql(string _value)
        {
            return _value == null ? null : _value.Replace("'", "''");
        }

        /// <summary>
        /// Wraps the name in brackets and doubles any ']' inside it, e.g. a]b becomes [a]]b]; a
        /// null name throws.
        /// </summary>
        private static string QuoteIdentifier(string _name)
        {
            return "[" + _name.Replace("]", "]]") + "]";
        }
        #endregion
    }
}
