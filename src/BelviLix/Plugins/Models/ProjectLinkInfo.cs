namespace BelviLix.Plugins.Models
{
    /// <summary>
    /// The link between the CAD project and a selection tool project; an empty ProjectId means no link.
    /// </summary>
    public class ProjectLinkInfo
    {
        public string ProjectId { get; set; } = string.Empty;

        public string ProjectExternalId { get; set; } = string.Empty;
    }
}
