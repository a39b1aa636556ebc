using System.ComponentModel;

namespace syncom
{
	/// <summary>
	/// Type de purge à effectué
	/// </summary>
	public enum TypePurgeTypeDest
	{
		/// <summary>
		/// Equivalent à VEGA5 et VM3
		/// </summary>
		ALL = 0,
		/// <summary>
		/// message non archivé pour les sites synchro VEGA5
		/// </summary>
		VEGA5 = 1,
		/// <summary>
		/// message non archivé pour les sites synchro VM3
		/// </summary>
		VM3 = 2
	}

	/// <summary>
	/// Type statistique sur l'application
	/// </summary>
	public enum TypeSynStatApplication
	{
		/// <summary>
		/// Message envoyé
		/// </summary>
		Send,
		/// <summary>
		/// Message reçu
		/// </summary>
		Receive
	}

	/// <summary>
	/// Type d'élégibility report généré
	/// </summary>
	public enum TypeEligibilityReport
	{
		/// <summary>
		/// Local
		/// </summary>
		[Description("Local")]
		Local = 1,
		/// <summary>
		/// Distant
		/// </summary>
		[Description("Distant")]
		Remote
	}

	/// <summary>
	/// Résultat de l'analyse de l'eligibility report
	/// </summary>
	public enum ResultEligibilityTest: byte
	{
		/// <summary>
		/// Pas défini
		/// </summary>
		NoDefine = 0,
		/// <summary>
		/// Bon
		/// </summary>
		Good,
		/// <summary>
		/// Passable
		/// </summary>
		Passable,
		/// <summary>
		/// Mauvais
		/// </summary>
		Bad
	}

	/// <summary>
	/// Résultat de la recherche de l'eligibility report
	/// </summary>
	public enum ResultExitenceEligibilityReport
	{
		/// <summary>
		/// Pas d'élegibilit
		/// </summary>
		No = 0,
		/// <summary>
		/// Présent mais non éligble
		/// </summary>
		Yes_NoEligible,
		/// <summary>
		/// Présent et éligble
		/// </summary>
		Yes_Eligible
	}
}
