using System.Xml.Serialization;

namespace syncom
{
	/// <summary>
	/// Statistic row; the size is an int, so a single message above int.MaxValue bytes cannot be
	/// recorded.
	/// </summary>
	public struct STATMESSAGEDB
	{
		/// <summary>
		/// Type de message
		/// </summary>
		[XmlAttribute("TYPEMESSAGE")]
		public string TYPEMESSAGE;
		
		/// <summary>
		/// Taille du message
		/// </summary>
		[XmlAttribute("TAILLEMESSAGE")]
		public int TAILLEMESSAGE;
	}
}
