/*
 * Turns clash detection results into an in-memory BCF project and opens the BCF manager on it.
 * fetchBcfData builds one topic per clash, each with a single viewpoint. The viewpoint's
 * components come from the clashing element ids, and its camera comes from the clash position. The
 * viewpoint data and optional snapshot are stored in dictionaries keyed by a new viewpoint guid.
 * openBcfReport calls fetchBcfData, chooses the manager's opening method from the command data,
 * and runs the manager on the current document and user.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.ClashDetection;
using Welvidor.BelviLix.BCF;
using System.Windows.Media.Imaging;

namespace Welvidor.BelviLix
{
  public partial class CRevClashDetection
  {
    protected Document m_document;
    protected string m_userName = null;

    protected void openBcfReport( ClashCommandData commandData )
    {
      CBcfProject bcfProject = new CBcfProject();
      Dictionary<Guid, CBcfvViewpoint> viewPoints = new Dictionary<Guid, CBcfvViewpoint>();
      Dictionary<Guid, BitmapImage> images = new Dictionary<Guid, BitmapImage>();
      CRevBcfManagerExternalData reportData = null;

      fetchBcfData( commandData, bcfProject, viewPoints, images );

      // Any opening method other than clearAndAdd is sent to the manager as saveAndClearAdd.
      if (commandData.reportOpeningMethod == ReportOpeningMethod.clearAndAdd)
        reportData = new CRevBcfManagerExternalData(BcfReportType.clash, BcfReportOpeningMethod.clearAndAdd);
      else
        reportData = new CRevBcfManagerExternalData(BcfReportType.clash, BcfReportOpeningMethod.saveAndClearAdd);

      UIDocument uidoc = new UIDocument(m_document);
      CRevBcfManager bcfMngr = new CRevBcfManager(uidoc, m_userName, bcfProject, viewPoints, images, reportData);
      bcfMngr.run();

      GC.KeepAlive(this);
    }

    protected void fetchBcfData( ClashCommandData commandData, CBcfProject bcfProject, Dictionary<Guid, CBcfvViewpoint> viewPoints,
      Dictionary<Guid, BitmapImage> images )
    {
      CBcfProjectInfo projectInfo = new CBcfProjectInfo();
      // A new project id is generated on every call, so two runs over the same clashes produce
      // different project ids.
      projectInfo.projectId = Guid.NewGuid().ToString();
      bcfProject.projectInfo = projectInfo;

      int clashCounter = 1;
      foreach (ClashData clashData in commandData.clashes)
      {
        // One timestamp per clash is used for both creation and modification. DateTime.Now gives
        // local time.
        DateTime timestamp = DateTime.Now;

        CBcfTopic topic = new CBcfTopic();
        // The counter is padded to at least six digits. For example, clash 1 gives "000001" after
        // the localized prefix, and clash 1234567 gives "1234567".
        topic.title = CRevString.localStr(67002, "Clash-") + clashCounter.ToString("000000"); // 'Clash-' -text
        topic.id = Guid.NewGuid();

        CBcfTopicInfo topicInfo = new CBcfTopicInfo();
        topicInfo.modifiedDate = timestamp;
        topicInfo.creationDate = timestamp;

        // Statuses other than New and Solved leave topicStatus null. Type has only two outcomes:
        // Hard, or Soft for everything else.
        if (clashData.status == ClashStatus.New)
          topicInfo.topicStatus = CRevString.localStr(67004, "New clash");
        else if (clashData.status == ClashStatus.Solved)
          topicInfo.topicStatus = CRevString.localStr(67006, "Solved");

        if (clashData.type == ClashType.Hard)
          topicInfo.topicType = CRevString.localStr(67008, "Hard clash");
        else
          topicInfo.topicType = CRevString.localStr(67010, "Soft clash");

        topicInfo.creationAuthor = m_userName;

        topic.topicInfo = topicInfo;

        CBcfvViewpoint bcfViewpoint = new CBcfvViewpoint();

        foreach (var objectIdkvp in clashData.clashElementIds)
        {
          CBcfvComponent component = new CBcfvComponent();
          // The pair's Value and Key become the two ObjectId parts. The component always records
          // the id text, but it gets an IFC guid only when getElement resolves an element.
          ObjectId objectId = new ObjectId(objectIdkvp.Value, objectIdkvp.Key);
          component.authoringToolId = objectId.ToString();

          Element element = CRevBcfManagerDialogData.getElement(m_document, objectId);

          if (element != null)
            component.ifcGuid = CRevIfcGuid.toIfcGuid(element);

          bcfViewpoint.components.Add(component);
        }

        bcfViewpoint.orthogonalCamera = getDefaultCameraSettings(clashData.position);

        Guid viepointGuid = Guid.NewGuid();
        // The same new guid keys the viewpoint data, the optional image and the CBcfViewpoint in
        // the topic. That guid is how the writer matches them up later.
        viewPoints.Add(viepointGuid, bcfViewpoint);

        if (clashData.image != null)
        {
          var image = Welvidor.BelviLix.ViewModels.CRevBcfManagerVM.convertToBitmapImage(new System.Drawing.Bitmap(clashData.image));
          images.Add(viepointGuid, image);
        }

        CBcfViewpoint viewpoint = new CBcfViewpoint();
        viewpoint.id = viepointGuid;
        // Every topic names its snapshot "snapshot.png", even when the clash has no image. This
        // does not collide because each topic is written into its own guid-named folder, and a
        // missing image entry just means no snapshot file is written.
        string snapshotFilename = "snapshot.png";
        viewpoint.snapshotFile = snapshotFilename;
        string bcfpFilename = (viewpoint.id.ToString() + ".bcfv");
        viewpoint.viewpointFile = bcfpFilename;
        topic.viewpoints.Add(viewpoint);

        bcfProject.topics.Add(topic);

        clashCounter++;
      }

      GC.KeepAlive(this);
    }
  }
}
