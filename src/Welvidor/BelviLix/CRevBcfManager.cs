/*
 * Turns the messages of an operation result into BCF data and captures new viewpoints for it.
 * openGeneralBcfReport creates an empty project, a viewpoint dictionary, an image dictionary and
 * external data holding the header and info messages. It builds a manager from them, has
 * fetchBcfData fill the project and the dictionary, then calls run. Later, interruptOccured queues
 * addViewPoint on the add-in's task manager. addViewPoint sends the current selection and a
 * screenshot to the view model and shows the window again.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor;
using Welvidor.RevitAPI.Communication;
using Welvidor.BelviLix;
using System.Windows.Media.Imaging;
using Welvidor.BelviLix.BCF;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI;
using System.Drawing;
using Ionic.Zip;

namespace Welvidor.BelviLix
{
    /*
      This class is used to manage Revit BCF files
   */
    public partial class CRevBcfManager
    {
        #region Properties Region

        /// <summary>
        /// Static, so one GUID string is made when the class is initialized and every instance
        /// shares it.
        /// </summary>
        public static string m_VmId = Guid.NewGuid().ToString();

        #endregion

        #region Private Fields

        UIDocument m_uiDocument;
        string m_userName;
        CRevBcfManagerVM m_bcfVM;
        BCFManagerWindow m_bcfWnd;
        static BCFManagerWindow sm_bcfWnd;
        static CRevBcfManagerVM sm_bcfVM;

        CBcfProject m_bcfProject;

        // Translating revit viewpoints to BCF viewpoints
        Dictionary<Guid, CBcfvViewpoint> m_viewPoints;

        CRevBcfManagerExternalData m_externalData;

        // Dictionary between BCF topic ID and image
        Dictionary<Guid, BitmapImage> m_images;

        #endregion

        #region Static Calls

        // Open BCF report window for the messages of an operation result
        public static void openGeneralBcfReport(UIDocument uiDoc, BcfReportOpeningMethod openingMethod, CRevOperationResult result, string headerMessage, string infoMessage)
        {
            CBcfProject bcfProject = null;
            Dictionary<Guid, CBcfvViewpoint> viewPoints = null;
            Dictionary<Guid, System.Windows.Media.Imaging.BitmapImage> images = null;
            CRevBcfManagerExternalData externalData = null;
            CRevBcfManager bcfManager = null;

            bcfProject = new CBcfProject();
            viewPoints = new Dictionary<Guid, CBcfvViewpoint>();
            images = new Dictionary<Guid, System.Windows.Media.Imaging.BitmapImage>();
            externalData = null;
            // The report is marked commonExternal, and the caller's header and info messages
            // travel with it.
            externalData = new CRevBcfManagerExternalData(BcfReportType.commonExternal, openingMethod);
            externalData.externalHeaderMessage = headerMessage;
            externalData.externalInfoMessage = infoMessage;
            // The same project and viewpoint dictionary go to the constructor and to fetchBcfData,
            // which fills them in place before run is called.
            bcfManager = new CRevBcfManager(uiDoc, uiDoc.Application.Application.Username, bcfProject, viewPoints, images, externalData);
            bcfManager.fetchBcfData(result, bcfProject, viewPoints);
            bcfManager.run();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gives the project a new random project id, then makes one topic with exactly one
        /// viewpoint for each message. For example, a result with two messages, where the first
        /// references three valid elements, yields two topics and two viewPoints entries, the first
        /// holding three components.
        /// </summary>
        public void fetchBcfData(CRevOperationResult result, CBcfProject bcfProject, Dictionary<Guid, CBcfvViewpoint> viewPoints)
        {
            CBcfTopic topic;
            CBcfTopicInfo topicInfo;
            DateTime currTime;

            CBcfViewpoint viewpoint;
            CBcfvViewpoint viewpointV;

            CBcfProjectInfo projectInfo = new CBcfProjectInfo();
            projectInfo.projectId = Guid.NewGuid().ToString();
            bcfProject.projectInfo = projectInfo;

            foreach (CRevResultMessage message in result) {
                // The time is read once per message, so a topic's creation and modified dates are
                // equal.
                currTime = DateTime.Now;

                topic = new CBcfTopic();
                topic.title = message.message;
                topic.id = Guid.NewGuid();

                topicInfo = new CBcfTopicInfo();
                topicInfo.modifiedDate = currTime;
                topicInfo.creationDate = currTime;

                // Every topic starts with the localized status string. Only Error, Warning and
                // Info set topicType; any other result type leaves it unset.
                topicInfo.topicStatus = CRevString.localStr(CRevString.LocalString.str_BCF_Status_New, "Open");
                if (message.resultType == CRevResultMessage.ResultType.Error) {
                    topicInfo.topicType = CRevString.localStr(CRevString.LocalString.str_BCF_Type_Error, "Error");
                } else if (message.resultType == CRevResultMessage.ResultType.Warning) {
                    topicInfo.topicType = CRevString.localStr(CRevString.LocalString.str_BCF_Type_Warning, "Warning");
                } else if (message.resultType == CRevResultMessage.ResultType.Info) {
                    topicInfo.topicType = CRevString.localStr(CRevString.LocalString.str_BCF_Type_Info, "Info");
                }
                // The author is the m_userName field, the same for every topic.
                topicInfo.creationAuthor = m_userName;

                topic.topicInfo = topicInfo;

                viewpointV = new CBcfvViewpoint();
                if (message.references != null) {
                    foreach (object obj in message.references) {
                        // Each reference must be an Element, because the cast throws for any other
                        // type. Null entries and elements that are no longer valid are skipped.
                        Element refElem = (Element)obj;
                        if (refElem != null && refElem.IsValidObject) {
                            CBcfvComponent component = new CBcfvComponent();
                            component.authoringToolId = refElem.UniqueId;
                            // Each component carries both the Revit UniqueId and the IFC GUID
                            // derived from the element.
                            component.ifcGuid = CRevIfcGuid.toIfcGuid(refElem) ;
                            viewpointV.components.Add(component);
                        }
                    }
                }
                
                // One new GUID is both the dictionary key and the .bcfv file name, for example
                // "<guid>.bcfv", which links the topic's viewpoint to its visual data. A message
                // with no references still gets a viewpoint with zero components.
                Guid vId = Guid.NewGuid();
                viewPoints.Add(vId, viewpointV);

                viewpoint = new CBcfViewpoint();
                viewpoint.id = vId;
                string guidFileName = viewpoint.id + ".bcfv";
                viewpoint.viewpointFile = guidFileName;

                topic.viewpoints.Add(viewpoint);

                bcfProject.topics.Add(topic);
            }
            // Keeps this instance reachable until the method ends.
            GC.KeepAlive(this);
        }      
        
        /// <summary>
        /// Called when interrupt occurs from window view
        /// Manages interrupts and executes them.
        /// External class objects shouldn't come as a parameter.
        /// Revit is executing task in main thread, which causes problems with referencing to outside resources
        /// </summary>
        /// <param name="param"> Data that carries info for run-method what to do </param>
        public void interruptOccured(Object param)
        {
            ActionTask task = null;
            // If button pressed event and action id is viewpoint capture
            if (m_bcfVM.Interrupted &&
                m_bcfVM.InterruptId == 1)
            {
                // addViewPoint is not called here but wrapped as a task for the add-in's task
                // manager to execute.
                task = new ActionTask(addViewPoint);
                GalbeFenModule.activeAddIn.taskManager.ExecuteTask(task);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The capture happens only if the view model's checkDocuments accepts uiDoc.
        /// </summary>
        public void addViewPoint(UIDocument uiDoc)
        {
            CRevView activeView = null;
            Bitmap img = null;
            List<Element> selElements = null;

            if (m_bcfVM.checkDocuments(uiDoc))
            {
                CRevSelection revSelection = new CRevSelection(uiDoc);

                selElements = revSelection.selectElements(false);
                // The using block disposes the view wrapper once the screenshot has been taken and
                // passed to the view model.
                using (activeView = new CRevView(uiDoc.Document.ActiveView))
                {
                    img = activeView.screenShotImage(uiDoc);
                    m_bcfVM.addViewPoint(uiDoc, selElements, img);
                }
            }
            // This runs even when the document check fails, so the window reappears and the list
            // refreshes without a new viewpoint.
            m_bcfWnd.Show();

            m_bcfVM.refreshViewPoint();

            GC.KeepAlive(this);
        }

        #endregion
    }

}
