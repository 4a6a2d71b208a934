/*
 * Loads an installation code XML file once and answers lookups by walking its element tree on each
 * call. Methods picks the root's Arrangement elements by the arrangement's enum name and yields
 * their Method elements. References narrows those to the methods whose Number matches, and the
 * public queries build on these two. With no file loaded, every query finds nothing and returns
 * false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
    /// <summary>
    /// The installation code map read from its XML file: for each conductor arrangement the
    /// installation methods, for each method its reference methods, and for each reference method
    /// the parameters that depend on it. A method or reference method marked Default="true" is the
    /// default one.
    /// <code>
    /// &lt;InstallationCodeMap&gt;
    ///   &lt;Arrangement Name="MultiCore"&gt;
    ///     &lt;Method Number="..." Default="true"&gt;
    ///       &lt;Reference Name="..." Default="true"&gt;
    ///         &lt;Parameter Name="..." DefaultValue="..." MinValue="..." MaxValue="..."/&gt;
    /// </code>
    /// </summary>
    public class EcodialInstallationCodeMap
    {
        /// <summary>
        /// Null when no file was read; Methods then yields nothing, so every query comes back empty
        /// or false.
        /// </summary>
        private readonly XElement m_root;

        public EcodialInstallationCodeMap(string xmlFilePath)
        {
            FilePath = xmlFilePath;
            // A missing path or file leaves the map empty; a file that exists but is not
            // well-formed XML makes XDocument.Load throw here.
            m_root = !string.IsNullOrEmpty(xmlFilePath) && File.Exists(xmlFilePath)
                ? XDocument.Load(xmlFilePath).Root
                : null;
        }

        /// <summary>
        /// The file the map was read from.
        /// </summary>
        public string FilePath { get; private set; }

        public bool GetInstallationMethods(EcodialConductorArrangement conductorArrangement, out List<string> methods)
        {
            // A method without a Number attribute adds a null entry, since the cast of a missing
            // attribute gives null.
            methods = Methods(conductorArrangement).Select(m => (string)m.Attribute("Number")).ToList();
            return methods.Count > 0;
        }

        public bool GetReferenceMethods(EcodialConductorArrangement conductorArrangement, string installationMethod, out List<string> referenceMethods)
        {
            // If several methods share the number, or several arrangements share the name, their
            // references are joined in document order.
            referenceMethods = References(conductorArrangement, installationMethod).Select(r => (string)r.Attribute("Name")).ToList();
            return referenceMethods.Count > 0;
        }

        /// <summary>
        /// The default method of the arrangement (else its first) and that method's default
        /// reference method (else its first).
        /// </summary>
        public bool GetDefaultMethod(EcodialConductorArrangement conductorArrangement, out string methodNumber, out string referenceMethod)
        {
            methodNumber = null;
            referenceMethod = null;
            List<XElement> methods = Methods(conductorArrangement).ToList();
            // Example: methods 'A' and 'B' with Default only on 'B' give 'B'; with no Default mark
            // on either, 'A'.
            XElement method = methods.FirstOrDefault(IsDefault) ?? methods.FirstOrDefault();
            if (method == null)
            {
                return false;
            }

            methodNumber = (string)method.Attribute("Number");
            List<XElement> references = method.Elements("Reference").ToList();
            XElement reference = references.FirstOrDefault(IsDefault) ?? references.FirstOrDefault();
            if (reference == null)
            {
                // methodNumber stays set here even though the result is false, so callers must
                // check the result before using it.
                return false;
            }

            referenceMethod = (string)reference.Attribute("Name");
            return true;
        }

        public bool GetRelatedParameter(EcodialConductorArrangement conductorArrangement, string installationMethod, string referenceMethod, string parameterName, out EcodialInstallationCodeParam parameter)
        {
            parameter = null;
            // Only the first reference with the name is searched; a later one with the same name
            // is ignored.
            XElement reference = References(conductorArrangement, installationMethod)
                .FirstOrDefault(r => string.Equals((string)r.Attribute("Name"), referenceMethod, StringComparison.Ordinal));
            XElement element = reference?.Elements("Parameter")
                .FirstOrDefault(p => string.Equals((string)p.Attribute("Name"), parameterName, StringComparison.Ordinal));
            if (element == null)
            {
                return false;
            }

            // Name echoes the argument; absent value attributes become null strings.
            parameter = new EcodialInstallationCodeParam
            {
                Name = parameterName,
                DefaultValue = (string)element.Attribute("DefaultValue"),
                MinValue = (string)element.Attribute("MinValue"),
                MaxValue = (string)element.Attribute("MaxValue")
            };
            return true;
        }

        private IEnumerable<XElement> Methods(EcodialConductorArrangement conductorArrangement)
        {
            if (m_root == null)
            {
                return Enumerable.Empty<XElement>();
            }

            string name = conductorArrangement.ToString();
            // Enum names such as 'SingleCore' must match the Name attribute exactly, case
            // included.
            return m_root.Elements("Arrangement")
                .Where(a => string.Equals((string)a.Attribute("Name"), name, StringComparison.Ordinal))
                .Elements("Method");
        }

        private IEnumerable<XElement> References(EcodialConductorArrangement conductorArrangement, string installationMethod)
        {
            return Methods(conductorArrangement)
                .Where(m => string.Equals((string)m.Attribute("Number"), installationMethod, StringComparison.Ordinal))
                .Elements("Reference");
        }

        private static bool IsDefault(XElement element)
        {
            // A missing attribute is not default; the attribute's text is parsed as an XML
            // boolean, and text that is not one throws FormatException.
            return (bool?)element.Attribute("Default") == true;
        }
    }
}
