/*
 * Defines the detail levels of a classification path and a set of short part name codes. Each part
 * name has two strings: a Description string that a description lookup returns, and an XmlEnum
 * name that XmlSerializer writes in place of the member name.
 */
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Utility.IO;
using Welvidor.RevitCommonUtils;
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    /// <summary>
    /// Classification level indicates order list. For example if node item of main-node level
    /// (i.e. lowest detail) has also Eklimax order index, it will be loaded.
    /// </summary>
    public enum ClassificationLevel
    {
        /// <summary> Level of main node: HAV </summary>
        MainNodeLevel = 1,
        /// <summary> Group level: HAV-RAUMLUFTAUSLÄSSE </summary>
        GroupLevel = 2,
        /// <summary> Subgroup level: HAV-RAUMLUFTAUSLÄSSE-DECKENAUSLASS-DURCHZUG </summary>
        SubGroupLevel = 3,
        /// <summary> Type level: HAV-RAUMLUFTAUSLÄSSE-DECKENAUSLASS-DURCHZUG-DAC120-12 </summary>
        TypeLevel = 4,
    };

    /// <summary>
    /// Values are grouped in tens with gaps between the groups, so an integer cast to this type may
    /// not match any member.
    /// </summary>
    [Serializable]
    public enum ShortPartName
    {
        /// <summary>
        /// None has no XmlEnum attribute, so XmlSerializer writes it under its member name; it is
        /// also the default value of an unassigned field of this type.
        /// </summary>
        None = 0,
        [System.ComponentModel.Description("BO")]
        [System.Xml.Serialization.XmlEnum(Name = "BO")] BO = 1,
        [System.ComponentModel.Description("L")]
        [System.Xml.Serialization.XmlEnum(Name = "L")] L = 10,
        [System.ComponentModel.Description("LT")]
        [System.Xml.Serialization.XmlEnum(Name = "LT")] LT = 12,
        /// <summary>
        /// For this member the two strings differ: a description lookup yields "SU-Fase", while
        /// serialized XML holds "SU".
        /// </summary>
        [System.ComponentModel.Description("SU-Fase")]
        [System.Xml.Serialization.XmlEnum(Name = "SU")] SU = 15,

        /// <summary>
        /// Paired codes share a tens digit; for example, BS is 20 and BA is 21, and WAS adds a
        /// third member, 32, to the WS/WA pair.
        /// </summary>
        [System.ComponentModel.Description("BS")]
        [System.Xml.Serialization.XmlEnum(Name = "BS")] BS = 20,

        [System.ComponentModel.Description("BA")]
        [System.Xml.Serialization.XmlEnum(Name = "BA")] BA = 21,

        [System.ComponentModel.Description("WS")]
        [System.Xml.Serialization.XmlEnum(Name = "WS")] WS = 30,

        [System.ComponentModel.Description("WA")]
        [System.Xml.Serialization.XmlEnum(Name = "WA")] WA = 31,

        [System.ComponentModel.Description("WAS")]
        [System.Xml.Serialization.XmlEnum(Name = "WAS")] WAS = 32,

        [System.ComponentModel.Description("US")]
        [System.Xml.Serialization.XmlEnum(Name = "US")] US = 40,

        [System.ComponentModel.Description("UA")]
        [System.Xml.Serialization.XmlEnum(Name = "UA")] UA = 41,

        [System.ComponentModel.Description("RS")]
        [System.Xml.Serialization.XmlEnum(Name = "RS")] RS = 50,

        [System.ComponentModel.Description("RA")]
        [System.Xml.Serialization.XmlEnum(Name = "RA")] RA = 51,

        [System.ComponentModel.Description("ES")]
        [System.Xml.Serialization.XmlEnum(Name = "ES")] ES = 60,

        [System.ComponentModel.Description("EA")]
        [System.Xml.Serialization.XmlEnum(Name = "EA")] EA = 61,

        [System.ComponentModel.Description("TG")]
        [System.Xml.Serialization.XmlEnum(Name = "TG")] TG = 70,

        [System.ComponentModel.Description("TA")]
        [System.Xml.Serialization.XmlEnum(Name = "TA")] TA = 71,

        [System.ComponentModel.Description("HS")]
        [System.Xml.Serialization.XmlEnum(Name = "HS")] HS = 80,
    };
}
