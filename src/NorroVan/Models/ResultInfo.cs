namespace NorroVan.Models
{
    /// <summary>
    /// A view name proposed by a create dialog; IsRepeat when the grid already holds it.
    /// </summary>
    public class ResultInfo
    {
        public string Name { get; set; }

        public bool IsRepeat { get; set; }
    }
}
