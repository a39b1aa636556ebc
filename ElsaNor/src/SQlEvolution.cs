using System;
using System.Collections.Generic;
using System.Data;
using BravaTor;

namespace ElsaNor
{
    /// <summary>
    /// Classe qui gère les update de la base de donne
    /// </summary>
    public static class SQlEvolution
    {
        /// <summary>
        /// Méthode qui tronque les ID des messages 
        /// VERSION 1.0 à 1.2 : message ID contenait la date
        /// VERSION 1.3 : on suprrime la date du messageID
        /// </summary>
        public static void DeleteDateInIDMessageToMessage(bool test_version = true)
        {
            // Every failure in this step is caught and only logged, so a caller cannot tell
            // whether version 1.3 was applied; UpdateAll goes on to the next step either way.
            try
            {
                // Passing false skips the VERSION lookup, so the step runs again even when 1.3 is
                // already recorded. The length check below is what then keeps the IDs from being
                // cut twice.
                if (test_version)
                {
                    //On vérifie si la mise à jour a déjà été faite
                    List<object[]> list = ClassSQL.ExecuteAvecRetour("SELECT * FROM VERSION WHERE IDVERSION ='1.3';");
                    // si on trouve bien ce dernier et que la taille est supérieur à 0
                    if (list != null && list.Count > 0)
                    {
                        //La mise à jour est déjà faite, on sort
                        return;
                    }
                }
                
                // Récupération du premier ID 
                List<object[]> listIDMessage = ClassSQL.ExecuteAvecRetour("SELECT TOP(1) IDMESSAGE FROM MESSAGES;");

                //Vérification que le premier ID à un longeur supérieure à 36
                if (listIDMessage != null && listIDMessage.Count > 0 && listIDMessage[0][0].ToString().Length > 36)
                {
                    //On met à jour LA BASE DE DONNEE
                    ClassSQL.Execute("UPDATE MESSAGES SET IDMESSAGE = SUBSTRING(IDMESSAGE,19,36);");
                    
                    // Ajout version dans la base de donnée
                    ClassSQL.Execute("INSERT INTO VERSION (IDVERSION, DATEINSTALLATION, COMMENTAIRE) VALUES ('1.3', '2014-03-17', 'Suppression ID MESSAGE');");

                }

            }
            catch (Exception e)
            {
                // A failure here leaves no 1.3 row in VERSION, so the next run with test_version
                // true will try this step again.
                Log.EcrireSQL("Erreur dans DeleteDateInIDMessageToMessage : " + e.ToString(), Log.NIVEAULOG.TOUT);
            }
        }

