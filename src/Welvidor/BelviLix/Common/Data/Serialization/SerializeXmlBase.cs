/*
 * Shared base for the data classes that are kept as XML. It writes Application, Format and Version
 * as root attributes and provides static loaders and instance savers built on XmlSerializer.
 * Loading from a file, a string or any TextReader returns null instead of throwing for the common
 * failures. Saving to a file turns exceptions into FileStatus values. Serialization uses the
 * runtime type, so members of derived classes are included.
 */
using Welvidor.BelviLix.Common.Utility.IO;
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization;
public class SerializeXmlBase
{
    public SerializeXmlBase()
    {
        // Empty constructor needed for serializing external libraries
    }

    public SerializeXmlBase (string app, string version)
    {
        Application = app;
        Version = version;
        // Format starts out equal to the version. It is virtual, so a derived class may report it
        // differently.
        Format = Version;
    }

    [XmlAttribute(AttributeName="Application")]
    public string Application { get; set; }

    [XmlAttribute(AttributeName="Format")]
    public virtual string Format { get; set; }

    [XmlAttribute(AttributeName="Version")]
    public string Version { get; set; }

    static public T FromXmlFile<T>(string filePath) where T : SerializeXmlBase
    {
        // Only existing files with an .xml extension, in any letter case, are read; anything else
        // yields null.
        if( File.Exists(filePath) && Path.GetExtension(filePath).ToLower() == ".xml")
        {
            TextReader reader;

            try
            {
                // Only a denial of access is turned into null; other failures to open the file
                // propagate to the caller.
                reader = new StreamReader(filePath);
            }
            catch( UnauthorizedAccessException )
            {
                return null;
            }

            return FromReader<T>(reader);
        }

        return null;
    }

    static public T FromXmlString<T>(string data) where T : SerializeXmlBase
    {
        if( !string.IsNullOrEmpty(data) )
        {
            TextReader reader = new StringReader(data);

            return FromReader<T>(reader);
        }

        return null;
    }

    static public T FromReader<T>(TextReader reader) where T : SerializeXmlBase
    {
        XmlSerializer v_deserializer = new XmlSerializer(typeof(T));

        // XmlSerializer reports malformed or mismatched XML as InvalidOperationException, which
        // becomes null here. The reader is closed in every case, so callers cannot reuse it.
        try
        {
            T data = (T)v_deserializer.Deserialize(reader);
            return data;
        }
        catch(InvalidOperationException )
        {
            return null;
        }
        finally
        {
            reader.Close();
        }
    }

    /// <summary>
    /// Retrieves the XML serializer
    /// </summary>
    /// <returns></returns>
    public XmlSerializer GetSerializer()
    {
        return new XmlSerializer(GetType());
    }

    /// <summary>
    /// Saves the objects data stored in the current XML data to file.
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public FileStatus SaveToFile(string filePath)
    {
        try
        {
            // A failure to create the directory is swallowed here and shows up as the StreamWriter
            // exception below.
            EnsureDirectoryExists(filePath);

            StreamWriter writer = new StreamWriter(filePath);

            XmlSerializer serializer = new XmlSerializer(GetType());
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace keeps the serializer from adding xsi
            // and xsd declarations to the root element.
            namespaces.Add(string.Empty, string.Empty);
            serializer.Serialize(writer, this, namespaces);

            writer.Close();

        }

        catch(System.Exception e)
        {
            // DirectoryNotFoundException derives from IOException, so it has to be tested before
            // the IOException branch.
            if( e is DirectoryNotFoundException )
                return FileStatus.LocationInaccessible;

            FileInfo fileInfo = new FileInfo(filePath);

            if( e is UnauthorizedAccessException || e is IOException)
            {
                // For access or I/O failures, a missing file means the location could not be
                // written. An existing file is classed as read-only, locked, or otherwise not
                // authorized, checked in that order.
                if( !fileInfo.Exists )
                    return FileStatus.LocationInaccessible;

                if( fileInfo.IsReadOnly )
                    return FileStatus.ReadOnly;

                if( FileUtils.IsFileLocked(fileInfo))
                    return FileStatus.Locked;

                return FileStatus.AccesNotAuthorized;
            }

            return FileStatus.Unknown;
        }

        return FileStatus.Success;
    }

    public bool SaveToString(out string str)
    {
        return SaveToString(out str, null);
    }

    public bool SaveToString(out string str, Encoding encoding)
    {
        StringWriter writer = null;
        // The writer's Encoding is what the serializer writes into the XML declaration. A plain
        // StringWriter reports UTF-16, so passing UTF-8 changes only that declaration, not the
        // string itself.
        if( encoding != null )
        {
            writer = new StringWriterWithEncoding(encoding);
        } else
        {
            writer = new StringWriter();
        }

        XmlSerializer
            v_serializer = new XmlSerializer(GetType());
        XmlSerializerNamespaces
            v_namespaces = new XmlSerializerNamespaces();
        v_namespaces.Add(string.Empty, string.Empty);
        v_serializer.Serialize(writer, this, v_namespaces);

        writer.Close();
        str = writer.ToString();

        // The result is always true; serialization errors are thrown rather than reported.
        return true;
    }

    private bool EnsureDirectoryExists(string filePath)
    {
        try
        {
            // For a bare file name GetDirectoryName gives an empty string, so CreateDirectory
            // throws and the method returns false.
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            return true;
        }
        catch(System.Exception )
        {
            return false;
        }
    }

}
