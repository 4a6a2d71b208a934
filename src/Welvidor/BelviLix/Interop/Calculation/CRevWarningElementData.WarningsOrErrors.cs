using System;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevWarningElementData
    {
        /// <summary>
        /// Adds an item for each id in the element's error or warning parameter (ids joined by
        /// spaces, as warningIdsAsText writes them); an id already listed is not added again.
        /// </summary>
        private void getWarningsOrErrors(CRevDetailedElement partwork, CSharedParamId paramId, bool isError)
        {
            string ids = null;
            using (CElementParameters parameters = new CElementParameters(partwork.element))
            {
                if (!parameters.tryGetValue(paramId, out ids) || string.IsNullOrEmpty(ids))
                    return;
            }
            foreach (string text in ids.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!short.TryParse(text, out short id))
                    continue;
                if (m_warnings.Exists(w => w.id == id && w.isError == isError))
                    continue;
                m_warnings.Add(new CRevWarningItem(id, text, string.Empty, string.Empty, string.Empty, isError));
            }
        }
    }
}
