using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization;
/// <summary>
/// A classification document: the root node of its tree and the code and Guid checks over the tree.
/// </summary>
[XmlRoot("ClassificationRoot")]
public class ClassificationRoot : SerializeXmlBase
{
    private Classification rootClassification;

    /// <summary>Setting the root (also when loaded) links every node to this document and its parent.</summary>
    [XmlElement("Classification")]
    public Classification RootClassification
    {
        get { return rootClassification; }
        set
        {
            rootClassification = value;
            rootClassification?.SetLinks(this, null);
        }
    }

    public void AddRootClassification(string code, string shortText, string longText)
    {
        Classification root = new Classification(this, null);
        root.SetValues(code, shortText, longText);
        root.Guid = GetNewGuid();
        RootClassification = root;
    }

    /// <summary>True when no node other than the one with guid has this code.</summary>
    public bool IsUniqueCode(string guid, string code)
    {
        foreach (Classification item in AllItems())
        {
            if (item.Code == code && item.Guid != guid)
                return false;
        }
        return true;
    }

    /// <summary>A new Guid that no node of the tree has.</summary>
    public string GetNewGuid()
    {
        HashSet<string> used = new HashSet<string>();
        foreach (Classification item in AllItems())
            used.Add(item.Guid);
        string guid;
        do
        {
            guid = System.Guid.NewGuid().ToString();
        }
        while (used.Contains(guid));
        return guid;
    }

    public IEnumerable<Classification> AllItems()
    {
        Stack<Classification> stack = new Stack<Classification>();
        if (RootClassification != null)
            stack.Push(RootClassification);
        while (stack.Count > 0)
        {
            Classification item = stack.Pop();
            yield return item;
            foreach (Classification child in item.Classifications)
                stack.Push(child);
        }
    }
}
