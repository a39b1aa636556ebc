using System.Xml.Serialization;

namespace syncom
{
	/// <summary>
	/// Row of the archive table written and read as XML attributes; the attribute names must stay
	/// as they are so archives already written can still be read. The date is kept as text.
	/// </summary>
	public struct MESSAGEARCHIVEDB
	{
		/// <summary>
		/// Idemtifiant du message
		/// </summary>
		[XmlAttribute("IDMESSAGE")]
		public string IDMESSAGE;

		/// <summary>
		/// Date d'enregistrement
		/// </summary>
		[XmlAttribute("DATEMESSAGE")]
		public string DATEMESSAGE;
	}
}
