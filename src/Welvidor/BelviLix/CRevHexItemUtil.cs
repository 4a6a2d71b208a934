using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Hex form of an IRevHexItem's options: the item's XML (as it is kept in the document's
    /// storage), UTF-8 bytes written as hex digits into a native character buffer.
    /// </summary>
    public static class CRevHexItemUtil
    {
        public static unsafe CChBuffer* toHex<T>(T item, CChBuffer* buffer)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, item);
            byte[] bytes = Encoding.UTF8.GetBytes(writer.ToString());
            StringBuilder hex = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
                hex.Append(b.ToString("X2"));
            return CChBuffer.write(buffer, hex.ToString());
        }

        /// <summary>The item read back from the hex, or null when the buffer holds no valid item.</summary>
        public static unsafe T fromHex<T>(CChBuffer* hex) where T : class
        {
            string text = CChBuffer.read(hex);
            if (string.IsNullOrEmpty(text) || text.Length % 2 != 0)
                return null;
            try
            {
                byte[] bytes = new byte[text.Length / 2];
                for (int i = 0; i < bytes.Length; i++)
                    bytes[i] = Convert.ToByte(text.Substring(i * 2, 2), 16);
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return serializer.Deserialize(new StringReader(Encoding.UTF8.GetString(bytes))) as T;
            }
            catch (FormatException)
            {
                return null;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
    }
}
