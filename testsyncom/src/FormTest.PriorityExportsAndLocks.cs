/*
 * Button handlers on the form each run one operation on demand and show the result in a text box,
 * a message box or the console. Many go through the shared m_syn instance, while others call
 * static helpers directly to touch database tables or read files. The JSON export handler is the
 * largest: it loads a chosen XML file, removes a fixed list of child elements from every record,
 * and writes the rest as JSON. Its file name picks the record type, the element list and the
 * output file. The remaining handlers do not depend on one another and can be clicked in any
 * order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using syncom;

namespace testsyncom
{
    public partial class FormTest : Form
    {
        private void m_bt_JSONToXML_Click(object sender, System.EventArgs e)
        {
            // The same JSON text is converted twice. The plain conversion comes first, then a
            // separator line, then the variant that also takes the value from GetFluxSignature, so
            // both can be compared in one box.
            string json = m_rtb_MobileJSON.Text;
            m_rtb_MobileXml.Text = BravaTor.DataParsing.XMLJson.JsonToXML(json);
            m_rtb_MobileXml.Text += Environment.NewLine + "-----------------------------------------" + Environment.NewLine;
            m_rtb_MobileXml.Text += BravaTor.DataParsing.XMLJson.JsonToXMLForTitan(json, SynSecure.Crypte.GetFluxSignature());

            // xml_RAZMessage is called before xml_LoadMessage, here and for each body in
            // button54_Click, so the load starts from a reset message state on m_syn.
            m_syn.xml_RAZMessage();
            m_syn.xml_LoadMessage(BravaTor.DataParsing.XMLJson.JsonToXMLForTitan(json, SynSecure.Crypte.GetFluxSignature()));
            // This conversion is computed a third time rather than reused from the line above, and
            // it is only written to the console.
            string messagesToPost = BravaTor.DataParsing.XMLJson.JsonToXMLForTitan(json, SynSecure.Crypte.GetFluxSignature());
            Console.WriteLine("Contenu des messages postés : " + messagesToPost);
        }

        private void m_bt_TestVersion1_5_Click(object sender, EventArgs e)
        {
            // Each schema update button calls the matching UpdateBD1_x step with the same
            // argument. The steps are separate methods, so each one can be run on its own.
            ElsaNor.SQlEvolution.UpdateBD1_5(true);
        }

        private void m_bt_TestVersion1_6_Click(object sender, EventArgs e)
        {
            ElsaNor.SQlEvolution.UpdateBD1_6(true);
        }

        private void m_bt_AddMessagePrio_Click(object sender, EventArgs e)
        {
        }

        private void m_bt_NbMessagesPrio_Click(object sender, EventArgs e)
        {
            // Only the row count is used, so the selected columns and the ordering do not affect
            // the result.
            int iNbRecord = ElsaNor.ClassSQL.ExecuteAvecRetour(@"SELECT  * FROM MESSAGES_PRIORITAIRES ORDER BY IDMESSAGE ASC ;").Count;
            // The count is appended to the caption text, so a table with 12 rows shows the caption
            // followed by 12.
            MessageBox.Show("Message dans MESSAGES_PRIORITAIRES :" + iNbRecord);
        }

        private void m_bt_NBMessageTraitesPrio_Click(object sender, EventArgs e)
        {
            // Same counting pattern as the handler above, applied to the table of processed
            // priority messages.
            int iNbRecord = ElsaNor.ClassSQL.ExecuteAvecRetour(@"SELECT  * FROM MESSAGESTRAITES_PRIORITAIRES ORDER BY IDMESSAGE ASC ;").Count;
            MessageBox.Show("Message dans MESSAGESTRAITES_PRIORITAIRES :" + iNbRecord);
        }

        private void m_bt_NbMessageTraiteReseauPrio_Click(object sender, EventArgs e)
        {
            // Same counting pattern, applied to the table of network-processed priority messages.
            int iNbRecord = ElsaNor.ClassSQL.ExecuteAvecRetour(@"SELECT  * FROM MESSAGESTRAITESRESEAU_PRIORITAIRES ORDER BY IDMESSAGE ASC ;").Count;
            MessageBox.Show("Message dans MESSAGESTRAITESRESEAU_PRIORITAIRES :" + iNbRecord);
        }

        private void m_bt_PurgeBinaire_Click(object sender, EventArgs e)
        {
            // Delegates the whole purge to m_syn; this handler passes no argument and shows
            // nothing afterwards.
            m_syn.purgeBinaire();
        }

        private void m_bt_Delete_Click(object sender, EventArgs e)
        {
            // The statement has no WHERE clause, so every row of the table is deleted.
            ElsaNor.ClassSQL.Execute("DELETE FROM MONTPARNASSES");
        }

        private void button42_Click_1(object sender, EventArgs e)
        {
            // Like the handler above, this empties the whole table in one statement.
            ElsaNor.ClassSQL.Execute("DELETE FROM WS_APPLICATIONS");
        }

        private void m_bt_DeleteArchives_Click(object sender, EventArgs e)
        {
            // The numeric box holds a decimal that is passed on as text. For example, a value of 6
            // is sent as "6".
            m_syn.purgeArchives(m_nud_MontArchivesKeeping.Value.ToString());
        }

        private void m_bt_ExportJson_Click(object sender, EventArgs e)
        {
            string filename = "";
            // The dialog, the document and the output text are created before the try. The catch
            // below then covers both the loading and the writing.
            OpenFileDialog ofd = new OpenFileDialog();
            XmlDocument xmld = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities that the chosen file
            // refers to.
            xmld.XmlResolver = null;
            string retouchedRootDocument = "";
            try
            {
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    filename = ofd.FileName;
                    xmld.Load(filename);
                    // Only the file name is matched, in upper case, so "Benefic.xml" selects the
                    // same case as "BENEFIC.XML". A file with any other name is loaded but
                    // produces no output.
                    switch (System.IO.Path.GetFileName(filename).ToUpper())
                    {
                        case "BENEFIC.XML":
                            // Each BENEFIC record under HF_DOCUMENT is stripped in place. Whatever
                            // children are not listed remain and make up the exported patient
                            // data. Every listed child has to exist in each record: an absent one
                            // makes RemoveChild fail, control jumps to the catch, and no file is
                            // written.
                            foreach (XmlNode node in xmld.SelectSingleNode("HF_DOCUMENT").SelectNodes("BENEFIC"))
                            {
                                node.RemoveChild(node.SelectSingleNode("REFBENEF"));
                                node.RemoveChild(node.SelectSingleNode("REFASSURE"));
                                node.RemoveChild(node.SelectSingleNode("REFAMC"));
                                node.RemoveChild(node.SelectSingleNode("DATEMODIF"));
                                node.RemoveChild(node.SelectSingleNode("NOMUSUEL"));
                                node.RemoveChild(node.SelectSingleNode("CODECIVIL"));
                                node.RemoveChild(node.SelectSingleNode("PERIODE"));
                                node.RemoveChild(node.SelectSingleNode("RANGGEMEL"));
                                node.RemoveChild(node.SelectSingleNode("QUALITE"));
                                node.RemoveChild(node.SelectSingleNode("CODEALD"));
                                node.RemoveChild(node.SelectSingleNode("CODESITU"));
                                node.RemoveChild(node.SelectSingleNode("TAUX1610"));
                                node.RemoveChild(node.SelectSingleNode("TAUX1620"));
                                node.RemoveChild(node.SelectSingleNode("TAUX1630"));
                                node.RemoveChild(node.SelectSingleNode("CODEJUSTIF"));
                                node.RemoveChild(node.SelectSingleNode("DROITMUTU"));
                                node.RemoveChild(node.SelectSingleNode("GARANTIES"));
                                node.RemoveChild(node.SelectSingleNode("NUMPRESCRI"));
                                node.RemoveChild(node.SelectSingleNode("NUMPRESCRIREFERENT"));
                                node.RemoveChild(node.SelectSingleNode("IKP"));
                                node.RemoveChild(node.SelectSingleNode("IKM"));
                                node.RemoveChild(node.SelectSingleNode("IKS"));
                                node.RemoveChild(node.SelectSingleNode("CODETOURNE"));
                                node.RemoveChild(node.SelectSingleNode("MNTIMPAYE"));
                                node.RemoveChild(node.SelectSingleNode("EMNTIMPAYE"));
                                node.RemoveChild(node.SelectSingleNode("NUMNATIMMA"));
                                node.RemoveChild(node.SelectSingleNode("CLEMATRI"));
                                node.RemoveChild(node.SelectSingleNode("DATECERTIFNIR"));
                                node.RemoveChild(node.SelectSingleNode("TPCOORDCMU"));
                                node.RemoveChild(node.SelectSingleNode("ATTESTCMU"));
                                node.RemoveChild(node.SelectSingleNode("CODESERVICEAMO"));
                                node.RemoveChild(node.SelectSingleNode("DATEDEBUTSERVICEAMO"));
                                node.RemoveChild(node.SelectSingleNode("DATEFINSERVICEAMO"));
                                node.RemoveChild(node.SelectSingleNode("RUFAMO"));
                                node.RemoveChild(node.SelectSingleNode("NUMORGAMCCARTE"));
                                node.RemoveChild(node.SelectSingleNode("NATUREPIECEORGCOMP"));
                                node.RemoveChild(node.SelectSingleNode("GESTIONORGCOMP"));
                                node.RemoveChild(node.SelectSingleNode("FLUXDIRECTORGCOMP"));
                                node.RemoveChild(node.SelectSingleNode("MODEREGLORGCOMP"));
                                node.RemoveChild(node.SelectSingleNode("NUMCONVORGCOMP"));
                                node.RemoveChild(node.SelectSingleNode("REGLECALCORGCOMP"));
                                node.RemoveChild(node.SelectSingleNode("TAUXCALCORGCOMP"));
                                node.RemoveChild(node.SelectSingleNode("FORMULEORGCOMP"));
                                node.RemoveChild(node.SelectSingleNode("PRISECHARGEORGCOMP"));
                                node.RemoveChild(node.SelectSingleNode("CRITERESECONDORGCOMP"));
                                node.RemoveChild(node.SelectSingleNode("NUMORGMUTU"));
                                node.RemoveChild(node.SelectSingleNode("INDICTRTMUTU"));
                                node.RemoveChild(node.SelectSingleNode("TYPESERVICEMUTU"));
                                node.RemoveChild(node.SelectSingleNode("SERVICEMUTU"));
                                node.RemoveChild(node.SelectSingleNode("AIGUILLAGEMUTU"));
                                node.RemoveChild(node.SelectSingleNode("DATEDEBUTMUTU"));
                                node.RemoveChild(node.SelectSingleNode("DATEFINMUTU"));
                                node.RemoveChild(node.SelectSingleNode("NUMORGAMC"));
                                node.RemoveChild(node.SelectSingleNode("NUMEDIAMC"));
                                node.RemoveChild(node.SelectSingleNode("NUMADHERENTAMC"));
                                node.RemoveChild(node.SelectSingleNode("IDASSUREAMC"));
                                node.RemoveChild(node.SelectSingleNode("INDICTRTAMC"));
                                node.RemoveChild(node.SelectSingleNode("DATEDEBUTAMC"));
                                node.RemoveChild(node.SelectSingleNode("DATEFINAMC"));
                                node.RemoveChild(node.SelectSingleNode("ROUTAGEAMC"));
                                node.RemoveChild(node.SelectSingleNode("IDHOTEAMC"));
                                node.RemoveChild(node.SelectSingleNode("DOMAINEAMC"));
                                node.RemoveChild(node.SelectSingleNode("AIGUILLAGEAMC"));
                                node.RemoveChild(node.SelectSingleNode("TYPESERVICEAMC"));
                                node.RemoveChild(node.SelectSingleNode("SERVICEAMC"));
                                node.RemoveChild(node.SelectSingleNode("ZONESUPPAMC"));
                                node.RemoveChild(node.SelectSingleNode("RUFAMC"));
                                node.RemoveChild(node.SelectSingleNode("ARCHIVE"));
                                node.RemoveChild(node.SelectSingleNode("REFCONTACT"));
                                node.RemoveChild(node.SelectSingleNode("PROFESSION"));
                                node.RemoveChild(node.SelectSingleNode("CORRESPONDANT"));
                                node.RemoveChild(node.SelectSingleNode("FILLER100"));
                                node.RemoveChild(node.SelectSingleNode("DATEDEBUTHOSPI"));
                                node.RemoveChild(node.SelectSingleNode("DATEFINHOSPI"));
                                node.RemoveChild(node.SelectSingleNode("ANTECEDENTS"));
                                node.RemoveChild(node.SelectSingleNode("HISTORIQUE"));
                                node.RemoveChild(node.SelectSingleNode("ALLERINTOLVACC"));
                                node.RemoveChild(node.SelectSingleNode("FACTEURSRISQUES"));
                                node.RemoveChild(node.SelectSingleNode("INFOSPREVENT"));
                                node.RemoveChild(node.SelectSingleNode("PARCOURSDESOINS"));
                                node.RemoveChild(node.SelectSingleNode("LOISIRS"));
                            }
                            // The second StreamWriter argument is false, so an existing output
                            // file is overwritten rather than appended to. The path passes through
                            // CheminVega before it is used.
                            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(BravaTor.ClassConst.CheminVega("C:\\Patients.json"), false))
                            {

                                // The stylesheet processing instruction is taken out as text
                                // before the conversion, so it does not reach the JSON.
                                retouchedRootDocument = xmld.InnerXml.Replace("<?xml-stylesheet href=\"BENEFIC.xsl\" type=\"text/xsl\"?>", "");
                                // This runs after the stylesheet removal on purpose. Done first,
                                // it would turn the instruction's href into PATIENT.xsl, and the
                                // exact match above would no longer find it. The replace covers
                                // the whole text, so <BENEFIC> becomes <PATIENT>, and so does any
                                // value that contains that word.
                                retouchedRootDocument = retouchedRootDocument.Replace("BENEFIC", "PATIENT");
                                sw.Write(BravaTor.DataParsing.XMLJson.XMLToJson(retouchedRootDocument));
                                // Flush and Close are explicit here, although leaving the using
                                // block would dispose the writer anyway.
                                sw.Flush();
                                sw.Close();
                            }
                            break;
                        case "CONTACTS.XML":
                            // CONTACTS records get the same strip-then-convert treatment as
                            // BENEFIC. Element names are kept here, with no renaming step.
                            foreach (XmlNode node in xmld.SelectSingleNode("HF_DOCUMENT").SelectNodes("CONTACTS"))
                            {
                                node.RemoveChild(node.SelectSingleNode("REFCONTACT"));
                                node.RemoveChild(node.SelectSingleNode("REFPS"));
                                node.RemoveChild(node.SelectSingleNode("IDCATEG"));
                                node.RemoveChild(node.SelectSingleNode("CODECIVIL"));
                                node.RemoveChild(node.SelectSingleNode("IMAGECONTACT"));
                                node.RemoveChild(node.SelectSingleNode("NOMCONJOINT"));
                                node.RemoveChild(node.SelectSingleNode("NOMASSISTANT"));
                                node.RemoveChild(node.SelectSingleNode("NOMRESPONSABLE"));
                                node.RemoveChild(node.SelectSingleNode("DATEANNIVERSAIRE"));
                                node.RemoveChild(node.SelectSingleNode("DATEANNIVERSAIRE2"));
                                node.RemoveChild(node.SelectSingleNode("CORRESPONDANT"));
                                node.RemoveChild(node.SelectSingleNode("FILLER100"));
                            }
                            // The output again overwrites any existing file of the same name.
                            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(BravaTor.ClassConst.CheminVega("C:\\Contact.json"), false))
                            {
                                retouchedRootDocument = xmld.InnerXml.Replace("<?xml-stylesheet href=\"CONTACTS.xsl\" type=\"text/xsl\"?>", "");
                                sw.Write(BravaTor.DataParsing.XMLJson.XMLToJson(retouchedRootDocument));
                                sw.Flush();
                                sw.Close();
                            }
                            break;
                        case "MEDECINS.XML":
                            // MEDECINS records follow the same pattern. Every listed child must be
                            // present in each record, as in the cases above.
                            foreach (XmlNode node in xmld.SelectSingleNode("HF_DOCUMENT").SelectNodes("MEDECINS"))
                            {
                                node.RemoveChild(node.SelectSingleNode("NUMPRESCRI"));
                                node.RemoveChild(node.SelectSingleNode("CLEPRESCRI"));
                                node.RemoveChild(node.SelectSingleNode("CODECIVIL"));
                                node.RemoveChild(node.SelectSingleNode("MEDSNCF"));
                                node.RemoveChild(node.SelectSingleNode("MEDRATP"));
                                node.RemoveChild(node.SelectSingleNode("CODESPECIA"));
                                node.RemoveChild(node.SelectSingleNode("EMAILB"));
                                node.RemoveChild(node.SelectSingleNode("REFCONTACT"));
                                node.RemoveChild(node.SelectSingleNode("ARCHIVE"));
                                node.RemoveChild(node.SelectSingleNode("FILLER100"));
                            }
                            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(BravaTor.ClassConst.CheminVega("C:\\medecin.json"), false))
                            {
                                retouchedRootDocument = xmld.InnerXml.Replace("<?xml-stylesheet href=\"MEDECINS.xsl\" type=\"text/xsl\"?>", "");
                                sw.Write(BravaTor.DataParsing.XMLJson.XMLToJson(retouchedRootDocument));
                                sw.Flush();
                                sw.Close();
                            }
                            break;
                        case "CAISSES.XML":
                            // XPath matching is case-sensitive, so this looks for Caisses elements
                            // in that exact case, even though the switch matched the file name in
                            // upper case.
                            foreach (XmlNode node in xmld.SelectSingleNode("HF_DOCUMENT").SelectNodes("Caisses"))
                            {
                                node.RemoveChild(node.SelectSingleNode("REFCAISSE"));
                                node.RemoveChild(node.SelectSingleNode("CODEREGIME"));
                                node.RemoveChild(node.SelectSingleNode("CENTREGEST"));
                                node.RemoveChild(node.SelectSingleNode("CENTREINFO"));
                                node.RemoveChild(node.SelectSingleNode("DATECAISSE"));
                                node.RemoveChild(node.SelectSingleNode("TYPETEL1"));
                                node.RemoveChild(node.SelectSingleNode("TYPETEL2"));
                                node.RemoveChild(node.SelectSingleNode("TYPETEL3"));
                                node.RemoveChild(node.SelectSingleNode("TYPETEL4"));
                                node.RemoveChild(node.SelectSingleNode("EMAIL"));
                                node.RemoveChild(node.SelectSingleNode("REFCONTACT"));
                                node.RemoveChild(node.SelectSingleNode("CODECIVIL"));
                                // NOM and PRENOM are removed here too, along with the contact
                                // fields, so caisse records keep only their other children.
                                node.RemoveChild(node.SelectSingleNode("NOM"));
                                node.RemoveChild(node.SelectSingleNode("PRENOM"));
                                node.RemoveChild(node.SelectSingleNode("CORRESPONDANT"));
                                node.RemoveChild(node.SelectSingleNode("PROFESSION"));
                            }
                            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(BravaTor.ClassConst.CheminVega("C:\\caisses.json"), false))
                            {
                                // The string to strip uses "Caisses.xsl" in that case.
                                // String.Replace is case-sensitive, so an instruction written with
                                // a different case would stay in the output.
                                retouchedRootDocument = xmld.InnerXml.Replace("<?xml-stylesheet href=\"Caisses.xsl\" type=\"text/xsl\"?>", "");
                                sw.Write(BravaTor.DataParsing.XMLJson.XMLToJson(retouchedRootDocument));
                                sw.Flush();
                                sw.Close();
                            }
                            break;
                        case "ASSURES.XML":
                            // ASSURES has the longest list, including three parallel groups of
                            // AT1, AT2 and AT3 fields that are removed alike.
                            foreach (XmlNode node in xmld.SelectSingleNode("HF_DOCUMENT").SelectNodes("ASSURES"))
                            {
                                node.RemoveChild(node.SelectSingleNode("REFASSURE"));
                                node.RemoveChild(node.SelectSingleNode("REFORGANIS"));
                                node.RemoveChild(node.SelectSingleNode("REFCAISSE"));
                                node.RemoveChild(node.SelectSingleNode("CENTREGEST"));
                                node.RemoveChild(node.SelectSingleNode("INFOVITALE"));
                                node.RemoveChild(node.SelectSingleNode("DATEMODIF"));
                                node.RemoveChild(node.SelectSingleNode("CODECIVIL"));
                                node.RemoveChild(node.SelectSingleNode("TYPEID"));
                                node.RemoveChild(node.SelectSingleNode("CODEGEST"));
                                node.RemoveChild(node.SelectSingleNode("REFANNUAIR"));
                                node.RemoveChild(node.SelectSingleNode("POSTETRAV"));
                                node.RemoveChild(node.SelectSingleNode("TYPETEL1"));
                                node.RemoveChild(node.SelectSingleNode("TYPETEL2"));
                                node.RemoveChild(node.SelectSingleNode("TYPETEL3"));
                                node.RemoveChild(node.SelectSingleNode("TYPETEL4"));
                                node.RemoveChild(node.SelectSingleNode("EMAILB"));
                                node.RemoveChild(node.SelectSingleNode("AT1PIECE"));
                                node.RemoveChild(node.SelectSingleNode("AT1REFORGANIS"));
                                node.RemoveChild(node.SelectSingleNode("AT1REFCAISSE"));
                                node.RemoveChild(node.SelectSingleNode("AT1CODEREGIME"));
                                node.RemoveChild(node.SelectSingleNode("AT1CAISSEGEST"));
                                node.RemoveChild(node.SelectSingleNode("AT1CENTREGEST"));
                                node.RemoveChild(node.SelectSingleNode("AT1CODEBGDH"));
                                node.RemoveChild(node.SelectSingleNode("AT1DATE"));
                                node.RemoveChild(node.SelectSingleNode("AT1IDENTIFIANT"));
                                node.RemoveChild(node.SelectSingleNode("AT2PIECE"));
                                node.RemoveChild(node.SelectSingleNode("AT2REFORGANIS"));
                                node.RemoveChild(node.SelectSingleNode("AT2REFCAISSE"));
                                node.RemoveChild(node.SelectSingleNode("AT2CODEREGIME"));
                                node.RemoveChild(node.SelectSingleNode("AT2CAISSEGEST"));
                                node.RemoveChild(node.SelectSingleNode("AT2CENTREGEST"));
                                node.RemoveChild(node.SelectSingleNode("AT2CODEBGDH"));
                                node.RemoveChild(node.SelectSingleNode("AT2DATE"));
                                node.RemoveChild(node.SelectSingleNode("AT2IDENTIFIANT"));
                                node.RemoveChild(node.SelectSingleNode("AT3PIECE"));
                                node.RemoveChild(node.SelectSingleNode("AT3REFORGANIS"));
                                node.RemoveChild(node.SelectSingleNode("AT3REFCAISSE"));
                                node.RemoveChild(node.SelectSingleNode("AT3CODEREGIME"));
                                node.RemoveChild(node.SelectSingleNode("AT3CAISSEGEST"));
                                node.RemoveChild(node.SelectSingleNode("AT3CENTREGEST"));
                                node.RemoveChild(node.SelectSingleNode("AT3CODEBGDH"));
                                node.RemoveChild(node.SelectSingleNode("AT3DATE"));
                                node.RemoveChild(node.SelectSingleNode("AT3IDENTIFIANT"));
                                node.RemoveChild(node.SelectSingleNode("ARCHIVE"));
                                node.RemoveChild(node.SelectSingleNode("CORRESPONDANT"));
                                node.RemoveChild(node.SelectSingleNode("PROFESSION"));
                                node.RemoveChild(node.SelectSingleNode("DATEFINVALIDCV"));
                                node.RemoveChild(node.SelectSingleNode("ADMRUF1CV"));
                                node.RemoveChild(node.SelectSingleNode("ADMRUF2CV"));
                                node.RemoveChild(node.SelectSingleNode("ADMCV"));
                                node.RemoveChild(node.SelectSingleNode("RUFFAMILLECV"));
                                node.RemoveChild(node.SelectSingleNode("FILLER100"));
                                // REFCONTACT comes last here, after FILLER100. Each RemoveChild
                                // only needs the named child to still be present, so the order
                                // inside the list does not matter.
                                node.RemoveChild(node.SelectSingleNode("REFCONTACT"));
                            }
                            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(BravaTor.ClassConst.CheminVega("C:\\assures.json"), false))
                            {
                                retouchedRootDocument = xmld.InnerXml.Replace("<?xml-stylesheet href=\"ASSURES.xsl\" type=\"text/xsl\"?>", "");
                                sw.Write(BravaTor.DataParsing.XMLJson.XMLToJson(retouchedRootDocument));
                                sw.Flush();
                                sw.Close();
                            }
                            break;
                    }

                }

            }
            catch (Exception ex)
            {
                // Every failure in the dialog, the load, the stripping or the writing ends here,
                // and only the message text is printed to the console.
                Console.WriteLine(ex.Message);
            }
        }

        private void button43_Click_1(object sender, EventArgs e)
        {
            // Hands the database access check to m_syn; any result is reported by that call, not
            // here.
            m_syn.TestAccesDB();
        }

        private void m_bt_TestIni_Click(object sender, EventArgs e)
        {
            // The file name is appended directly to rep_travail, so that value has to end with a
            // path separator for the path to be well formed.
            var config = new BravaTor.IniFile(BravaTor.ClassConst.rep_travail + "config.ini");
            // Every entry returned for the PREFIXE section is printed on its own console line. An
            // empty section prints nothing.
            string[] s = config.ReadSection("PREFIXE");
            foreach (var apcode in s)
            {
                Console.WriteLine(apcode);
            }
        }

        private void m_bt_MD5_Click(object sender, EventArgs e)
        {
            // One dialog instance is shown twice in a row, once for each file to compare.
            OpenFileDialog ofd = new OpenFileDialog();
            string path1 = "";
            string path2 = "";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                path1 = ofd.FileName;
            }
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                path2 = ofd.FileName;
            }
            string md5_1 = "";
            string md5_2 = "";
            md5_1 = BravaTor.Tools.MD5(path1);
            md5_2 = BravaTor.Tools.MD5(path2);
            // The two hashes are compared as strings, so two files with identical content give
            // equal hashes and show OK.
            if (md5_1 == md5_2)
            {
                MessageBox.Show("OK");
            }
            else
            {
                MessageBox.Show("NOK");
            }

        }

        private void button52_Click(object sender, EventArgs e)
        {
            // RegisterWindowMessage gives the same id to every process that registers the same
            // string. That shared id is what lets a listener in another process recognise the
            // posted message.
            int registeredMessage = (int)RegisterWindowMessage("OUVRIR_OUTILSYNCHRODISTANTE");
            // PostMessage queues the message and returns without waiting for any receiver to
            // handle it.
            PostMessage(-1, registeredMessage, 1, 123456);
        }

        private void m_bt_SearchPort5050_Click(object sender, EventArgs e)
        {
            // The port number 5050 is passed straight to the helper, which does the search and any
            // reporting itself.
            BravaTor.Tools.SearchProcessOpenTCPPort(5050, true, false);
        }

        private void m_bt_CalculVm3PAssword_Click(object sender, EventArgs e)
        {
            // The text typed in m_tb_licencemdp is the only input, and the computed value is shown
            // as is.
            MessageBox.Show(SynSecure.Secure.CalculPasswordExportVM3(m_tb_licencemdp.Text));
        }

        private void m_bt_versionSyncom_Click(object sender, EventArgs e)
        {
            // The wait cursor covers the version lookup, which may take time, and is set back to
            // the default once the box has been dismissed.
            Cursor.Current = Cursors.WaitCursor;
            MessageBox.Show("Version :" + SynCom.GetVersionSynComInstall());
            Cursor.Current = Cursors.Default;
        }

        private void m_bt_GetPathExportFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // The chosen path is only stored in the text box. The Montparnasse export reads it
                // from there, so this button should be used before that one.
                m_tb_PathExportFile.Text = ofd.FileName;
            }
        }

        private void m_bt_ExportToMontparnasse_Click(object sender, EventArgs e)
        {
            // The export is opened with the item selected in the combo box and the path from the
            // text box, then closed at once with empty arguments. StartExport has to come before
            // EndExport.
            m_syn.StartExport(SynCom.ExportType.MONTPARNASSE, true, m_cb_montarparnasseexport.SelectedItem.ToString(), m_tb_PathExportFile.Text);
            m_syn.EndExport("", "");
        }

        private void m_bt_TestVersion17_Click(object sender, EventArgs e)
        {
            ElsaNor.SQlEvolution.UpdateBD1_7(true);
        }

        private void button53_Click(object sender, EventArgs e)
        {
            // Column 0 of each row is IDMESSAGE and column 1 is MESSAGE, matching the order of the
            // SELECT list.
            var message = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT IDMESSAGE,MESSAGE FROM WS_MESSAGES");
            if (message != null && message.Count > 0)
            {
                int i;
                for (i = 0; i < message.Count; i++)
                {
                    // The two text substitutions run before the quote doubling, so they see the
                    // stored text unchanged. Doubling single quotes keeps the value a valid SQL
                    // literal: a body containing O'Neil is sent as O''Neil. The id is escaped the
                    // same way.
                    ElsaNor.ClassSQL.Execute("UPDATE WS_MESSAGES SET MESSAGE='" + message[i][1].ToString().Replace("^064824", "^034523").Replace("19a20d0a-0fa4-4aeb-b7b4-843f44db239e", "86d9d42d-8b4e-4ac6-82cb-abaaea83f807").Replace("'", "''") + "' WHERE IDMESSAGE ='" + message[i][0].ToString().Replace("'", "''") + "'");
                }
                // The closing box appears only when at least one row was found and rewritten.
                MessageBox.Show("fin");
            }
        }

        private void m_bt_Fatal_Click(object sender, EventArgs e)
        {
            try
            {
                // The divisor is a variable because dividing by the literal 0 would be rejected at
                // compile time. With a variable, the integer division throws DivideByZeroException
                // at run time.
                int a = 0;
                decimal b = 25 / a;
            }
            catch (Exception ex)
            {
                // The caught exception is passed to LogSAT.Fatal together with this form's type,
                // which exercises fatal logging with a real stack trace.
                BravaTor.LogSAT.Fatal("test", ex, typeof(FormTest));
            }

        }


        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Only the first selected row is used. Cell 0 supplies the identifier and cell 3 the
            // current name shown in the rename dialog; a cell that does not hold a string gives
            // null.
            if (dataGridView2.SelectedRows != null && dataGridView2.SelectedRows.Count > 0)
            {
                FrmRename windowsRename = new FrmRename(dataGridView2.SelectedRows[0].Cells[0].Value as string, dataGridView2.SelectedRows[0].Cells[3].Value as string);
                if (windowsRename.ShowDialog() == DialogResult.OK)
                {
                    // The rename is applied only when the dialog closes with OK. The id is read
                    // again from the same selected row, and the new name comes from the dialog's
                    // NameApplication.
                    m_syn.UpdateApplicationName(dataGridView2.SelectedRows[0].Cells[0].Value as string, windowsRename.NameApplication, false, true);
                }
            }
        }

        private void m_bt_TestVersion_Click(object sender, EventArgs e)
        {
            string result = "Plateforme : " + System.Environment.OSVersion.Platform + System.Environment.NewLine;
            result += "OSVersion String : " + System.Environment.OSVersion.VersionString + System.Environment.NewLine;
            result += "Version Mineure : " + System.Environment.OSVersion.Version.Minor + System.Environment.NewLine;
            // MinorRevision and MajorRevision are the low and high 16 bits of Version.Revision.
            // They are listed next to Minor and Major so the split can be checked.
            result += "Version Mineur revision : " + System.Environment.OSVersion.Version.MinorRevision + System.Environment.NewLine;
            result += "Version Majeure : " + System.Environment.OSVersion.Version.Major + System.Environment.NewLine;
            result += "Version Majeure revision : " + System.Environment.OSVersion.Version.MajorRevision + System.Environment.NewLine;
            MessageBox.Show(result);
        }

        private void m_bt_GetLock_Click(object sender, EventArgs e)
        {
            string Applications = m_syn.GetApplications(false);
            // RemoveEmptyEntries drops the blanks that a leading, trailing or doubled '$' would
            // leave, so "A$B$" yields just A and B.
            string[] aToUpdatelocal = Applications.Split(new char[] { '$' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string strIdProg in aToUpdatelocal)
            {
                // One box is shown per application, each holding the local lock information
                // returned for that id.
                MessageBox.Show("Récupération informations lock pour " + strIdProg + Environment.NewLine + m_syn.GetRecordingLockLocal(strIdProg));
            }
        }

        private void m_bt_CreateArchiFile_Click(object sender, EventArgs e)
        {
            // The architecture file is created locally first. Uploading is a separate, optional
            // step that depends on the user's answer.
            m_syn.CreateFileArchitectureFile();
            if (MessageBox.Show("Voulez vous l'envoyer sur le serveur?", "Question", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // UploadFileArchitecture returns a boolean, which chooses between the success and
                // failure boxes.
                if (m_syn.UploadFileArchitecture()) MessageBox.Show("Upload fait!");
                else MessageBox.Show("Probléme lors de l'upload");
            }
        }

        private void button54_Click(object sender, EventArgs e)
        {
            // This handler works on a new SynCom of its own instead of m_syn, so message state
            // loaded here does not touch the form's instance.
            SynCom syn = new SynCom();
            int iNbMaxMessageToGet = 25;
            // The list is split without RemoveEmptyEntries, which is why an empty name is skipped
            // explicitly inside the loop.
            string[] destinataires = syn.GetApplications(true).Split('$');
            foreach (string destinataire in destinataires)
            {
                if (destinataire == "") continue;
                syn.EnvoyerEvenementWindows("Envoi des messages pour " + destinataire);
                BravaTor.Log.EcrireSynchroDistante("Debut envoi des messages pour " + destinataire, BravaTor.Log.NIVEAULOG.Gros_Evenement_pas_fatal);
                // At most 25 rows are read per sender, lowest IDNUMMESSAGE first. The sender name
                // has its single quotes doubled before being placed in the literal.
                List<object[]> lResult = ElsaNor.ClassSQL.ExecuteAvecRetour(@"SELECT TOP(" + iNbMaxMessageToGet + @")  * FROM WS_MESSAGES WHERE EMETTEUR ='" + destinataire.Replace("'", "''") + @"' ORDER BY IDNUMMESSAGE ASC ;");
                if (lResult != null)
                {
                    int iNbResult = lResult.Count;
                    string sBody = "";
                    string sMessageConcatene = "";
                    new WebServiceAccess();
                    for (int i = 0; i < iNbResult; i++)
                    {
                        // Column 4 of each row is the stored message body. It is loaded into syn
                        // after a reset and then appended to the combined text.
                        sBody = lResult[i][4].ToString();
                        syn.xml_RAZMessage();
                        syn.xml_LoadMessage(sBody);

                        sMessageConcatene += sBody;
                    }
                    // Bodies are sent in one call as a single concatenated string. When the query
                    // returned no rows, the text stays empty and nothing is posted.
                    if (sMessageConcatene != "")
                    {
                        try
                        {
                            SynWsFunctions.CommonWsMessagePoste(sMessageConcatene, destinataire, false, new SynCom(), false);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        private void button55_Click(object sender, EventArgs e)
        {
            m_syn.GetApplicationOnWs();
            string[] subdirectoryEntries = Directory.GetDirectories(BravaTor.ClassConst.rep_binaire(false));
            DirectoryInfo binInfo = new DirectoryInfo(BravaTor.ClassConst.rep_binaire(false));
            DirectoryInfo[] directoryInfo = binInfo.GetDirectories();
            string guid = System.Guid.NewGuid().ToString();
            string body = "bla";
            string IsoDest = "Server";
            // The message XML is built with a fresh GUID and the destination "Server". A
            // SynMessage is then made from the same GUID, destination and body plus that XML, with
            // no SynCom attached.
            string msg = new SynXML.SynXML().xml_addMessage(guid, IsoDest, "0.1", body, string.Empty, "PB_VERSION", 1, false);
            SynMessage sm = new SynMessage(guid, IsoDest, body, msg, (SynCom)null);
            BravaTor.LogSAT.Debug("test", typeof(FormTest));
            // The same process name is looked up in three letter cases, and each lookup shows its
            // own found or not-found box.
            if (Process.GetProcessesByName("Vega5").Length != 0)
                MessageBox.Show("On a trouvé Vega5");
            else
                MessageBox.Show("On n'a pas trouvé Vega5");
            if (Process.GetProcessesByName("VEGA5").Length != 0)
                MessageBox.Show("On a trouvé VEGA5");
            else
                MessageBox.Show("On n'a pas trouvé VEGA5");
            if (Process.GetProcessesByName("vega5").Length != 0)
                MessageBox.Show("On a trouvé vega5");
            else
                MessageBox.Show("On n'a pas trouvé vega5");
            string dlString = "Vega5 doit fermer afin de réparer la base de données synchronisation." +
            Environment.NewLine +
            "Voulez vous continuez?";
            // The message box is given a top-most owner form so it appears above other windows.
            // The Yes or No answer is not used.
            System.Windows.Forms.Form f = new System.Windows.Forms.Form() { TopMost = true, TopLevel = true };
            System.Windows.Forms.MessageBox.Show(f, dlString, "Fermeture de Vega", MessageBoxButtons.YesNo);
            MessageBox.Show(SynSecure.Secure.GetMotDePasseWS());
            // The state returned for the byte argument 1 is shown as text, and the final call runs
            // ControlMessages with an empty string.
            MessageBox.Show(m_syn.StateSynchroNetwork((byte)1));
            m_syn.ControlMessages("");
        }

        private void m_bt_NbLockOneFile_Click(object sender, EventArgs e)
        {
            // The lookup runs with fixed arguments and its result is not shown.
            m_syn.GetNbLocalLockForOneFile("bla", "");
        }

        private void n_bt_version1_8_Click(object sender, EventArgs e)
        {
            ElsaNor.SQlEvolution.UpdateBD1_8(true);
        }

        private void m_bt_SaveApplicationOnServer_Click(object sender, EventArgs e)
        {
            // Delegates the registration entirely to m_syn; nothing is shown here.
            m_syn.EnregistreApplicationOnWS();
        }

        private void m_bt_PurgeLog_Click(object sender, EventArgs e)
        {
            // Log purging is left entirely to m_syn, with no confirmation and no result shown.
            m_syn.purgeLogs();
        }
    }
}
