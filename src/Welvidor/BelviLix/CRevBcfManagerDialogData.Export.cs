/*
 * Turns the BCF topics into a six-column table and hands it to GenericExport, which writes Excel
 * or PDF or prints; each path reports success only when the export returns Succeed.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.BCF;
using Welvidor.BelviLix.Common.Export;

namespace Welvidor.BelviLix
{
  public partial class CRevBcfManagerDialogData
  {
    bool exportToExcel( Document doc, CRevBcfExportData exportData )
    {
      return createTopicExport( exportData ).ExportToExcel( exportData.fileName, "BCF" ) == ExportStatusCode.Succeed;
    }

    bool exportToPDF( Document doc, CRevBcfExportData exportData )
    {
      return createTopicExport( exportData ).ExportToPdf( exportData.fileName ) == ExportStatusCode.Succeed;
    }

    bool exportToPrinter( Document doc, CRevBcfExportData exportData )
    {
      return createTopicExport( exportData ).Print( exportData.fileName ) == ExportStatusCode.Succeed;
    }

    /// <summary>One row per topic, in the order the export asks for, on the generic table template.</summary>
    static unsafe GenericExport createTopicExport( CRevBcfExportData exportData )
    {
      // Column widths sum to 130, and the values list must follow this same column order.
      var columns = new List<GenericExportColumn>
      {
        new GenericExportColumn( "Title", "", 30 ), new GenericExportColumn( "Type", "", 12 ),
        new GenericExportColumn( "Status", "", 12 ), new GenericExportColumn( "Author", "", 15 ),
        new GenericExportColumn( "Date", "", 15 ), new GenericExportColumn( "Description", "", 46 ),
      };
      IEnumerable<CBcfTopic> topics = exportData.project.topics;
      // Sort methods not listed keep the project's topic order, and because OrderBy is stable,
      // ties also keep it. For time, a creationDate that is not a DateTime becomes null, and nulls
      // sort first.
      switch (exportData.sortMethod)
      {
        case CRevBcfSortEnums.sortByTitle: topics = topics.OrderBy( t => t.title ); break;
        case CRevBcfSortEnums.sortByStatus: topics = topics.OrderBy( t => t.topicInfo.topicStatus ); break;
        case CRevBcfSortEnums.sortByType: topics = topics.OrderBy( t => t.topicInfo.topicType ); break;
        case CRevBcfSortEnums.sortByTime: topics = topics.OrderBy( t => t.topicInfo.creationDate as System.DateTime? ); break;
      }
      // Values go in row by row, six per topic, so two topics give twelve strings; a missing date
      // becomes an empty string.
      var values = new List<string>();
      foreach (CBcfTopic topic in topics)
      {
        CBcfTopicInfo info = topic.topicInfo;
        values.Add( topic.title );
        values.Add( info.topicType );
        values.Add( info.topicStatus );
        values.Add( info.creationAuthor );
        values.Add( info.creationDate != null ? info.creationDate.ToString() : "" );
        values.Add( info.description );
      }
      // The template lives under the install directory, and the sheet title falls back to "BCF"
      // when there is no project info.
      string template = new string( NativeBom.getInstallDir() ) + "\\Design\\BOM Template.xlsx";
      return new GenericExport( columns, values, exportData.project.projectInfo != null ? exportData.project.projectInfo.name : "BCF", template );
    }
  }
}