        /// <summary>
        /// Méthode pour mettre à jour la base de donnée version 1.4
        /// On ajoute la colonne DATEDERNIERCONTACT à la table APPLICATIONS
        /// On ajoute les colonnes DATEDERNIERCONTACT et NOM à la table MONTPARNASSE
        /// On ajoute la colonne DATEDERNIERCONTACT à la table WS_APPLICATIONS
        /// </summary>
        public static void UpdateBD1_4(bool test_version = true)
        {
            // This flag collects every ALTER result with &=. A single false return from
            // ClassSQL.Execute keeps the 1.4 row out of VERSION.
            bool resultat = true;
            try
            {
                Log.EcrireSQL("Debut  UpdateBD1_4", Log.NIVEAULOG.DEBUG);
                if (test_version)
                {
                    //On vérifie si la mise à jour a déjà été faite
                    List<object[]> list = ClassSQL.ExecuteAvecRetour("SELECT * FROM VERSION WHERE IDVERSION ='1.4';");
                    // si on trouve bien ce dernier et que la taille est supérieur à 0
                    if (list != null && list.Count > 0)
                    {
                        //La mise à jour est déjà faite, on sort
                        return;
                    }
                }

                //Vérification si ajout colonne dans la table Applications
               
                Log.EcrireSQL("Modifications sur la table Applications", Log.NIVEAULOG.DEBUG);
                // Each column is added only when INFORMATION_SCHEMA shows it is missing, so a
                // rerun after a partial failure does not add it twice. A null list (query failure)
                // skips the ALTER and does not clear resultat.
                List<object[]> listCol = ClassSQL.ExecuteAvecRetour("SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE (TABLE_NAME = 'APPLICATIONS') AND (COLUMN_NAME = 'DATEDERNIERCONTACT')");
                if (listCol != null && listCol.Count == 0)
                {

                    // The DEFAULT is what lets a NOT NULL column be added to a table that already
                    // holds rows: existing rows get GETDATE(). This line uses plain assignment,
                    // which is harmless here only because resultat is still true at this point.
                    resultat = ClassSQL.Execute("ALTER TABLE APPLICATIONS ADD DATEDERNIERCONTACT datetime DEFAULT GETDATE() NOT NULL");
                }

                //Vérification si ajout colonne dans la table Montparnasses
                Log.EcrireSQL("Modifications sur la table Montparnasses", Log.NIVEAULOG.DEBUG);
                // Only DATEDERNIERCONTACT is checked, but both NOM and DATEDERNIERCONTACT are
                // added under it. If NOM already exists and DATEDERNIERCONTACT does not, the NOM
                // ALTER fails and 1.4 is not recorded.
                listCol = ClassSQL.ExecuteAvecRetour("SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE (TABLE_NAME = 'MONTPARNASSES') AND (COLUMN_NAME = 'DATEDERNIERCONTACT')");
                if (listCol != null && listCol.Count == 0)
                {

                    // The NOT NULL column needs DEFAULT '' so that existing rows receive an empty
                    // string.
                    resultat &= ClassSQL.Execute("ALTER TABLE MONTPARNASSES ADD NOM nvarchar(255) DEFAULT '' NOT NULL");
                    resultat &= ClassSQL.Execute("ALTER TABLE MONTPARNASSES ADD DATEDERNIERCONTACT datetime DEFAULT GETDATE() NOT NULL");
                }

                //Vérification si ajout colonne dans la table WS_Applications
                Log.EcrireSQL("Modifications sur la table WS_APPLICATIONS", Log.NIVEAULOG.DEBUG);
                listCol = ClassSQL.ExecuteAvecRetour("SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE (TABLE_NAME = 'WS_APPLICATIONS') AND (COLUMN_NAME = 'DATEDERNIERCONTACT')");
                if (listCol != null && listCol.Count == 0)
                {

                    resultat &= ClassSQL.Execute("ALTER TABLE WS_APPLICATIONS ADD DATEDERNIERCONTACT datetime DEFAULT GETDATE() NOT NULL");
                }

                // Version 1.4 is written only when every ALTER attempted in this run succeeded. A
                // run where all columns already existed also records it.
                if (resultat)
                {
                    ClassSQL.Execute("INSERT INTO VERSION (IDVERSION, DATEINSTALLATION, COMMENTAIRE) VALUES ('1.4', '2014-04-10', 'Ajout de DATEDERNIERCONTACT dans APPLICATIONS et NOM et DATEDERNIERCONTACT dans la table MONTPARNASSES');");
                }
            }
            catch (Exception e)
            {
                // Any exception skips the VERSION insert, so this step is tried again on the next
                // start.
                Log.EcrireSQL("Erreur dans UpdateBD1_4 : " + e.ToString(), Log.NIVEAULOG.TOUT);
            }
        }

        /// <summary>
        /// Méthode pour mettre à jour la base de donnée version 1.5
        /// On supprime le groupe AGENDA
        /// </summary>
        public static void UpdateBD1_5(bool test_version = true)
        {
            // This starts true, so the DELETE result alone decides whether 1.5 is recorded.
            bool resultat = true;
            try
            {
                Log.EcrireSQL("Debut  UpdateBD1_5", Log.NIVEAULOG.DEBUG);

                // Without the VERSION check the DELETE simply runs again. Deleting no rows is
                // expected to be harmless.
                if (test_version)
                {

                    //On vérifie si la mise à jour a déjà été faite
                    List<object[]> list = ClassSQL.ExecuteAvecRetour("SELECT * FROM VERSION WHERE IDVERSION ='1.5';");
                    // si on trouve bien ce dernier et que la taille est supérieur à 0
                    if (list != null && list.Count > 0)
                    {
                        //La mise à jour est déjà faite, on sort
                        return;
                    }
                }

                // This removes every GROUPES row whose GROUPE equals 'AGENDA'. Only that table is
                // touched.
                Log.EcrireSQL("Modifications dans la table groupe", Log.NIVEAULOG.DEBUG);

                //on supprime le group agenda
                resultat &= ClassSQL.Execute("DELETE FROM GROUPES WHERE GROUPE ='AGENDA'");

                Log.EcrireSQL("on insére la version 1.5", Log.NIVEAULOG.DEBUG);
                // Whether zero rows deleted counts as success depends on what ClassSQL.Execute
                // returns; the shown code relies only on its bool.
                if (resultat)
                {
                    ClassSQL.Execute("INSERT INTO VERSION (IDVERSION, DATEINSTALLATION, COMMENTAIRE) VALUES ('1.5', '2014-09-17', 'Suppression du groupe AGENDA');");
                }



            }
            catch (Exception e)
            {
                // Exceptions are logged at TOUT level and then swallowed, as in every step.
                Log.EcrireSQL("Erreur dans UpdateBD1_5 : " + e.ToString(), Log.NIVEAULOG.TOUT);
            }
        }

