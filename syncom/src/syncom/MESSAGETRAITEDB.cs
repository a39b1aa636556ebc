using System.Xml.Serialization;

namespace syncom
{
	/// <summary>
	/// Links a message to an application that has handled it; the same message may appear in
	/// several rows, one for each application.
	/// </summary>
	public struct MESSAGETRAITEDB
	{
		/// <summary>
		/// Idemtifiant du message
		/// </summary>
		[XmlAttribute("IDMESSAGE")]
		public string IDMESSAGE;
		
		/// <summary>
		/// Identifiant de l'application
		/// </summary>
		[XmlAttribute("APPLICATION")]
		public string APPLICATION;
	}
}
