/*
 * Describes one application by a caret-separated name and wraps its registration. The name splits
 * into an identifier, a software name and a licence number, and the cursor, last access and
 * version fields are serialised with it. Registration is queried and changed through a SynRegister
 * instance, and a positive answer is cached in a flag. EnregistreWS adds the application to
 * WS_APPLICATIONS, possibly after asking the user. Only the constructor taking iniObj, called with
 * iniObj true, creates the register that the registration calls use.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SynFTP;
using BrideVex;
using RensaVan;
using SynRegister;
using SynSecure;
using ElsaNor;
using BravaTor;
using SynXML;
using System.Windows.Forms;

namespace syncom
{
    [DataContract]
    public class SynApplicationMetier
    {
        [DataMember]
        private string NomApplicationMetier;
        [DataMember]
        public string versionLogMetier;
        [DataMember]
        public long m_l_cursor = 0;
        [DataMember]
        public string m_str_Name;
        [DataMember]
        private double synchroVersion;

        public string NomApplication
        {
            get
            {
                return GetNomLogiciel();
            }
        }
        /**
         * propriété numéro de licence de l'application
         * */
        public string NumLicence
        {
            get
            {
                return GetNumLicence();
            }
        }
        /**
         * propriété identifiant de l'application
         * */
        public string Identifiant
        {
            get
            {
                return GetIdentifiant();
            }
        }

        [DataMember]
        private DateTime m_dateLastAccess = DateTime.MinValue;
        public DateTime DateLastAccess
        {
            get { return m_dateLastAccess; }
            set { m_dateLastAccess = value; }
        }

        public long Cursor
        {
            get { return m_l_cursor; }
            set { m_l_cursor = value; }
        }
        /// <summary>
        /// These are not data members. After deserialisation, which runs no constructor, syn and
        /// register are null and the flag is false.
        /// </summary>
        private SynCom syn;
        private SynRegister.SynRegister register;
        /// <summary>
        /// Once true, the flag is returned without asking the register again, until Desenregistre
        /// clears it.
        /// </summary>
        private bool bo_EstEnregistre = false;

        public string GetApplication()
        {
            return this.NomApplicationMetier;
        }


        /**
         * fonction qui retourne l'identifiant de l'application
         * */
        public string GetIdentifiant()
        {
            try
            {
                // For a name X^Y^Z, this gives X, GetNomLogiciel gives Y and GetNumLicence gives
                // Z. A name with fewer parts, or a null name, makes the lookup throw, and the
                // catch returns an empty string.
                return this.NomApplicationMetier.Split('^')[0];
            }
            catch
            {
                return "";
            }
        }

        /**
        * fonction qui retourne le nom du logiciel
        * */
        public string GetNomLogiciel()
        {
            try
            {
                return this.NomApplicationMetier.Split('^')[1];
            }
            catch
            {
                return "";
            }
        }

        /**
         * fonction qui retourne le numéro de licence
         * */
        public string GetNumLicence()
        {
            try
            {
                return this.NomApplicationMetier.Split('^')[2];
            }
            catch
            {
                return "";
            }
        }
        public string Name
        {

            get
            {
                return m_str_Name;
            }
            set
            {
                m_str_Name = value;
            }

        }

        public string GetNomApplicationMetier
        {

            get
            {
                return NomApplicationMetier;
            }
            set
            {
                NomApplicationMetier = value;
            }

        }

        public double SynchroVersion
        {
            get
            {
                return synchroVersion;
            }
            set
            {
                synchroVersion = value;
            }

        }

        public int IDNum
        {
            get;
            set;
        }

        public SynApplicationMetier()
        {

        }
        /// <summary>
        /// syn and register are created only when iniObj is true. A null syncom makes a new SynCom;
        /// otherwise the given one is shared.
        /// </summary>
        public SynApplicationMetier(string NomApplication, bool iniObj = true, SynCom syncom = null)
        {
            Log.bench("Init SynApplicationMetier");
            this.NomApplicationMetier = NomApplication;
            if (iniObj)
            {
                if (syncom == null)
                {
                    this.syn = new SynCom();
                }
                else
                {
                    this.syn = syncom;
                }
                register = new SynRegister.SynRegister();
            }
            Log.bench("Fin SynApplicationMetier");
        }
        /// <summary>
        /// Builds a plain record with name, cursor and last access only; syn and register stay
        /// null.
        /// </summary>
        public SynApplicationMetier(string _nomApplication, long _cursor, DateTime _dateLastAccess)
        {
            this.NomApplicationMetier = _nomApplication;
            this.Cursor = _cursor;
            this.DateLastAccess = _dateLastAccess;
        }
        public string Get_NomApplicationMetier()
        {
            return this.NomApplicationMetier;
        }
        /// <summary>
        /// Static, so it uses a register of its own and needs no instance.
        /// </summary>
        public static bool VideAppWS()
        {
            SynRegister.SynRegister register = new SynRegister.SynRegister();
            return register.VideAppWS();
        }
        public bool EstEnregistre()
        {
            if (this.bo_EstEnregistre)
            {
                return true;
            }
            // A false answer is not cached, so each later call asks the register again.
            this.bo_EstEnregistre = register.estEnregistre(this.NomApplicationMetier, ClassConst.ModeWebService);
            return this.bo_EstEnregistre;
        }
        public bool EnregistreWS()
        {
            try
            {
                // The flag under WHITEWSAPPLICATIONGUIDQUESTION is written only when the user was
                // asked. A set flag therefore means the question was already answered, and the
                // method returns true without reading the table.
                IniFile MonIni = new IniFile(ClassConst.rep_travail + "config.ini");

                 if (MonIni.IniReadValue("WHITEWSAPPLICATIONGUIDQUESTION",this.NomApplicationMetier)=="1"){
                     //ON A DEJA PROPOSE!
                     return true;
                 }
                // Single quotes in the name are doubled so that the name stays a literal, and a
                // null name searches for the empty string. A null result returns false; an
                // existing row returns true.
                List<object[]> data = ClassSQL.ExecuteAvecRetour("SELECT * FROM WS_APPLICATIONS WHERE APPLICATION='" + (this.NomApplicationMetier ?? "").Replace("'", "''") + "';");
                if (data == null)
                {
                    return false;
                }
                if (data.Count==0){
                    bool l_bo_envoi = true;
                    // The prompt appears only under GetChezDorsatix; otherwise the application is
                    // registered without asking. The answer is recorded before it is checked, so
                    // No is remembered as well.
                    if (SynCom.GetChezDorsatix()){
                        DialogResult resint = MessageBox.Show("Ajouter cette application " + this.NomApplicationMetier + " dans vos applications du réseau?", "Service de synchronisation",
                        MessageBoxButtons.YesNo);


                        MonIni.IniWriteValue("WHITEWSAPPLICATIONGUIDQUESTION",this.NomApplicationMetier,"1");
                        if (resint == DialogResult.No){
                            l_bo_envoi = false;
                        }
                    }
                    // Declining falls through to the final return true, so the caller cannot tell
                    // a refusal from a registration.
                    if (l_bo_envoi)
                    {
                        // This method adds a row only to an empty table. If the table already
                        // holds any application, the user is warned and true is returned without
                        // registering.
                        Int32 int_nbenreg = ClassSQL.NbEnreg("SELECT COUNT(*) FROM WS_APPLICATIONS;");
                        if (int_nbenreg > 0) 
                        {
                            LogSAT.Warn(string.Format("Une Application : {0} essaye de s'enregistrer dans la table WSApplications alors qu'il y a déja une wsApplication dans la table.", this.NomApplicationMetier), typeof(SynApplicationMetier));
                            MessageBox.Show(ClassConst.MESSAGEMOREWSAPPLICATION);
                            return true;
                        }
                        return register.EnregistreAppFromWS(this.NomApplicationMetier);
                    }
                }
                else
                {
                    return true;
                }
            }
            catch (Exception Exception)
            {
                Log.Ecrire("impossible d'ajouter une WS_APPLICATION: " + this.NomApplicationMetier + "\n" + Exception.Message, BravaTor.Log.NIVEAULOG.ERREUR);
                return false;
            }
            return true;
        }
        public bool Enregistre()
        {
            if (this.bo_EstEnregistre)
            {
                 return true;
            }
            if (NomApplicationMetier == "")
            {
                return false;
            }
            this.bo_EstEnregistre = register.Enregistre(this.NomApplicationMetier, ClassConst.ModeWebService);
            return this.bo_EstEnregistre;
        }
        /// <summary>
        /// The flag is cleared before the call, so even a failed unregistration makes the next
        /// Enregistre ask the register again.
        /// </summary>
        public bool Desenregistre()
        {
            this.bo_EstEnregistre = false;
            return register.Desenregistre(this.NomApplicationMetier);
        }
    }
}
