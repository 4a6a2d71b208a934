namespace NorroVan.Models.ViewManager
{
    /// <summary>
    /// A column of a view manager grid: a fixed one bound to PropertyName, or a parameter column
    /// (IsCanEdit) that the Add Parameter dialog shows or hides.
    /// </summary>
    public class ViewManagerConlumnInfo
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string PropertyName { get; set; }

        public int Index { get; set; }

        public bool IsVisible { get; set; }

        public bool IsCanEdit { get; set; }
    }
}
