namespace Welvidor.BelviLix
{
    public partial class CRevMEPDistributionPartEditor
    {
        /// <summary>
        /// Closes the family document the editor opened (without saving) and lets go of what it
        /// gathered from it.
        /// </summary>
        private void disposeManaged()
        {
            if (m_familyDoc != null && m_familyDoc.IsValidObject)
                m_familyDoc.Close(false);
            m_familyDoc = null;
            m_boxFaces?.Clear();
            m_existingConnectors?.Clear();
            m_parameterSet?.Clear();
        }
    }
}
