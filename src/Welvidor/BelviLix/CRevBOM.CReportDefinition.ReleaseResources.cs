namespace Welvidor.BelviLix
{
  public static partial class CRevBOM
  {
    public partial class CReportDefinition
    {
      /// <summary>Frees the native report template and system list the definition holds (once).</summary>
      protected unsafe void releaseResources()
      {
        if (this.m_psystems != null)
        {
          global::Module1.bbkb(this.m_psystems);
          NativeHeap.Free(this.m_psystems);
          this.m_psystems = null;
        }
        if (this.m_prepTmpl != null)
        {
          NativeHeap.Free(this.m_prepTmpl);
          this.m_prepTmpl = null;
        }
      }
    }
  }
}
