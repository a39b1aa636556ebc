namespace syncom.Maintenance
{
	/// <summary>
	/// Enumération pour les synchronismes gérer
	/// </summary>
	public enum TypeSiteSynchro : int
	{
		/// <summary>
		/// Inconnu
		/// </summary>
		NoDefine = 0,

		/// <summary>
		/// Cabinet
		/// </summary>
		Cabinet = 1,
		/// <summary>
		/// Pro
		/// </summary>
		Home = 2,
		/// <summary>
		/// Nomade
		/// </summary>
		Nomad = 3,
		/// <summary>
		/// Synchro mobile
		/// </summary>
		Mobile = 4,
		/// <summary>
		/// Site local (le cabinet), type par défaut d'un nouveau site
		/// </summary>
		SITE_LOCAL = Cabinet
	}
}
