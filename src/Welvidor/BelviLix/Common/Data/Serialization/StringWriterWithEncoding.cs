/*
 * A StringWriter whose Encoding property reports the encoding given to its constructor, which XML
 * writers use for the declaration.
 */
using System.IO;
using System.Text;

namespace Welvidor.BelviLix.Common.Data.Serialization;
public class StringWriterWithEncoding : StringWriter
{
    private readonly Encoding encoding;

    public StringWriterWithEncoding (Encoding encode)
    {
        this.encoding = encode;
    }

    public override Encoding Encoding
    {
        get
        {
            return encoding;
        }
    }
}
