using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevIFCBatchProject
    {
        /// <summary>
        /// Resolves the cloud model path from the region and guids, and its user-visible form;
        /// guids that are not valid leave both unset.
        /// </summary>
        private void fetchCloudPath()
        {
            Guid project;
            Guid model;
            if (!Guid.TryParse(projectGuid, out project) || !Guid.TryParse(modelGuid, out model))
                return;
            m_cloudPath = ModelPathUtils.ConvertCloudGUIDsToCloudPath(getRevitCloudRegion(), project, model);
            m_userVisibleCloudPath = ModelPathUtils.ConvertModelPathToUserVisiblePath(m_cloudPath);
        }
    }
}
