namespace Welvidor
{
  namespace BelviLix
  {
    public partial class CRevBendFamily
    {
      /// @brief Closes the family document without saving and lets go of the family and its connectors

      private void releaseResources()
      {
        if (m_famDoc != null && m_famDoc.IsValidObject && m_famDoc.IsFamilyDocument)
        {
          m_famDoc.Close(false);
        }
        m_famDoc = null;
        m_famimy = null;
        m_ce1 = null;
        m_ce2 = null;
      }
    }
  }
}
