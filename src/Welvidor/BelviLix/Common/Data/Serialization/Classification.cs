using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization;
/// <summary>
/// One node of a classification tree: its code (the parent's code followed by its own part), texts,
/// sort order, mappings to part classes and categories, and its child nodes. The root node is level 1.
/// </summary>
public class Classification : ICloneable
{
    public Classification()
    {
        Classifications = new List<Classification>();
        PartClasses = new List<int>();
        CategoryIds = new List<int>();
    }

    public Classification(ClassificationRoot root, Classification parent) : this()
    {
        Root = root;
        Parent = parent;
    }

    [XmlAttribute(AttributeName="Guid")]
    public string Guid { get; set; }

    /// <summary>The node's own part of the code.</summary>
    [XmlAttribute(AttributeName="Code")]
    public string CodePostFix { get; set; }

    [XmlAttribute(AttributeName="Abbreviation")]
    public string Abbreviation { get; set; }

    [XmlAttribute(AttributeName="Description")]
    public string Description { get; set; }

    [XmlAttribute(AttributeName="SortPriority")]
    public int SortPriority { get; set; }

    [XmlArray("PartClasses")]
    [XmlArrayItem("PartClass")]
    public List<int> PartClasses { get; set; }

    [XmlArray("CategoryIds")]
    [XmlArrayItem("CategoryId")]
    public List<int> CategoryIds { get; set; }

    [XmlArray("Classifications")]
    [XmlArrayItem("Classification")]
    public List<Classification> Classifications { get; set; }

    [XmlIgnore]
    public ClassificationRoot Root { get; set; }

    [XmlIgnore]
    public Classification Parent { get; set; }

    [XmlIgnore]
    public bool IsMapped { get; set; }

    [XmlIgnore]
    public bool MappedTypeFound { get; set; }

    [XmlIgnore]
    public bool IsRootItem => Parent == null;

    /// <summary>1 for the root node, one more for each level below it.</summary>
    [XmlIgnore]
    public int Level => Parent == null ? 1 : Parent.Level + 1;

    /// <summary>The parent's full code; empty below the root, whose code does not carry down.</summary>
    [XmlIgnore]
    public string CodePrefix => Parent == null || Parent.IsRootItem ? string.Empty : Parent.Code;

    [XmlIgnore]
    public string Code => CodePrefix + CodePostFix;

    public void SetValues(string code, string shortText, string longText)
    {
        CodePostFix = code;
        Abbreviation = shortText;
        Description = longText;
    }

    /// <summary>Sets root and parent links through this node's subtree (after loading or copying).</summary>
    public void SetLinks(ClassificationRoot root, Classification parent)
    {
        Root = root;
        Parent = parent;
        foreach (Classification child in Classifications)
            child.SetLinks(root, this);
    }

    /// <summary>A copy of the whole subtree, under the same parent, with the same Guids.</summary>
    public object Clone()
    {
        Classification copy = (Classification)MemberwiseClone();
        copy.PartClasses = new List<int>(PartClasses);
        copy.CategoryIds = new List<int>(CategoryIds);
        copy.Classifications = new List<Classification>();
        foreach (Classification child in Classifications)
        {
            Classification childCopy = (Classification)child.Clone();
            childCopy.Parent = copy;
            copy.Classifications.Add(childCopy);
        }
        return copy;
    }

    /// <summary>Orders by SortPriority; a missing node comes first.</summary>
    public static int CompareClassifications(Classification x, Classification y)
    {
        if (x == null || y == null)
            return (x == null ? 0 : 1) - (y == null ? 0 : 1);
        return x.SortPriority.CompareTo(y.SortPriority);
    }

    public static bool MappedTypeNotFound(Classification item)
    {
        return !item.MappedTypeFound;
    }
}
