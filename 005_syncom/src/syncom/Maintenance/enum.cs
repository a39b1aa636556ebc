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
		Mobile = 4
	}

	/// <summary>
	/// Message d'avertissement levée depuis le serveur d'acquisation
	/// </summary>
	public enum LevelLogServeur : byte
	{
		/// <summary>
		/// Debug
		/// </summary>
		Debug = 0,

		/// <summary>
		/// Trace
		/// </summary>
		Trace = 1,

		/// <summary>
		/// Information
		/// </summary>
		Info = 2,

		/// <summary>
		/// Warn
		/// </summary>
		Warn = 3,

		/// <summary>
		/// Error
		/// </summary>
		Error = 4,

		/// <summary>
		/// Fatal
		/// </summary>
		Fatal = 5
	}
}
