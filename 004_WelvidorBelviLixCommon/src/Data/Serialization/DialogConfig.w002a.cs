using System;
using System.Globalization;

namespace Welvidor.BelviLix.Common.Data.Serialization;
/// <summary>
/// Typed access to a dialog's saved items (stored as invariant text).
/// </summary>
public partial class DialogConfig
{
    public bool TryGetValue<T>(string id, out T value)
    {
        value = default;
        DialogConfigItem item = Items?.Find(x => x.Id == id);
        if (item == null || item.Value == null)
            return false;
        try
        {
            value = (T)Convert.ChangeType(item.Value, typeof(T), CultureInfo.InvariantCulture);
            return true;
        }
        catch (System.Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
        {
            return false;
        }
    }

    public void SetValue(string id, object value)
    {
        string text = Convert.ToString(value, CultureInfo.InvariantCulture);
        DialogConfigItem item = Items.Find(x => x.Id == id);
        if (item == null)
            Items.Add(new DialogConfigItem(id, text));
        else
            item.Value = text;
    }
}
