using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
  public partial class CRevCommonFailPreprocessor
  {
    /// <summary>
    /// Records the elements of every failure; warnings are dropped so the transaction goes on,
    /// and when an error remains the transaction is rolled back without asking the user.
    /// </summary>
    public virtual FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
    {
      bool hasErrors = false;
      foreach (FailureMessageAccessor failure in failuresAccessor.GetFailureMessages())
      {
        m_failedElems.AddRange(failure.GetFailingElementIds());
        if (failure.GetSeverity() == FailureSeverity.Warning)
        {
          failuresAccessor.DeleteWarning(failure);
        }
        else
        {
          hasErrors = true;
        }
      }
      return hasErrors ? FailureProcessingResult.ProceedWithRollBack : FailureProcessingResult.Continue;
    }

    /// <summary>
    /// Records the elements of the warnings and drops them; errors are left to Revit.
    /// </summary>
    public virtual FailureProcessingResult PreprocessWarnings(FailuresAccessor failuresAccessor)
    {
      foreach (FailureMessageAccessor failure in failuresAccessor.GetFailureMessages(FailureSeverity.Warning))
      {
        m_failedElems.AddRange(failure.GetFailingElementIds());
        failuresAccessor.DeleteWarning(failure);
      }
      return FailureProcessingResult.Continue;
    }
  }
}
