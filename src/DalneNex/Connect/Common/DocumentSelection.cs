namespace DalneNex.Connect.Common
{
    /// <summary>
    /// The Revit document a selection is made in.
    /// </summary>
    public enum DocumentSelection
    {
        Current,
        Linked
    }
}
