/*
 * Provides XML persistence for settings classes through XmlSerializer. Each CRevSerializeXmlBase
 * instance stamps application, version and format attributes at construction. Loading from a file
 * path or string goes through fromReader, which deserializes to T, maps rejected XML to null and
 * closes the reader. Saving runs the preSaveOperations hook and then hands a serializer for the
 * runtime type to CRevSerializationUtils. That class writes without the default namespace
 * declarations and reports problems opening the target file as messages in a CRevOperationResult.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;
using System.Windows;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Abstract class for serializing 
    /// </summary>
    public abstract class CRevSerializeXmlBase
    {
        /// <summary>
        /// Also runs for deserialized objects before XmlSerializer assigns attributes, so values
        /// present in the XML replace these stamps while absent ones keep the current add-in
        /// version.
        /// </summary>
        public CRevSerializeXmlBase()
        {
            this.application = "MRV";
            var version = Welvidor.RevitAPI.CRevAddInApplication.version();
            this.version = version.ToString();
            // Format defaults to the version string; it is virtual so a subclass can report its
            // own format.
            this.format = this.version;
        }

        /** \brief Attribute for application name
        */
        [XmlAttribute(AttributeName = "Application")]
        public string application { get; set; }

        /** \brief Attribute for format
        */
        [XmlAttribute(AttributeName = "Format")]
        public virtual string format { get; set; }

        /** \brief Attribute for package version
        */
        [XmlAttribute(AttributeName = "Version")]
        public string version { get; set; }

        /// <summary>
        /// Load from XML file
        /// </summary>
        public static T fromXmlFile<T>(string filePath) where T : CRevSerializeXmlBase
        {
            // Requires an existing file whose extension is .xml in any letter case; anything else
            // returns null without opening the file.
            if (System.IO.File.Exists(filePath)
                && System.IO.Path.GetExtension(filePath.ToLower()) == ".xml")
            {
                System.IO.TextReader treader = null;

                try
                {
                    // Only an access denial maps to null here; other errors from opening the file
                    // propagate to the caller.
                    treader = new System.IO.StreamReader(filePath);
                }
                catch (System.UnauthorizedAccessException)
                {
                    return null;
                }

                return CRevSerializeXmlBase.fromReader<T>(treader);
            }

            return null;
        }

        public static T fromXmlString<T>(string data) where T : CRevSerializeXmlBase
        {
            System.IO.TextReader treader = null;

            // Null or empty input returns null without running the serializer; getFluidTypes
            // treats that as no stored data.
            if (!string.IsNullOrEmpty(data))
            {
                treader = new System.IO.StringReader(data);
                return CRevSerializeXmlBase.fromReader<T>(treader);
            }

            return null;
        }

        public CRevOperationResult saveToFile(string filePath)
        {
            System.Xml.Serialization.XmlSerializer xmlserializer = null;
            // The hook runs before serialization, so subclasses can adjust state that goes into
            // the output.
            this.preSaveOperations();
            // Built for the runtime type, so a derived class writes its own root element and
            // members.
            xmlserializer = new XmlSerializer(this.GetType());
            return CRevSerializationUtils.saveToFile(xmlserializer, this, filePath);
        }

        public CRevOperationResult saveToString(ref string str)
        {
            System.Xml.Serialization.XmlSerializer xmlserializer = null;
            this.preSaveOperations();
            xmlserializer = new XmlSerializer(this.GetType());
            return CRevSerializationUtils.saveToString(xmlserializer, this, ref str);
        }

        protected virtual void preSaveOperations()
        {
        }

        /// <summary>
        /// XmlSerializer wraps malformed XML and type mismatches in InvalidOperationException;
        /// those become null, and the finally block closes the reader on every path.
        /// </summary>
        private static T fromReader<T>(System.IO.TextReader reader) where T : CRevSerializeXmlBase
        {
            XmlSerializer xmlserializer = new XmlSerializer(typeof(T));

            try
            {
                return (T)xmlserializer.Deserialize(reader);
            }
            catch (System.InvalidOperationException)
            {
                return null;
            }
            finally
            {
                reader.Close();
            }
        }
    }

    public sealed class CRevSerializationUtils
    {
        public static CRevOperationResult saveToFile(System.Xml.Serialization.XmlSerializer serializer, object source, string filePath)
        {
            CRevOperationResult operationresult = null;
            operationresult = new CRevOperationResult();
            // Counts one operation; each check below adds an error message with code 0 and returns
            // before the StreamWriter is created, so the existing file is left untouched.
            operationresult.totalOperationCount = 1;
            System.IO.StreamWriter streamwriter;
            System.IO.FileInfo fileInfo = null;
            fileInfo = new System.IO.FileInfo(filePath);

            streamwriter = null;

            try
            {
                if (fileInfo.Exists == true)
                {
                    if (fileInfo.IsReadOnly == true)
                    {
                        operationresult.addResultMessage(CRevString.localStr(914, "File is read only."), 0, CRevResultMessage.ResultType.Error);
                        return operationresult;
                    }

                    if (CRevUtil.IsFileLocked(fileInfo) == true)
                    {
                        operationresult.addResultMessage(CRevString.localStr(908, "File is locked."), 0, CRevResultMessage.ResultType.Error);
                        return operationresult;
                    }
                }
                streamwriter = new System.IO.StreamWriter(filePath);
            }
            catch (System.UnauthorizedAccessException)
            {
                operationresult.addResultMessage(CRevString.localStr(910, "File access not authorized."), 0, CRevResultMessage.ResultType.Error);
                return operationresult;
            }
            catch (System.IO.DirectoryNotFoundException)
            {
                operationresult.addResultMessage(CRevString.localStr(912, "File location not accessible."), 0, CRevResultMessage.ResultType.Error);
                return operationresult;
            }
            catch (System.Exception)
            {
                operationresult.addResultMessage(CRevString.localStr(526, "Error - cannot write file."), 0, CRevResultMessage.ResultType.Error);
                return operationresult;
            }

            System.Xml.Serialization.XmlSerializerNamespaces xmlNameSpace = null;

            /* Remove namespaces from the exported xml */
            xmlNameSpace = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace suppresses the xmlns:xsi and
            // xmlns:xsd attributes XmlSerializer otherwise adds to the root.
            xmlNameSpace.Add(String.Empty, String.Empty);
            serializer.Serialize(streamwriter, source, xmlNameSpace);
            streamwriter.Close();

            return operationresult;
        }

        public static CRevOperationResult saveToString(System.Xml.Serialization.XmlSerializer serializer, object source, ref string str)
        {
            System.IO.StringWriter stringwriter = null;
            stringwriter = new System.IO.StringWriter();

            System.Xml.Serialization.XmlSerializerNamespaces xmlNameSpace = null;
            /* Remove namespaces from the exported xml */
            xmlNameSpace = new XmlSerializerNamespaces();
            xmlNameSpace.Add(String.Empty, String.Empty);
            serializer.Serialize(stringwriter, source, xmlNameSpace);
            stringwriter.Close();
            // str is replaced with the full XML text; the returned result carries no messages.
            str = stringwriter.ToString();
            return new CRevOperationResult();
        }
    }
}
