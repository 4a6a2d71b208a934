/*
 * Part of the BCF manager dialog's data: settings, the author and topic type and status lists,
 * plus operations on BCF projects. exportProject sends export data to a BCF, spreadsheet, PDF or
 * printer routine by report type, and opens the produced file after a successful spreadsheet or
 * PDF export. mergeProject folds one project's topics into another, matching on topic id. The two
 * compatibility methods copy topic type and status between the topic and its comments. getElement
 * resolves an ObjectId in the given document and falls back to every other open non-family
 * document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitAPI.Element;

using Welvidor.BelviLix.BCF;

namespace Welvidor.BelviLix
{
  public partial class CRevBcfManagerDialogData
  {
    /// <summary>
    /// The two-argument constructor runs first, and only then is externalCommandData assigned, so
    /// this value replaces anything that constructor set.
    /// </summary>
    public CRevBcfManagerDialogData( UIDocument uidocument, string author, CRevBcfManagerExternalData externalData ) :
     this( uidocument, author )
    {
      externalCommandData = externalData;
    }

    public List<string> topicTypes
    {
      get
      {
        return m_topicTypes;
      }
      set
      {
        m_topicTypes = value;
      }
    }
    private List<string> m_topicTypes;

    public List<string> topicStatus
    {
      get
      {
        return m_topicStatus;
      }
      set
      {
        m_topicStatus = value;
      }
    }
    private List<string> m_topicStatus;

    private string m_projectName;

    /// <summary>
    /// data which created entirely from clash detector
    /// </summary>
    public CRevBcfManagerExternalData externalCommandData
    {
      get
      {
        return m_externalCommandData;
      }
      set
      {
        m_externalCommandData = value;
      }
    }
    private CRevBcfManagerExternalData m_externalCommandData;

    public bool saveSettings
    {
      [return: MarshalAs(UnmanagedType.Bool)]
      get
      {
        return m_saveSettings;
      }
      [param: MarshalAs(UnmanagedType.Bool)]
      set
      {
        m_saveSettings = value;
      }
    }
    private bool m_saveSettings;

    /// <summary>
    /// the data of the author
    /// </summary>
    public string author
    {
      get
      {
        return m_author;
      }
      set
      {
        m_author = value;
      }
    }
    private string m_author;

    public void exportProject( Document doc, CRevBcfExportData exportData )
    {
      // Report types other than the four tested here are ignored. A BCF export and a print do not
      // open any file afterwards.
      if (exportData.reportType == CRevBcfExportReportType.bcf)
      {
        // exports the whole project
        exportBcfProject(exportData);

      }
      else if (exportData.reportType == CRevBcfExportReportType.spreadsheet)
      {
        // export to excel
        if (exportToExcel(doc, exportData))
        {
          // The exported file is opened only when the export reports success.
          Welvidor.BelviLix.Common.Utility.Misc.Processes.StartAndOpenFile(exportData.fileName);

        }
      }
      else if (exportData.reportType == CRevBcfExportReportType.pdf)
      {
        if (exportToPDF(doc, exportData))
        {
          Welvidor.BelviLix.Common.Utility.Misc.Processes.StartAndOpenFile(exportData.fileName);
        }
      }
      else if (exportData.reportType == CRevBcfExportReportType.print)
      {
        exportToPrinter(doc, exportData);
      }
    }

    /// <summary>
    /// Combine two CBcfProjects, adding or replacing topics.
    /// </summary>
    /// <param name="project">The project to merge</param>
    /// <param name="mergedProject">The project where the data is merged to</param>
    public void mergeProject( CBcfProject project, ref CBcfProject mergedProject )
    {
      CBcfTopic topicSource = null;
      CBcfTopic topicTarget = null;
      CBcfTopic tmp = null;

      // Topics are processed in source order, so a source project holding the same id twice adds
      // the first topic and then replaces it with the second.
      for (int i = 0; i < project.topics.Count; i++)
      {
        topicSource = project.topics[i];
        topicTarget = mergedProject.findTopic(topicSource.id);

        // The source topic object itself goes into mergedProject, not a new instance built from
        // it.
        if (topicTarget == null) // add
          mergedProject.topics.Add(topicSource);
        else // replace
        {
          int pos = -1;
          // The scan does not stop at a match, so pos ends at the last index holding that id. If
          // mergedProject already has duplicate ids, only the last copy is replaced.
          for (int j = 0; j < mergedProject.topics.Count; j++)
          {
            tmp = mergedProject.topics[j];
            if (tmp.id == topicTarget.id)
            {
              pos = j;
            }

          }

          if (pos != -1)
          {
            mergedProject.topics.RemoveAt(pos);
            // Removing and inserting at the same index keeps the replaced topic in the same
            // position in the list.
            mergedProject.topics.Insert(pos, topicSource);
          }
        }
      }

      GC.KeepAlive(this);
      return;
    }

    /// <summary>
    /// Ensure compatibility with "BCF 1.0"
    /// </summary>
    /// <param name="topic">Topic to apply compatibility on</param>
    public void setImportBcf1Compability( CBcfTopic topic )
    {
      // Sorting a copy leaves topic.comments in its original order. The comparer puts the oldest
      // comment first and undated comments before dated ones, so the last element is the newest
      // dated comment.
      var c = new List<CBcfComment>();
      c.AddRange(topic.comments);
      c.Sort(new CRevCommentComparer());

      if (topic.topicInfo == null)
        topic.topicInfo = new CBcfTopicInfo();

      // Type and status are filled only when empty, and only from the newest comment. Comment
      // status feeds topicType, and comment verbalStatus feeds topicStatus. A topic with no
      // comments keeps empty values.
      if (String.IsNullOrEmpty(topic.topicInfo.topicType) && c.Count > 0)
      {
        var lastComment = c[c.Count - 1];
        if (lastComment != null)
          topic.topicInfo.topicType = lastComment.status;
      }

      if (String.IsNullOrEmpty(topic.topicInfo.topicStatus) && c.Count > 0)
      {
        var lastComment = c[c.Count - 1];
        if (lastComment != null)
          topic.topicInfo.topicStatus = lastComment.verbalStatus;
      }
    }

    /// <summary>
    /// Ensure compatibility with "BCF 1.0"
    /// </summary>
    /// <param name="topic">Topic to apply compatibility on</param>
    public void setExportBcf1Compability( CBcfTopic topic )
    {
      // This is the reverse of the import mapping: every comment gets the topic's status as
      // verbalStatus and the topic's type as status. topicInfo must be non-null when the topic has
      // comments.
      foreach (CBcfComment cm in topic.comments)
      {
        cm.verbalStatus = topic.topicInfo.topicStatus;
        cm.status = topic.topicInfo.topicType;
      }
    }

    /// <param name="doc">the used document</param>
    /// <param name="objId">the object id needed for finding the right object</param>
    public static Element getElement( Document doc, ObjectId objId )
    {
      Element element = null;

      element = doc.GetElement(objId);
      if (element == null)
      {
        // Maybe we are running in template
        ObjectId objIdNoExchange = new ObjectId(String.Empty, objId.UniqueId);
        // The rebuilt id keeps only the UniqueId, with an empty first part. It is tried against
        // every document open in the application, which may include doc again.
        UIDocument ui_doc = new UIDocument(doc);
        Document tmpDoc = null;
        System.Collections.IEnumerator allDocuments = ui_doc.Application.Application.Documents.GetEnumerator();
        try
        {
          while (allDocuments.MoveNext())
          {
            tmpDoc = (Document)allDocuments.Current;

            // Family documents and documents that are no longer valid are skipped. The first
            // document that resolves the id wins.
            if (tmpDoc.IsFamilyDocument)
              continue;

            if (!tmpDoc.IsValidObject)
              continue;

            element = tmpDoc.GetElement(objIdNoExchange);

            if (element != null)
              return (element);
          }
        }
        finally
        {
          // The enumerator is disposed in finally, so it is released on both the early return and
          // normal exit. If nothing matches, element is still null when returned.
          IDisposable disposable = allDocuments as IDisposable;
          if (disposable != null)
            disposable.Dispose();
        }
      }

      return (element);
    }
  }
}