        /// <summary>
        /// Méthode pour mettre à jour la base de donnée version 1.6
        /// Création de la table MESSAGES_PRIORITAIRES et MESSAGESTRAITES_PRIORITAIRES
        /// Dans applications ajout de la colonne Name et EnVacance
        /// dans ws_Applications ajout de la colonne Name et EnVacance
        /// dans Montparnasses ajout de la colonne EnVacance
        /// </summary>
        public static void UpdateBD1_6(bool test_version = true)
        {
            // This gathers the results of every CREATE and ALTER in the step. One failure means
            // 1.6 is not recorded, and the whole step runs again next time.
            bool resultat = true;
            try
            {
                Log.EcrireSQL("Debut  UpdateBD1_6", Log.NIVEAULOG.DEBUG);

                if (test_version)
                {
                    //On vérifie si la mise à jour a déjà été faite
                    List<object[]> list = ClassSQL.ExecuteAvecRetour("SELECT * FROM VERSION WHERE IDVERSION ='1.6';");
                    // si on trouve bien ce dernier et que la taille est supérieur à 0
                    if (list != null && list.Count > 0)
                    {
                        //La mise à jour est déjà faite, on sort
                        return;
                    }
                }

                Log.EcrireSQL("Création de la table ", Log.NIVEAULOG.DEBUG);
                // IDNUMMESSAGE is an IDENTITY primary key numbered from 1 in steps of 1, so
                // inserts must not supply it.
                string sqlcmdmsg = "CREATE TABLE MESSAGES_PRIORITAIRES (IDMESSAGE NVARCHAR(255) NOT NULL, TYPEDEST NVARCHAR(255) NOT NULL ," +
                                    "EMETTEUR NVARCHAR(255) NOT NULL , DATEMESSAGE datetime ," +
                                    "MESSAGE  NTEXT NOT NULL,IDNUMMESSAGE bigint IDENTITY(1,1) PRIMARY KEY);";

                // table messages_prioritairess 
                List<object[]> listtable = ClassSQL.ExecuteAvecRetour("SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE (TABLE_NAME = 'MESSAGES_PRIORITAIRES')");
                // Each table is created only when it is absent. Its indexes are created only in
                // that same branch, so an index that failed on an earlier run is never retried
                // once its table exists.
                if (listtable != null && listtable.Count == 0)
                {
                    resultat &= ClassSQL.Execute(sqlcmdmsg);
                    resultat &= ClassSQL.Execute("CREATE INDEX index_MESSAGES_PRIORITAIRES_IDMESSAGE on MESSAGES_PRIORITAIRES(IDMESSAGE);");
                    resultat &= ClassSQL.Execute("CREATE INDEX index_MESSAGES_PRIORITAIRES_TYPEDEST on MESSAGES_PRIORITAIRES(TYPEDEST);");
                    resultat &= ClassSQL.Execute("CREATE INDEX index_MESSAGES_PRIORITAIRES_EMETTEUR on MESSAGES_PRIORITAIRES(EMETTEUR);");
                    resultat &= ClassSQL.Execute("CREATE INDEX index_MESSAGES_PRIORITAIRES_DATEMESSAGE on MESSAGES_PRIORITAIRES(DATEMESSAGE);");
                    resultat &= ClassSQL.Execute("CREATE INDEX index_MESSAGES_PRIORITAIRES_IDNUMMESSAGE on MESSAGES_PRIORITAIRES(IDNUMMESSAGE);");

                }
                // This table has no primary key or identity. IDNUMMESSAGE here holds a value
                // copied from the message tables.
                listtable = ClassSQL.ExecuteAvecRetour("SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE (TABLE_NAME = 'MESSAGESTRAITES_PRIORITAIRES')");
                if (listtable != null && listtable.Count == 0)
                {
                    resultat &= ClassSQL.Execute("CREATE TABLE MESSAGESTRAITES_PRIORITAIRES (IDMESSAGE NVARCHAR(255) NOT NULL,APPLICATION NVARCHAR(255) NOT NULL,IDNUMMESSAGE bigint  NOT NULL);");
                    resultat &= ClassSQL.Execute("CREATE INDEX index_MESSAGESTRAITES_PRIORITAIRES_APP on MESSAGESTRAITES_PRIORITAIRES(APPLICATION);");
                    resultat &= ClassSQL.Execute("CREATE INDEX index_MESSAGESTRAITES_PRIORITAIRES_IDMESSAGE on MESSAGESTRAITES_PRIORITAIRES(IDMESSAGE);");
                    resultat &= ClassSQL.Execute("CREATE INDEX index_MESSAGESTRAITES_PRIORITAIRES_IDNUMMESSAGE on MESSAGESTRAITES_PRIORITAIRES(IDNUMMESSAGE);");
                }
                // This table is not listed in the summary above but is created by this step. Its
                // index names are shortened forms.
                listtable = ClassSQL.ExecuteAvecRetour("SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE (TABLE_NAME = 'MESSAGESTRAITESRESEAU_PRIORITAIRES')");
                if (listtable != null && listtable.Count == 0)
                {
                    resultat &= ClassSQL.Execute("CREATE TABLE MESSAGESTRAITESRESEAU_PRIORITAIRES (IDMESSAGE NVARCHAR(255) NOT NULL,MONTPARNASSE NVARCHAR(255) NOT NULL,IDNUMMESSAGE bigint  NOT NULL);");
                    resultat &= ClassSQL.Execute("CREATE INDEX index_MSGRESEAU_PRIORITAIRES_IDMESSAGE on MESSAGESTRAITESRESEAU_PRIORITAIRES(IDMESSAGE);");
                    resultat &= ClassSQL.Execute("CREATE INDEX index_MSGRESEAU_PRIORITAIRES_MONTPARNASSE on MESSAGESTRAITESRESEAU_PRIORITAIRES(MONTPARNASSE);");
                    // Renaming this index means changing every DROP INDEX that refers to it by its
                    // exact name, including the doubled i and underscore.
                    resultat &= ClassSQL.Execute("CREATE INDEX iindex_MSGRESEAU_PRIORITAIRES__IDNUMMESSAGE on MESSAGESTRAITESRESEAU_PRIORITAIRES(IDNUMMESSAGE);");

                }

                // The DDL is the same as MESSAGES_PRIORITAIRES, so the WS_ message table keeps the
                // same shape.
                sqlcmdmsg = "CREATE TABLE WS_MESSAGES_PRIORITAIRES (IDMESSAGE NVARCHAR(255) NOT NULL, TYPEDEST NVARCHAR(255) NOT NULL ," +
                                   "EMETTEUR NVARCHAR(255) NOT NULL , DATEMESSAGE datetime ," +
                                   "MESSAGE  NTEXT NOT NULL,IDNUMMESSAGE bigint IDENTITY(1,1) PRIMARY KEY);";

                listtable = ClassSQL.ExecuteAvecRetour("SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE (TABLE_NAME = 'WS_MESSAGES_PRIORITAIRES')");
                // The index names here differ from the non-WS table; names must stay unique within
                // the database.
                if (listtable != null && listtable.Count == 0)
                {

                    resultat &= ClassSQL.Execute(sqlcmdmsg);
                    resultat &= ClassSQL.Execute("CREATE INDEX index_WS_MESS_IDMESSAGE_PRIORITAIRES on WS_MESSAGES_PRIORITAIRES(IDMESSAGE);");
                    resultat &= ClassSQL.Execute("CREATE INDEX index_WS_MESS_TYPEDEST_PRIORITAIRES on WS_MESSAGES_PRIORITAIRES(TYPEDEST);");
                    resultat &= ClassSQL.Execute("CREATE INDEX index_WS_MESS_EMETTEUR_PRIORITAIRES on WS_MESSAGES_PRIORITAIRES(EMETTEUR);");
                    resultat &= ClassSQL.Execute("CREATE INDEX index_WS_DATEMESSAGE_PRIORITAIRES on WS_MESSAGES_PRIORITAIRES(DATEMESSAGE);");
                    resultat &= ClassSQL.Execute("CREATE INDEX index_WS_MESSAGES_PRIORITAIRES_IDNUMMESSAGE on WS_MESSAGES_PRIORITAIRES(IDNUMMESSAGE);");
                }
                //Vérification si ajout colonne dans la table Applications
                Log.EcrireSQL("Modifications sur la table APPLICATIONS", Log.NIVEAULOG.DEBUG);
                // Each column is checked on its own, so columns that a partial earlier run already
                // added are skipped.
                List<object[]> listCol = ClassSQL.ExecuteAvecRetour("SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE (TABLE_NAME = 'APPLICATIONS') AND (COLUMN_NAME = 'ENVACANCE')");
                if (listCol != null && listCol.Count == 0)
                {

                    // ENVACANCE defaults to 0 on existing rows; the column is tinyint, not bit.
                    resultat &= ClassSQL.Execute("ALTER TABLE APPLICATIONS ADD ENVACANCE tinyint DEFAULT 0 NOT NULL");
                }

                listCol = ClassSQL.ExecuteAvecRetour("SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE (TABLE_NAME = 'APPLICATIONS') AND (COLUMN_NAME = 'NAME')");
                if (listCol != null && listCol.Count == 0)
                {

                    // NAME defaults to an empty string so that the NOT NULL constraint holds for
                    // existing rows.
                    resultat &= ClassSQL.Execute("ALTER TABLE APPLICATIONS ADD NAME NVARCHAR(255)  DEFAULT '' NOT NULL");
                }

                listCol = ClassSQL.ExecuteAvecRetour("SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE (TABLE_NAME = 'WS_APPLICATIONS') AND (COLUMN_NAME = 'NAME')");
                if (listCol != null && listCol.Count == 0)
                {

                    resultat &= ClassSQL.Execute("ALTER TABLE WS_APPLICATIONS ADD NAME NVARCHAR(255)  DEFAULT '' NOT NULL");
                }

                // Aoujt colonne en vacance dans les applications et gare
                listCol = ClassSQL.ExecuteAvecRetour("SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE (TABLE_NAME = 'WS_APPLICATIONS') AND (COLUMN_NAME = 'ENVACANCE')");
                if (listCol != null && listCol.Count == 0)
                {

                    resultat &= ClassSQL.Execute("ALTER TABLE WS_APPLICATIONS ADD ENVACANCE tinyint DEFAULT 0 NOT NULL");
                }

                // MONTPARNASSES gets only ENVACANCE in this step; its NOM column came in 1.4.
                listCol = ClassSQL.ExecuteAvecRetour("SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE (TABLE_NAME = 'MONTPARNASSES') AND (COLUMN_NAME = 'ENVACANCE')");
                if (listCol != null && listCol.Count == 0)
                {

                    resultat &= ClassSQL.Execute("ALTER TABLE MONTPARNASSES ADD ENVACANCE tinyint DEFAULT 0 NOT NULL");
                }
                // suppression de la colonne nom avec un try catch
                // elle n'est plus utile
                try
                {
                    // An exception from the lookup or the DROP is caught here so it does not abort
                    // the step. A false return from Execute still clears resultat, and then 1.6 is
                    // not recorded.
                    listCol = ClassSQL.ExecuteAvecRetour("SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE (TABLE_NAME = 'APPLICATIONS') AND (COLUMN_NAME = 'NOM')");
                    if (listCol != null && listCol.Count > 0)
                    {

                        resultat &= ClassSQL.Execute("ALTER TABLE APPLICATIONS DROP COLUMN NOM");
                    }
                }
                catch (Exception e)
                {
                    Log.EcrireSQL("Erreur suppression colonne Nom table Application : " + e.ToString(), Log.NIVEAULOG.TOUT);
                }

                Log.EcrireSQL("on insére la version 1.6", Log.NIVEAULOG.DEBUG);
                // When resultat is true, 1.6 is recorded even if the NOM drop threw an exception
                // caught above.
                if (resultat)
                {
                    ClassSQL.Execute("INSERT INTO VERSION (IDVERSION, DATEINSTALLATION, COMMENTAIRE) VALUES ('1.6', '2014-10-16', 'Creation table MESSAGES_PRIORITAIRES et MESSAGES_TRAITES_PRIORITAIRES + ajout colonne en vacance Applications et gare + ajjout colonne nom pour applications');");
                }



            }
            catch (Exception e)
            {
                Log.EcrireSQL("Erreur dans UpdateBD1_6 : " + e.ToString(), Log.NIVEAULOG.TOUT);
            }
        }


