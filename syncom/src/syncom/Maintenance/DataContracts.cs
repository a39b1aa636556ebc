using System.Runtime.Serialization;

namespace syncom.Maintenance
{
    // Types échangés avec le service de maintenance (IMaintenance) dont le code ne lit aucun membre :
    // ils ne servent que de paramètres et de retours des opérations du contrat.

    /// <summary>
    /// Informations sur une licence (GetInformationLicence)
    /// </summary>
    [DataContract]
    public class InformationLicence
    {
    }

    /// <summary>
    /// Entrée de l'historique (AddHistory, GetHistories)
    /// </summary>
    [DataContract]
    public class History
    {
    }

    /// <summary>
    /// Contrainte de synchro VM3 d'une licence
    /// </summary>
    [DataContract]
    public class ConstraintSynchroVM3
    {
    }

    /// <summary>
    /// Informations VM3 d'une licence
    /// </summary>
    [DataContract]
    public class InformationVM3
    {
    }

    /// <summary>
    /// Correspondance VM3 d'une application (VM3_CORRESPONDENCE)
    /// </summary>
    [DataContract]
    public class CorrespondenceVM3
    {
    }

    /// <summary>
    /// Informations sur les versions binaires (GetBinaryInformation)
    /// </summary>
    [DataContract]
    public class BinaryInformation
    {
    }

    /// <summary>
    /// Informations sur les locks d'une application (GetInfosLockApplications)
    /// </summary>
    [DataContract]
    public class InfoLockApplication
    {
    }
}
