/*
 * Holds an Emetteur and a GuidSession as two public string fields.
 */
namespace syncom
{
    public class SynSession{
        public string Emetteur;
        public string GuidSession;
        public SynSession(){
        }
    }

}