        /// <summary>
        /// Méthode pour mettre à jour la base de donnée version 1.7
        /// Création de la table LOCKENREGISTREMENT pour la gestion du vérouillage des fichiers et enregistrements
        /// </summary>
        public static void UpdateBD1_7(bool test_version = true)
        {
            // resultat only reflects the table creation and its indexes.
            bool resultat = true;
            try
            {
                Log.EcrireSQL("Debut  UpdateBD1_7", Log.NIVEAULOG.DEBUG);

                if (test_version)
                {

                    //On vérifie si la mise à jour a déjà été faite
                    List<object[]> list = ClassSQL.ExecuteAvecRetour("SELECT * FROM VERSION WHERE IDVERSION ='1.7';");
                    // si on trouve bien ce dernier et que la taille est supérieur à 0
                    if (list != null && list.Count > 0)
                    {
                        //La mise à jour est déjà faite, on sort
                        return;
                    }
                }

                Log.EcrireSQL("Création de la table LOCKENREGISTREMENT", Log.NIVEAULOG.DEBUG);
                // ID is IDENTITY but not a primary key; index_LOCKENREGISTREMENT_ID below is a
                // plain index.
                string sqlcmdmsg = @"CREATE TABLE LOCKENREGISTREMENT(
                    [ID] [bigint] IDENTITY(1,1) NOT NULL,
                    [ID_LOCK] [uniqueidentifier] NOT NULL,
                    [Emetteur] [nvarchar](50) NOT NULL,
                    [Destinataire] [nvarchar](50) NOT NULL,
                    [ID_Enregistrement] [nvarchar](255) NOT NULL,
                    [HF_Fichier] [nvarchar](255) NOT NULL,
                    [Chemin_Fichier] [nvarchar](255) NULL,
                    [Date] [datetime] NOT NULL,
                    [Unlock] [bit] NOT NULL
                    )
";

                // table lockenregistrement
                List<object[]> listtable = ClassSQL.ExecuteAvecRetour("SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE (TABLE_NAME = 'LOCKENREGISTREMENT')");
                // When the table already exists, nothing is created and 1.7 is still recorded.
                if (listtable != null && listtable.Count == 0)
                {
                    resultat &= ClassSQL.Execute(sqlcmdmsg);
                    resultat &= ClassSQL.Execute("CREATE INDEX index_LOCKENREGISTREMENT_ID on LOCKENREGISTREMENT(ID);");
                    resultat &= ClassSQL.Execute("CREATE INDEX index_LOCKENREGISTREMENT_ID_Enregistrement on LOCKENREGISTREMENT(ID_Enregistrement);");
                    // Step 1.8 drops this index and the one above by these exact names, so
                    // renaming them here breaks that step.
                    resultat &= ClassSQL.Execute("CREATE INDEX index_LOCKENREGISTREMENT_ID_Enregistrement_HF_Fichier on LOCKENREGISTREMENT(ID_Enregistrement,HF_Fichier);");

                }

                Log.EcrireSQL("on insére la version 1.7", Log.NIVEAULOG.DEBUG);
                if (resultat)
                {
                    ClassSQL.Execute("INSERT INTO VERSION (IDVERSION, DATEINSTALLATION, COMMENTAIRE) VALUES ('1.7', '2015-10-12', 'Creation table LOCKENREGISTREMENT');");
                }
            }
            catch (Exception e)
            {
                Log.EcrireSQL("Erreur dans UpdateBD1_7 : " + e.ToString(), Log.NIVEAULOG.TOUT);
            }
        }

