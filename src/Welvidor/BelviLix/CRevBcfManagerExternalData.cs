using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// Settings passed from the clash detector to the report manager; the defaults are a clash report
  /// and clearAndAdd.
  /// </summary>
  public class CRevBcfManagerExternalData
  {

    /// <summary>
    /// External data for the report manager
    /// </summary>
    /// <param name="rep">the type of report, clash or error</param>
    /// <param name="openingMethod">how the report is opened</param>
    public CRevBcfManagerExternalData( BcfReportType rep, BcfReportOpeningMethod openingMethod )
    {
      reportType = rep;
      this.openingMethod = openingMethod;
    }

    /// <summary>
    /// type of report, clash or error
    /// </summary>
    public BcfReportType reportType
    {
      get
      {
        return _reportType;
      }
      set
      {
        _reportType = value;
      }
    }
    private BcfReportType _reportType = BcfReportType.clash;

    /// <summary>
    /// opening method, clear and add or save as new and then clear and add
    /// </summary>
    public BcfReportOpeningMethod openingMethod
    {
      get
      {
        return _openingMethod;
      }
      set
      {
        _openingMethod = value;
      }
    }
    private BcfReportOpeningMethod _openingMethod = BcfReportOpeningMethod.clearAndAdd;

    /// <summary>
    /// Not set by the constructor, so it stays null until assigned.
    /// </summary>
    public string externalHeaderMessage
    {
      get
      {
        return _externalHeaderMessage;
      }
      set
      {
        _externalHeaderMessage = value;
      }
    }
    /// <summary>
    /// info message showed at the header
    /// </summary>
    private string _externalHeaderMessage;

    public string externalInfoMessage
    {
      get
      {
        return _externalInfoMessage;
      }
      set
      {
        _externalInfoMessage = value;
      }
    }
    /// <summary>
    /// additional info message below the headermessage
    /// </summary>
    private string _externalInfoMessage;

  }
}
