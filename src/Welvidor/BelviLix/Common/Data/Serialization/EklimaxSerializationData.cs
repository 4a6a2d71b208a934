using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Parameter;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// Specifies serialization domain, i.e. where the parameter is stored
    /// </summary>
    public enum ParameterDomain
    {
        /// <summary>
        /// Parameter is located in MEPModel in both EM and ED
        /// </summary>
        [System.Xml.Serialization.XmlEnum(Name = "Model")] Model = 0,
        /// <summary>
        /// Parameter is located in MEPModel in EM
        /// </summary>
        [System.Xml.Serialization.XmlEnum(Name = "Schema")] Schema = 1,
        /// <summary>
        /// Parameter is located in ReceptacleData settings in ED
        /// </summary>
        [System.Xml.Serialization.XmlEnum(Name = "Ecodial")] Ecodial = 2,
        /// <summary>
        /// Parameters of the project (the local side of a parameter map)
        /// </summary>
        [System.Xml.Serialization.XmlEnum(Name = "Project")] eProject = 3,
        /// <summary>
        /// Parameters of the product package (the remote side of a parameter map)
        /// </summary>
        [System.Xml.Serialization.XmlEnum(Name = "Package")] ePackage = 4,
    };

    /// <summary>
    /// Strictly for Eklimax
    /// </summary>
    public enum EklimaxParameterId
    {
        /// <summary>
        /// The Description text is the stored parameter letter, and None has an empty description.
        /// </summary>
        [System.ComponentModel.Description("")]      None = 0,
        [System.ComponentModel.Description("A")]     A = 1,
        [System.ComponentModel.Description("B")]     B = 2,
        [System.ComponentModel.Description("C")]     C = 3,
        /// <summary>
        /// From here the values are implicit and continue on from C = 3: D is 4, E is 5, and so on
        /// up to RR at 14. Inserting a member in the middle shifts every later value, so add new
        /// members at the end.
        /// </summary>
        [System.ComponentModel.Description("D")]     D,
        [System.ComponentModel.Description("E")]     E,
        [System.ComponentModel.Description("F")]     F,
        [System.ComponentModel.Description("G")]     G,
        [System.ComponentModel.Description("H")]     H,
        [System.ComponentModel.Description("L")]     L,
        [System.ComponentModel.Description("M")]     M,
        [System.ComponentModel.Description("N")]     N,
        [System.ComponentModel.Description("R")]     R,
        [System.ComponentModel.Description("RL")]    RL,
        [System.ComponentModel.Description("RR")]    RR,
    };
}