        /// <summary>
        /// Méthode pour mettre à jour la base de donnée version 1.8
        /// Mise à jour de la table LOCKENREGISTREMENT 
        /// - ID_Enregistrement nvarchar(255)
        /// </summary>
        public static void UpdateBD1_8(bool test_version = true)
        {
            // Unlike the steps before it, this one does not check current state before the DROP or
            // ALTER statements.
            bool resultat = true;
            try
            {
                Log.EcrireSQL("Debut  UpdateBD1_8", Log.NIVEAULOG.DEBUG);

                if (test_version)
                {

                    //On vérifie si la mise à jour a déjà été faite
                    List<object[]> list = ClassSQL.ExecuteAvecRetour("SELECT * FROM VERSION WHERE IDVERSION ='1.8';");
                    // si on trouve bien ce dernier et que la taille est supérieur à 0
                    if (list != null && list.Count > 0)
                    {
                        //La mise à jour est déjà faite, on sort
                        return;
                    }
                }

                Log.EcrireSQL("Mise à jour de la table LOCKENREGISTREMENT", Log.NIVEAULOG.DEBUG);
                // Indexes on ID_Enregistrement are dropped before the ALTER COLUMN and rebuilt
                // after it, because the column type cannot change while an index uses it.
                resultat &= ClassSQL.Execute("DROP INDEX LOCKENREGISTREMENT.index_LOCKENREGISTREMENT_ID_Enregistrement");

                resultat &= ClassSQL.Execute("DROP INDEX LOCKENREGISTREMENT.index_LOCKENREGISTREMENT_ID_Enregistrement_HF_Fichier");

                // On a rerun the DROPs may fail because the indexes are gone, which clears
                // resultat even when this ALTER succeeds.
                resultat &= ClassSQL.Execute(@"ALTER TABLE LOCKENREGISTREMENT
                    ALTER  COLUMN ID_Enregistrement nvarchar(255) NOT NULL");

                resultat &= ClassSQL.Execute("CREATE INDEX index_LOCKENREGISTREMENT_ID_Enregistrement on LOCKENREGISTREMENT(ID_Enregistrement);");
                resultat &= ClassSQL.Execute("CREATE INDEX index_LOCKENREGISTREMENT_ID_Enregistrement_HF_Fichier on LOCKENREGISTREMENT(ID_Enregistrement,HF_Fichier);");


                // Recording the version needs two things: the schema must report nvarchar with
                // length 255, and every statement above must have returned true.
                DataSet ds = ClassSQL.ExecuteAvecDataSet("SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE (TABLE_NAME = 'LOCKENREGISTREMENT') AND (COLUMN_NAME = 'ID_Enregistrement')");
                // CHARACTER_MAXIMUM_LENGTH is compared as text, so the column value must convert
                // to exactly "255".
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0]["DATA_TYPE"].ToString() == "nvarchar" && ds.Tables[0].Rows[0]["CHARACTER_MAXIMUM_LENGTH"].ToString() == "255")
                {
                    Log.EcrireSQL("on insére la version 1.8", Log.NIVEAULOG.DEBUG);
                    if (resultat)
                    {
                        ClassSQL.Execute("INSERT INTO VERSION (IDVERSION, DATEINSTALLATION, COMMENTAIRE) VALUES ('1.8', '2016-06-22', 'Mise à jour de la table LOCKENREGISTREMENT colonne ID_Enregistrement');");
                    }

                }
                else
                {
                    // This branch means the column did not reach nvarchar(255). It logs a WARN but
                    // writes no version, so the step runs again next time.
                    Log.EcrireSQL("on insére la version 1.8", Log.NIVEAULOG.WARN);
                }
            }
            catch (Exception e)
            {
                Log.EcrireSQL("Erreur dans UpdateBD1_8 : " + e.ToString(), Log.NIVEAULOG.TOUT);
            }
        }

        /// <summary>
        /// Méthode pour mettre à jour la base de donnée version 1.9
        /// Mise à jour de la table LOCKENREGISTREMENT
        /// - Emetteur nvarchar(255) pour remplacer nvarchar(50)
        /// - Destinataire nvarchar(255) pour remplacer nvarchar(50)
        /// </summary>
        public static void UpdateBD1_9(bool test_version = true)
        {
            bool resultat = true;
            try
            {
                Log.EcrireSQL("Debut  UpdateBD1_9", Log.NIVEAULOG.DEBUG);

                if (test_version)
                {

                    //On vérifie si la mise à jour a déjà été faite
                    List<object[]> list = ClassSQL.ExecuteAvecRetour("SELECT * FROM VERSION WHERE IDVERSION ='1.9';");
                    // si on trouve bien ce dernier et que la taille est supérieur à 0
                    if (list != null && list.Count > 0)
                    {
                        //La mise à jour est déjà faite, on sort
                        return;
                    }
                }

                Log.EcrireSQL("Mise à jour de la table LOCKENREGISTREMENT", Log.NIVEAULOG.DEBUG);
                // No index covers Emetteur or Destinataire, so unlike 1.8 these columns can be
                // altered without dropping anything first.
                resultat &= ClassSQL.Execute(@"ALTER TABLE LOCKENREGISTREMENT
                    ALTER  COLUMN Emetteur nvarchar(255) NOT NULL");
                resultat &= ClassSQL.Execute(@"ALTER TABLE LOCKENREGISTREMENT
                    ALTER  COLUMN Destinataire nvarchar(255) NOT NULL");

                DataSet dsEmetteur = ClassSQL.ExecuteAvecDataSet("SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE (TABLE_NAME = 'LOCKENREGISTREMENT') AND (COLUMN_NAME = 'Emetteur')");
                DataSet dsDest = ClassSQL.ExecuteAvecDataSet("SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE (TABLE_NAME = 'LOCKENREGISTREMENT') AND (COLUMN_NAME = 'Destinataire')");
                // Both columns must report nvarchar(255). If either check fails, 1.9 is not
                // recorded and the step is retried on the next call.
                if (dsEmetteur != null && dsEmetteur.Tables.Count > 0 && dsEmetteur.Tables[0].Rows.Count > 0 && dsEmetteur.Tables[0].Rows[0]["DATA_TYPE"].ToString() == "nvarchar" && dsEmetteur.Tables[0].Rows[0]["CHARACTER_MAXIMUM_LENGTH"].ToString() == "255" && dsDest != null && dsDest.Tables.Count > 0 && dsDest.Tables[0].Rows.Count > 0 && dsDest.Tables[0].Rows[0]["DATA_TYPE"].ToString() == "nvarchar" && dsDest.Tables[0].Rows[0]["CHARACTER_MAXIMUM_LENGTH"].ToString() == "255")
                {
                    Log.EcrireSQL("on insére la version 1.9", Log.NIVEAULOG.DEBUG);
                    if (resultat)
                    {
                        ClassSQL.Execute("INSERT INTO VERSION (IDVERSION, DATEINSTALLATION, COMMENTAIRE) VALUES ('1.9', '2017-01-26', 'Mise à jour de la table LOCKENREGISTREMENT colonne Emetteur et Destinataire');");
                    }

                }
                else
                {
                    // The warning text matches the success message; the WARN level is what marks
                    // that the check failed.
                    Log.EcrireSQL("on insére la version 1.9", Log.NIVEAULOG.WARN);
                }
            }
            catch (Exception e)
            {
                Log.EcrireSQL("Erreur dans UpdateBD1_9 : " + e.ToString(), Log.NIVEAULOG.TOUT);
            }
        }

        /// <summary>
        /// Méthode qui lancne l'update de la base de donnée
        /// </summary>
        public static void UpdateAll(bool test_version = true)
        {
            //Va de la version 1.0 à 1.3
            DeleteDateInIDMessageToMessage(test_version);
            // Version 1.4
            UpdateBD1_4(test_version);
            //Version 1.5
            //suppression groupe AGENDA
            UpdateBD1_5(test_version);
            //version 1.6
            UpdateBD1_6(test_version);
            //version 1.7
            UpdateBD1_7(test_version);
            //Version 1.8
            UpdateBD1_8(test_version);
            //Version 1.9
            UpdateBD1_9(test_version);
        }
    }
}
