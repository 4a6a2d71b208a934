using Autodesk.Revit.DB;
using BelviLix.Plugins.Models;

namespace BelviLix.Plugins.Application.Ventilation
{
    /// <summary>
    /// The ventilation application's side of the CAD project: the selection tool project link is kept in
    /// the project information's parameters SelectionToolProjectId and SelectionToolProjectExternalId.
    /// </summary>
    public class VentilationApplication
    {
        private const string ProjectIdParameter = "SelectionToolProjectId";
        private const string ProjectExternalIdParameter = "SelectionToolProjectExternalId";

        private readonly Document document;

        public VentilationApplication(Document document)
        {
            this.document = document;
        }

        /// <summary>Reads the link into linkInfo; false when the project has no link parameters.</summary>
        public bool GetSelectionToolCADProjectLink(ProjectLinkInfo linkInfo)
        {
            var projectId = document.ProjectInformation.LookupParameter(ProjectIdParameter);
            var externalId = document.ProjectInformation.LookupParameter(ProjectExternalIdParameter);
            if (projectId == null || externalId == null)
                return false;

            linkInfo.ProjectId = projectId.AsString() ?? string.Empty;
            linkInfo.ProjectExternalId = externalId.AsString() ?? string.Empty;
            return true;
        }

        /// <summary>Writes linkInfo to the project; an empty ProjectId removes the link.</summary>
        public void LinkSelectionToolProjectToCADProject(ProjectLinkInfo linkInfo)
        {
            using (var transaction = new Transaction(document, "Link to project"))
            {
                transaction.Start();
                document.ProjectInformation.LookupParameter(ProjectIdParameter)?.Set(linkInfo.ProjectId);
                document.ProjectInformation.LookupParameter(ProjectExternalIdParameter)?.Set(linkInfo.ProjectExternalId);
                transaction.Commit();
            }
        }
    }
}
