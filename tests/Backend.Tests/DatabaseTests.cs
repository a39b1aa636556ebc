/*
 * Tests ClassSQL and the libraries over it (SQlEvolution, Partage, Group, SynRegister) against the
 * local database file, then checks the server schema text against the SQL that the syncom sources
 * name. The tests share one database file, so most of them make their own ids with fresh GUIDs and
 * count only the rows that carry those ids. Sqlite reaches the same file without going through
 * ClassSQL to change the schema underneath it. The last test reads source files from disk and uses
 * regular expressions over their text to match every procedure, table and column in string
 * literals against ClassSQL's schema-creation code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text.RegularExpressions;
using ElsaNor;
using RensaVan;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The local database: ClassSQL on its default engine (SQL Server Compact, here the SQLite stand-in) and the
    /// small libraries over it, on a fresh DB.sdf in the temporary root; plus the server schema text.
    /// </summary>
    public class DatabaseTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so TestRoot.Init and the engine choice run
        /// before each one.
        /// </summary>
        public DatabaseTests()
        {
            TestRoot.Init();
            ClassSQL.SetChoixBdd(ClassSQL.ChoixBDD.COMPACTSQLCE);
        }

        /// <summary>
        /// A fresh GUID per call keeps each test's rows apart from rows left by the other tests in
        /// the shared file.
        /// </summary>
        static string Id() { return Guid.NewGuid().ToString(); }

        /// <summary>
        /// NbEnreg returns -3 on a failing query, so a count of 0 is distinct from an error.
        /// </summary>
        static int Count(string sql) { return ClassSQL.NbEnreg(sql); }

        /// <summary>
        /// Opens its own connection on the file ClassSQL uses and runs the statement directly,
        /// outside ClassSQL.
        /// </summary>
        static void Sqlite(string sql)
        {
            using (var con = new Mono.Data.Sqlite.SqliteConnection("Data Source=" + ClassSQL.GetBddFile()))
            {
                con.Open();
                using (var cmd = new Mono.Data.Sqlite.SqliteCommand(sql, con)) cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// IDMESSAGE and IDMESSAGESANSDATE both take the given id; the destination and sender use
        /// the three-part caret labels that registration accepts.
        /// </summary>
        static MESSAGEDB Message(string id, string xml = "<SyncCom/>")
        {
            return new MESSAGEDB { IDMESSAGE = id, IDMESSAGESANSDATE = id, TYPEDEST = "VEGA5^123456", EMETTEUR = "g^VEGA5^123456", MESSAGE = xml };
        }

        [Fact]
        public void CreateDatabaseBuildsTheWholeSchema()
        {
            string db = ClassSQL.GetBddFile();
            // Deleting the file first means the asserts below check only what create_database
            // built.
            if (File.Exists(db)) File.Delete(db);
            ClassSQL.create_database(true);

            Assert.True(File.Exists(db));
            Assert.Equal(ClassSQL.ChoixBDD.COMPACTSQLCE, ClassSQL.GetBDD(true));
            foreach (string table in new[] { "MESSAGES", "WS_MESSAGES", "MESSAGES_PRIORITAIRES", "WS_MESSAGES_PRIORITAIRES", "APPLICATIONS", "WS_APPLICATIONS",
                "MESSAGESTRAITES", "MESSAGESTRAITES_PRIORITAIRES", "MESSAGESTRAITESRESEAU", "MESSAGESTRAITESRESEAU_PRIORITAIRES", "MONTPARNASSES", "GROUPES",
                "PARTAGES", "WS_PARTAGES", "CLE", "ARCHIVES", "VERSION", "LOCKENREGISTREMENT", "APPLICATIONNOREGISTER", "BIN" })
                Assert.True(ClassSQL.TableExist(table), table);
            // A new schema already holds version 1.9 and the VEGA/VEGA5 group row.
            Assert.Equal(1, Count("SELECT COUNT(*) FROM VERSION WHERE IDVERSION = '1.9'"));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM GROUPES WHERE GROUPE = 'VEGA' AND LOGICIEL = 'VEGA5'"));
        }

        [Fact]
        public void UpdateAllRunsEveryStepToTheEnd()
        {
            // Removing the version rows from 1.4 on leaves those steps unrecorded, so UpdateAll
            // runs them again.
            ClassSQL.Execute("DELETE FROM VERSION WHERE IDVERSION >= '1.4'");
            SQlEvolution.UpdateAll(true);

            // Every step rewrites its version row, and each of these versions ends up recorded
            // exactly once.
            foreach (string v in new[] { "1.4", "1.5", "1.6", "1.7", "1.8", "1.9" })
                Assert.Equal(1, Count("SELECT COUNT(*) FROM VERSION WHERE IDVERSION = '" + v + "'"));
            // The last check reads the column type from INFORMATION_SCHEMA: after the steps,
            // LOCKENREGISTREMENT.Emetteur is nvarchar with a maximum length of 255.
            DataSet ds = ClassSQL.ExecuteAvecDataSet("SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE (TABLE_NAME = 'LOCKENREGISTREMENT') AND (COLUMN_NAME = 'Emetteur')");
            Assert.Equal("nvarchar", ds.Tables[0].Rows[0]["DATA_TYPE"].ToString());
            Assert.Equal("255", ds.Tables[0].Rows[0]["CHARACTER_MAXIMUM_LENGTH"].ToString());
        }

        [Fact]
        public void RunsSqlAndReportsErrors()
        {
            // A unique LOGICIEL makes the counts below see only this insert.
            string logiciel = "L" + Id();
            Assert.True(ClassSQL.Execute("INSERT INTO GROUPES VALUES('G1','" + logiciel + "');"));

            // The same row is read through each accessor: a list of object arrays, a DataSet, a
            // DataTable, a count, and a scalar that comes back as a long (1L).
            Assert.Equal("G1", ClassSQL.ExecuteAvecRetour("SELECT * FROM GROUPES WHERE LOGICIEL='" + logiciel + "'")[0][0]);
            Assert.Equal(1, ClassSQL.ExecuteAvecDataSet("SELECT GROUPE FROM GROUPES WHERE LOGICIEL='" + logiciel + "'").Tables[0].Rows.Count);
            Assert.Equal("G1", ClassSQL.RempliDataGrid("SELECT GROUPE FROM GROUPES WHERE LOGICIEL='" + logiciel + "'").Rows[0]["GROUPE"]);
            Assert.Equal(1, ClassSQL.NbEnreg("SELECT COUNT(*) FROM GROUPES WHERE LOGICIEL='" + logiciel + "'"));
            Assert.Equal(1L, ClassSQL.ExecuteScalar("SELECT COUNT(*) FROM GROUPES WHERE LOGICIEL='" + logiciel + "'"));
            Assert.True(ClassSQL.TableExist("GROUPES"));
            Assert.False(ClassSQL.TableExist("NOTABLE"));

            // Failure contract: none of these calls throws; Execute returns false,
            // ExecuteAvecRetour returns null and NbEnreg returns -3.
            Assert.False(ClassSQL.Execute("INSERT INTO NOTABLE VALUES(1)"));
            Assert.Null(ClassSQL.ExecuteAvecRetour("SELECT * FROM NOTABLE"));
            Assert.Equal(-3, ClassSQL.NbEnreg("SELECT COUNT(*) FROM NOTABLE"));
        }

        [Fact]
        public void StoresMessagesWithTheirArchive()
        {
            string a = Id(), b = Id(), c = Id(), mpt = Guid.NewGuid().ToString("N");
            // The apostrophe in the payload shows that the text is quoted on insert and read back
            // unchanged.
            Assert.True(ClassSQL.ExecuteMessage(a, "VEGA5^123456", "g^VEGA5^123456", ClassSQL.Maintenant(), "<m>it's</m>"));
            // The trailing true stores the message in MESSAGES_PRIORITAIRES.
            Assert.True(ClassSQL.ExecuteMessage(b, "VEGA5^123456", "g^VEGA5^123456", ClassSQL.Maintenant(), "<m/>", true));
            Assert.True(ClassSQL.InsertMessages(new List<MESSAGEDB> { Message(c) }));
            // The second insert of c names a station: MESSAGES still holds one row of c, ARCHIVES
            // holds one per call, and the station's two tables are created.
            Assert.True(ClassSQL.InsertMessages(new List<MESSAGEDB> { Message(c) }, false, false, mpt));

            Assert.Equal("<m>it's</m>", ClassSQL.ExecuteAvecRetour("SELECT MESSAGE FROM MESSAGES WHERE IDMESSAGE='" + a + "'")[0][0]);
            Assert.Equal(1, Count("SELECT COUNT(*) FROM MESSAGES_PRIORITAIRES WHERE IDMESSAGE='" + b + "'"));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM MESSAGES WHERE IDMESSAGE='" + c + "'"));
            Assert.Equal(2, Count("SELECT COUNT(*) FROM ARCHIVES WHERE IDMESSAGE='" + c + "'"));
            Assert.True(ClassSQL.TableExist("MESSAGES_" + mpt));
            Assert.True(ClassSQL.TableExist("MESSAGESTRAITESRESEAU_" + mpt));
            // the new per-station table starts with a copy of MESSAGES, then gets the message itself
            Assert.Equal(2, Count("SELECT COUNT(*) FROM \"MESSAGES_" + mpt + "\" WHERE IDMESSAGE='" + c + "'"));
        }

        [Fact]
        public void MarksMessagesAsTreated()
        {
            string a = Id(), b = Id(), c = Id(), mpt = Guid.NewGuid().ToString("N");
            ClassSQL.ExecuteMessage(a, "VEGA5^123456", "g^VEGA5^123456", ClassSQL.Maintenant(), "<m/>");
            ClassSQL.ExecuteMessage(b, "VEGA5^123456", "g^VEGA5^123456", ClassSQL.Maintenant(), "<m/>");
            Assert.True(ClassSQL.CreateTableMessageMontparnasse(mpt));

            // Ids are joined by '^'; "a^" has an empty second part and yields a single row, as the
            // count for app1 shows.
            Assert.True(ClassSQL.ExecuteInsertGuids(a + "^", "app1"));
            // With these two flags, both rows for app2 get an IDNUMMESSAGE.
            Assert.True(ClassSQL.ExecuteInsertGuids(a + "^" + b, "app2", false, true));
            Assert.True(ClassSQL.InsertMessagesTraites(new List<MESSAGEDB> { Message(c) }, "app3"));
            Assert.True(ClassSQL.InsertMessagesTraitesReseau(new List<MESSAGEDB> { Message(c) }, mpt));
            // The master variant writes the IDNUMMESSAGE that the MESSAGEDB carries (7) into the
            // station's own table.
            Assert.True(ClassSQL.InsertMessagesTraitesReseauMaster(new List<MESSAGEDB> { new MESSAGEDB { IDMESSAGE = c, IDNUMMESSAGE = 7 } }, mpt));

            Assert.Equal(1, Count("SELECT COUNT(*) FROM MESSAGESTRAITES WHERE IDMESSAGE='" + a + "' AND APPLICATION='app1'"));
            Assert.Equal(2, Count("SELECT COUNT(*) FROM MESSAGESTRAITES WHERE APPLICATION='app2' AND IDNUMMESSAGE IS NOT NULL"));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM MESSAGESTRAITES WHERE IDMESSAGE='" + c + "' AND APPLICATION='app3'"));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM MESSAGESTRAITESRESEAU WHERE IDMESSAGE='" + c + "' AND MONTPARNASSE='" + mpt + "'"));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM \"MESSAGESTRAITESRESEAU_" + mpt + "\" WHERE IDMESSAGE='" + c + "' AND IDNUMMESSAGE = 7"));
        }

        [Fact]
        public void PurgeRemovesOnlyTreatedRowsOfDeletedMessages()
        {
            // gone never enters MESSAGES, so its treated rows point at no message.
            string kept = Id(), gone = Id();
            ClassSQL.ExecuteMessage(kept, "VEGA5^123456", "g^VEGA5^123456", ClassSQL.Maintenant(), "<m/>");
            ClassSQL.ExecuteInsertGuids(kept + "^" + gone, "app");
            ClassSQL.Execute("INSERT INTO MESSAGESTRAITESRESEAU (IDMESSAGE, MONTPARNASSE) VALUES ('" + gone + "', 'm')");

            // The purge deletes local and network treated rows whose message is absent, and leaves
            // the rows of kept and the message itself.
            ClassSQL.PurgeMessageTreated();

            Assert.Equal(1, Count("SELECT COUNT(*) FROM MESSAGESTRAITES WHERE IDMESSAGE='" + kept + "'"));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM MESSAGESTRAITES WHERE IDMESSAGE='" + gone + "'"));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM MESSAGESTRAITESRESEAU WHERE IDMESSAGE='" + gone + "'"));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM MESSAGES WHERE IDMESSAGE='" + kept + "'"));
        }

        [Fact]
        public void SelectStarKeepsTheColumnOrderReadersUse()
        {
            string a = Id(), b = Id(), mpt = Id();
            ClassSQL.ExecuteMessage(a, "T", "E", ClassSQL.Maintenant(), "<a/>");
            ClassSQL.ExecuteMessage(b, "T", "E", ClassSQL.Maintenant(), "<b/>");
            ClassSQL.Execute("INSERT INTO MONTPARNASSES (MONTPARNASSE, GUID, NOM) VALUES('1.2.3.4','" + mpt + "','gare')");

            object[] ra = ClassSQL.ExecuteAvecRetour("SELECT * FROM MESSAGES WHERE IDMESSAGE='" + a + "'")[0];
            object[] rb = ClassSQL.ExecuteAvecRetour("SELECT * FROM MESSAGES WHERE IDMESSAGE='" + b + "'")[0];
            // SELECT * is read by position: 0 the id, 1 TYPEDEST, 2 EMETTEUR, 4 MESSAGE.
            Assert.Equal(new object[] { a, "T", "E", "<a/>" }, new[] { ra[0], ra[1], ra[2], ra[4] });
            // Column 5 is a long that grows with insertion order, and b was inserted after a.
            Assert.True((long)rb[5] > (long)ra[5]);
            // In MONTPARNASSES, NOM is at position 2 of SELECT *.
            Assert.Equal("gare", ClassSQL.ExecuteAvecRetour("SELECT * FROM MONTPARNASSES WHERE GUID='" + mpt + "'")[0][2]);
        }

        [Fact]
        public void LocalMaintenanceKeepsTheData()
        {
            string a = Id(), b = Id();
            ClassSQL.ExecuteMessage(a, "T", "E", ClassSQL.Maintenant(), "<a/>");

            Assert.True(ClassSQL.TestSqlAccess());
            Assert.True(ClassSQL.VerifyAndRepairDataBase());
            Assert.True(ClassSQL.OptimiseDatabase());
            // A row missing from index_MESSAGES_TYPEDEST (inserted while the index was made partial): the repair rebuilds it.
            string sql = "PRAGMA writable_schema=ON; UPDATE sqlite_master SET sql = {0} WHERE name = 'index_MESSAGES_TYPEDEST'";
            // Appending ' WHERE 0' turns the index into a partial one that takes no rows, so b is
            // inserted with no index entry.
            Sqlite(string.Format(sql, "sql || ' WHERE 0'"));
            ClassSQL.ExecuteMessage(b, "T", "E", ClassSQL.Maintenant(), "<b/>");
            // Restoring the definition leaves the index without b's entry, which Verify then
            // detects.
            Sqlite(string.Format(sql, "replace(sql, ' WHERE 0', '')"));
            var engine = new System.Data.SqlServerCe.SqlCeEngine("Data Source=" + ClassSQL.GetBddFile());
            Assert.False(engine.Verify());
            Assert.True(ClassSQL.RepairDatabase());
            Assert.True(engine.Verify());
            // The repair leaves a DB_backup.sdf copy next to the database.
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(ClassSQL.GetBddFile()), "DB_backup.sdf")));
            ClassSQL.WatchDBLocalSize();

            // Both messages are still present after the maintenance calls and the repair.
            Assert.Equal(2, Count("SELECT COUNT(*) FROM MESSAGES WHERE IDMESSAGE IN ('" + a + "', '" + b + "')"));
        }

        [Fact]
        public void BinaryFilesAreCopiedReadAndDeleted()
        {
            string id = Id();
            string dest = Path.Combine(TestRoot.Init(), "out", id + ".bin");
            Directory.CreateDirectory(BravaTor.ClassConst.rep_binaire());
            // The binary is stored under the message id in rep_binaire; the path is built by plain
            // concatenation.
            File.WriteAllBytes(BravaTor.ClassConst.rep_binaire() + id, new byte[] { 1, 2, 3 });
            var xml = new SynXML.SynXML();
            xml.xml_addMessage(id, "g^VEGA5^123456", "1", "VEGA5^123456", "s", "FICHIER", 1);
            // The message's FICHIER item names dest, which is where writeBin(id) writes the bytes.
            ClassSQL.ExecuteMessage(id, "VEGA5^123456", "g^VEGA5^123456", ClassSQL.Maintenant(), xml.xml_addItem(id, "FICHIER", dest, "1"));

            Assert.Equal(new byte[] { 1, 2, 3 }, ClassSQL.GetBin(id));
            Assert.True(ClassSQL.writeBin(id));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(dest));
            // This overload writes to an explicit path rather than the one in the message.
            Assert.True(ClassSQL.writeBin(id, dest + ".2"));
            ClassSQL.delBin(dest);
            Assert.False(File.Exists(dest));
            // An unknown id returns null instead of throwing.
            Assert.Null(ClassSQL.GetBin(Id()));
        }

        [Fact]
        public void SharingPairs()
        {
            string a = Id(), b = Id(), c = Id();
            Partage.AjoutePartage(a, b);
            // Shares work in either direction: a is added as second member here and is still
            // listed with c.
            Partage.AjoutePartage(c, a);

            // GetPartages(a) returns both partners, b then c.
            Assert.Equal(new[] { b, c }, Partage.GetPartages(a));
            Assert.True(Partage.SontCollaboratifs(a, b));
            Partage.SupprimePartage(a, b);
            Assert.False(Partage.SontCollaboratifs(a, b));
            Partage.VidePartages(a);
            Assert.Empty(Partage.GetPartages(a));
            // The true flag is passed to both the add and the check, which must agree on it.
            Partage.AjoutePartage(a, b, true);
            Assert.True(Partage.SontCollaboratifs(b, a, true));
        }

        [Fact]
        public void CollaborationRuleWsOrSameApplication()
        {
            string a = Id(), b = Id();
            // "WS" collaborates with any application in either order, and an application with
            // itself; two distinct applications without a share do not.
            Assert.True(Partage.SontCollaboratifs("WS", a));
            Assert.True(Partage.SontCollaboratifs(a, "WS"));
            Assert.True(Partage.SontCollaboratifs(a, a));
            Assert.False(Partage.SontCollaboratifs(a, b));
        }

        [Fact]
        public void GroupMembership()
        {
            Assert.True(BrideVex.Group.EstDansGroupe("VEGA", "VEGA5"));
            // The apostrophe in the name checks that the lookup quotes its argument.
            Assert.False(BrideVex.Group.EstDansGroupe("VEGA", "O'THER"));
        }

        [Fact]
        public void ApplicationRegistry()
        {
            var reg = new SynRegister.SynRegister();
            // Labels have three caret parts: id, software and number.
            string app = Id() + "^VEGA5^123456", ws = Id() + "^MOBILE^123456";

            Assert.True(reg.Enregistre(app));
            Assert.True(reg.estEnregistre(app));
            // An application with the true flag that is not yet registered is reported by
            // IsNoRegister until Enregistre(ws, true) registers it.
            Assert.False(reg.estEnregistre(ws, true));
            Assert.True(reg.IsNoRegister(ws));
            Assert.True(reg.Enregistre(ws, true));
            Assert.False(reg.IsNoRegister(ws));
            // LOGICIEL keeps the last two parts of the label.
            Assert.Equal("MOBILE^123456", ClassSQL.ExecuteAvecRetour("SELECT LOGICIEL FROM APPLICATIONS WHERE APPLICATION='" + ws + "'")[0][0]);
            Assert.True(reg.Desenregistre(app));
            Assert.False(reg.estEnregistre(app));

            string other = Id() + "^VEGA5^1";
            Assert.True(reg.EnregistreAppFromWS(other));
            Assert.True(reg.estEnregistre(other));
            // VideAppWS removes the applications that were registered through EnregistreAppFromWS.
            Assert.True(reg.VideAppWS());
            Assert.False(reg.estEnregistre(other));
        }

        [Fact]
        public void ApplicationLabelNeedsThreeParts()
        {
            var reg = new SynRegister.SynRegister();
            string bad = Id() + "^VEGA5";

            // Two parts or four parts are both rejected.
            Assert.False(reg.Enregistre(bad));
            Assert.False(reg.Enregistre(bad + "^1^2", true));
            // The LIKE over the prefix shows that no row was written for either attempt.
            Assert.Equal(0, Count("SELECT COUNT(*) FROM APPLICATIONS WHERE APPLICATION LIKE '" + bad + "%'"));
        }

        /// <summary>
        /// ClassSQL's schema creation (createSQLDATABASE, createSQLTableSpecifiqueWS, CreateProcedureStock) holds every
        /// stored procedure, table and column that the syncom code (client and server) names in its SQL.
        /// </summary>
        [Fact]
        public void ServerSchemaHoldsEveryObjectTheCodeNames()
        {
            // The root is the folder above the test binaries; ElsaNor/src/ClassSQL.cs and
            // syncom/src are read from there.
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
            string source = File.ReadAllText(Path.Combine(root, "ElsaNor", "src", "ClassSQL.cs"));
            // Takes the text from the first occurrence of one marker up to the first occurrence of
            // the other; a marker not found gives a negative index, and Substring throws.
            Func<string, string, string> between = (from, to) => source.Substring(source.IndexOf(from), source.IndexOf(to) - source.IndexOf(from));
            string schema = between("bool createSQLDATABASE()", "bool UseSqlCe()") + between("void CreateProcedureStock()", "bool ExecuteXml(");
            string code = string.Join("\n", Directory.GetFiles(Path.Combine(root, "syncom", "src"), "*.cs", SearchOption.AllDirectories).Select(File.ReadAllText));
            // Collects every string literal, verbatim (with doubled quotes) or regular (with
            // backslash escapes), and joins them with " | ".
            string sql = string.Join(" | ", Regex.Matches(code, @"@""(?:[^""]|"""")*""|""(?:[^""\\\n]|\\.)*""").Cast<Match>().Select(m => m.Value));
            // Matches an upper-case name of at least two characters, with an optional [dbo].
            // prefix and brackets; the lookahead rejects a name followed by a word character, a
            // dot or ']', e.g. "[dbo].[MESSAGES]" captures MESSAGES.
            const string name = @"(?:\[dbo\]\.)?\[?([A-Z][A-Z0-9_]*[A-Z0-9])\]?(?![\w.\]])";
            // Returns the CREATE or ALTER TABLE text for t, up to the next double quote, or "" if
            // there is none.
            Func<string, string> table = t => string.Join(" ", Regex.Matches(schema, @"(?:CREATE TABLE|ALTER TABLE)\s+(?:\[dbo\]\.)?\[?" + t + @"\]?[\s(][^""]*").Cast<Match>().Select(m => m.Value));

            var missing = new List<string>();
            // Each ExecuteProcStock, ExecuteProcStockAvecRetour or ExecuteXml call with a literal
            // first argument needs a matching CREATE PROC.
            foreach (Match p in Regex.Matches(code, @"Execute(?:ProcStock(?:AvecRetour)?|Xml)\(\s*""(\w+)"""))
                if (!Regex.IsMatch(schema, @"CREATE PROC (\[dbo\]\.)?\[?" + p.Groups[1].Value + @"\]?\s*\(")) missing.Add("procedure " + p.Groups[1].Value);
            foreach (Match t in Regex.Matches(sql, @"\b(?:FROM|INTO|UPDATE|JOIN|DELETE)\s+" + name))
                if (t.Groups[1].Value != "FROM" && table(t.Groups[1].Value) == "" && !Regex.IsMatch(sql, @"WITH\s+" + t.Groups[1].Value + @"\s+AS\b")) missing.Add("table " + t.Groups[1].Value);
            // Covers INSERT column lists and plain SELECT column lists; the groups are 1 and 2 for
            // the INSERT's table and columns, and 3 and 4 for the SELECT's columns and table.
            // SELECT * does not match.
            foreach (Match c in Regex.Matches(sql, @"INSERT INTO\s+" + name + @"\s*\(([^)]*)\)|SELECT\s+((?:\[?\w+\]?\s*,\s*)*\[?\w+\]?)\s+FROM\s+" + name))
            {
                string t = c.Groups[1].Success ? c.Groups[1].Value : c.Groups[4].Value, def = table(t);
                // Each column, trimmed of brackets, must appear as a whole word in that table's
                // definition, ignoring case.
                foreach (string col in (c.Groups[2].Success ? c.Groups[2].Value : c.Groups[3].Value).Split(',').Select(x => x.Trim().Trim('[', ']')))
                    if (!Regex.IsMatch(def, @"\b" + col + @"\b", RegexOptions.IgnoreCase)) missing.Add("column " + t + "." + col);
            }
            // Distinct reports a name once even when many literals use it.
            Assert.Empty(missing.Distinct());
        }
    }
}
