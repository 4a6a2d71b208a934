/*
 * View model for a modeless Revit window that lists BCF topics, their comments, their viewpoints
 * and the model components each viewpoint references, and lets the user edit, filter, sort and
 * export them. init must run first, because it builds the commands, the backing lists and the
 * collection views over them, and it picks the starting tab from the report type. The views depend
 * on one another: selecting a topic reloads the viewpoint, component and comment lists from
 * m_bcfProject, and selecting a viewpoint shows its cached screenshot from m_images and queues a
 * camera update. Handlers that need the Revit document wrap a UIDocument overload in an ActionTask
 * or GenericTask and pass it to the add-in's task manager. Model elements are found first by
 * authoring-tool id and then through an IFC GUID map that is built on first use.
 */
using BelviLix.Plugins.Features1.UI.ViewModels;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using OfficeOpenXml;
using Welvidor.BelviLix;
using Welvidor.BelviLix.BCF;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.RevitIFCProperties.Interop;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Communication;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using static OfficeOpenXml.ExcelErrorValue;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// VM for the BCF manager
    /// </summary>
    [DefaultMember("Item")]
    public partial class CRevBcfManagerVM : ModelessWindowVM, IDisposable
    {
        // Relay commands

        public RelayCommand editTopicCmd { get; set; }
        /// <summary>
        /// Commands for binding, created in init. The settings, clash update, export and section
        /// box handlers do no Revit work themselves; each queues an overload that takes a
        /// UIDocument on the add-in task manager.
        /// </summary>
        public RelayCommand addTopicCmd { get; set; }
        public RelayCommand saveTopicCmd { get; set; }
        public RelayCommand cancelTopicCmd { get; set; }
        public RelayCommand deleteTopicCmd { get; set; }

        public RelayCommand editCommentCmd { get; set; }
        public RelayCommand addCommentCmd { get; set; }
        public RelayCommand saveCommentCmd { get; set; }
        public RelayCommand cancelCommentCmd { get; set; }
        public RelayCommand deleteCommentCmd { get; set; }

        public RelayCommand addScreenShotCmd { get; set; }
        public RelayCommand selectAllElementCmd { get; set; }
        public RelayCommand isolateElementCmd { get; set; }

        public RelayCommand deleteViewPointCmd { get; set; }
        public RelayCommand linkOrUnlinkViewPointCmd { get; set; }
        public RelayCommand editPaintCmd { get; set; }
        public RelayCommand refreshImageCmd { get; set; }
        public RelayCommand showElementCmd { get; set; }
        public RelayCommand clearCmd { get; set; }
        public RelayCommand settingsCmd { get; set; }
        public RelayCommand closeCmd { get; set; }
        public RelayCommand updateClashesCmd { get; set; }
        public RelayCommand exportAllCmd { get; set; }
        public RelayCommand exportSelectedCmd { get; set; }
        public RelayCommand sectionBoxCmd { get; set; }

        /// <summary>
        /// Each bound property stores its value through PropertyValue and SetPropertyValue under a
        /// string key, so the literal must match the property name exactly. topics wraps
        /// m_topicItems, and its SelectionChanged event is hooked to onTopicSelectionChanged in
        /// init.
        /// </summary>
        public virtual CRevMultiSelListCollectionView<CRevBcfTopicItemVM> topics
        {
            get { return PropertyValue<CRevMultiSelListCollectionView<CRevBcfTopicItemVM>>("topics"); }
            set { SetPropertyValue("topics", value); }
        }
        /// <summary>
        /// Has no setter, so init stores the view with SetPropertyValue directly. It views
        /// m_commentItems, so code that edits that list must call Refresh for the UI to see the
        /// change.
        /// </summary>
        public virtual ListCollectionView comments
        {
            get { return PropertyValue<ListCollectionView>("comments"); }
        }
        public virtual ListCollectionView topicTypes
        {
            get { return PropertyValue<ListCollectionView>("topicTypes"); }
            set { SetPropertyValue("topicTypes", value); }
        }
        public virtual ListCollectionView topicStatus
        {
            get { return PropertyValue<ListCollectionView>("topicStatus"); }
            set { SetPropertyValue("topicStatus", value); }
        }
        public virtual ListCollectionView commentStatus
        {
            get { return PropertyValue<ListCollectionView>("commentStatus"); }
            set { SetPropertyValue("commentStatus", value); }
        }
        public virtual ListCollectionView components
        {
            get { return PropertyValue<ListCollectionView>("components"); }
            set { SetPropertyValue("components", value); }
        }
        public virtual ListCollectionView viewPoints
        {
            get { return PropertyValue<ListCollectionView>("viewPoints"); }
            set { SetPropertyValue("viewPoints", value); }
        }
        /// <summary>
        /// Sort choices. currentSortMethod casts each item's Id to CRevBcfSortEnums, so the Ids
        /// built by createSortItemList must equal the enum values.
        /// </summary>
        public virtual ListCollectionView sortItems
        {
            get { return PropertyValue<ListCollectionView>("sortItems"); }
        }
        public virtual String selectedSortMethod
        {
            get { return PropertyValue<String>("selectedSortMethod"); }
            set { SetPropertyValue("selectedSortMethod", value); }
        }
        public virtual Boolean isEditMode
        {
            get { return PropertyValue<Boolean>("isEditMode"); }
            set { SetPropertyValue("isEditMode", value); }
        }
        public virtual Boolean isCommentListEditMode
        {
            get { return PropertyValue<Boolean>("isCommentListEditMode"); }
            set { SetPropertyValue("isCommentListEditMode", value); }
        }
        public virtual Boolean isTopicListEditMode
        {
            get { return PropertyValue<Boolean>("isTopicListEditMode"); }
            set { SetPropertyValue("isTopicListEditMode", value); }
        }
        /// <summary>
        /// Gates updateClashCounts and updateTopicVisibility, which both return at once when this
        /// is false.
        /// </summary>
        public virtual Boolean isClashReport
        {
            get { return PropertyValue<Boolean>("isClashReport"); }
            set { SetPropertyValue("isClashReport", value); }
        }
        public virtual Boolean isExternalReport
        {
            get { return PropertyValue<Boolean>("isExternalReport"); }
            set { SetPropertyValue("isExternalReport", value); }
        }
        public virtual String externalInfoMessage
        {
            get { return PropertyValue<String>("externalInfoMessage"); }
            set { SetPropertyValue("externalInfoMessage", value); }
        }
        public virtual String externalHeaderMessage
        {
            get { return PropertyValue<String>("externalHeaderMessage"); }
            set { SetPropertyValue("externalHeaderMessage", value); }
        }
        /// <summary>
        /// The four clash counters are written only by updateClashCounts.
        /// </summary>
        public virtual Int32 softClashCount
        {
            get { return PropertyValue<Int32>("softClashCount"); }
            set { SetPropertyValue("softClashCount", value); }
        }
        public virtual Int32 hardClashCount
        {
            get { return PropertyValue<Int32>("hardClashCount"); }
            set { SetPropertyValue("hardClashCount", value); }
        }
        public virtual Int32 newClashCount
        {
            get { return PropertyValue<Int32>("newClashCount"); }
            set { SetPropertyValue("newClashCount", value); }
        }
        public virtual Int32 solvedClashCount
        {
            get { return PropertyValue<Int32>("solvedClashCount"); }
            set { SetPropertyValue("solvedClashCount", value); }
        }
        /// <summary>
        /// init sets this to 1 for clash and common external reports and to 0 for every other
        /// report type.
        /// </summary>
        public virtual Int32 selectedTab
        {
            get { return PropertyValue<Int32>("selectedTab"); }
            set { SetPropertyValue("selectedTab", value); }
        }
        /// <summary>
        /// Screenshot of the current viewpoint. canEditInPaint requires it to be non-null. It is
        /// cleared whenever the topic selection or the viewpoint list is reset.
        /// </summary>
        public virtual BitmapImage image
        {
            get { return PropertyValue<BitmapImage>("image"); }
            set { SetPropertyValue("image", value); }
        }

        public virtual Boolean confirmTopicRemove
        {
            get { return PropertyValue<Boolean>("confirmTopicRemove"); }
            set { SetPropertyValue("confirmTopicRemove", value); }
        }
        public virtual Boolean confirmCommentRemove
        {
            get { return PropertyValue<Boolean>("confirmCommentRemove"); }
            set { SetPropertyValue("confirmCommentRemove", value); }
        }

        /// <summary>
        /// deleteViewPoint sets this flag and clears it again at once, then reads
        /// cancelWarningResult to decide whether to go on.
        /// </summary>
        public virtual Boolean confirmViewPointRemove
        {
            get { return PropertyValue<Boolean>("confirmViewPointRemove"); }
            set { SetPropertyValue("confirmViewPointRemove", value); }
        }
        public virtual Boolean confirmClear
        {
            get { return PropertyValue<Boolean>("confirmClear"); }
            set { SetPropertyValue("confirmClear", value); }
        }

        /// <summary>
        /// Setting this flag reapplies visibility to every topic right away. When the flag turns on
        /// and a solved clash is selected, that topic loses its selection and the detail lists are
        /// emptied.
        /// </summary>
        public virtual Boolean hideSolvedClashes
        {
            get
            {
                return PropertyValue<Boolean>("hideSolvedClashes");
            }
            set
            {
                SetPropertyValue("hideSolvedClashes", value);
                updateTopicVisibility();
            }
        }

        public Boolean isIsolateMode
        {
            get
            {
                return PropertyValue<Boolean>("isIsolateMode");
            }
            set
            {
                SetPropertyValue("isIsolateMode", value);
                // The new value is stored first and then handed to the queued task, so
                // changeIsolateMode gets it as its own parameter. showSelectAllElementsInTopic and
                // showElement read the stored property to decide whether to isolate again after
                // zooming.
                GenericTask<bool> task = new GenericTask<bool>(value, changeIsolateMode);
            
                GalbeFenModule.activeAddIn.taskManager.ExecuteTask(task);

                GC.KeepAlive(this);

            }
        }

        /// <summary>
        /// Only MessageBoxResult.No stops deleteViewPoint; any other value lets the deletion go
        /// ahead.
        /// </summary>
        public virtual System.Windows.MessageBoxResult cancelWarningResult
        {
            get { return PropertyValue<System.Windows.MessageBoxResult>("cancelWarningResult"); }
            set { SetPropertyValue("cancelWarningResult", value); }
        }
        public virtual CRevBcfManagerSettingsVM settingsDlg
        {
            get { return PropertyValue<CRevBcfManagerSettingsVM>("settingsDlg"); }
            set { SetPropertyValue("settingsDlg", value); }
        }

        /// <summary>
        /// The selected-topics and all-topics browse controls both send BrowseAccepted to
        /// onSelectionSaveAsAccepted, which init subscribes. That handler performs the actual file
        /// write after a path is accepted.
        /// </summary>
        public virtual CRevBrowseEditAndButtonVM exportSelected
        {
            get { return PropertyValue<CRevBrowseEditAndButtonVM>("exportSelected"); }
            set { SetPropertyValue("exportSelected", value); }
        }
        public virtual CRevBrowseEditAndButtonVM exportAll
        {
            get { return PropertyValue<CRevBrowseEditAndButtonVM>("exportAll"); }
            set { SetPropertyValue("exportAll", value); }
        }

        /// <summary>
        /// init creates this control only if it is still null, so a value assigned before init is
        /// kept. Its BrowseAccepted event goes to onSelectionLoadAccepted.
        /// </summary>
        public virtual CRevBrowseEditAndButtonVM selSetFileLoad
        {
            get { return PropertyValue<CRevBrowseEditAndButtonVM>("selSetFileLoad"); }
            set { SetPropertyValue("selSetFileLoad", value); }
        }

        /// <summary>
        /// Created at the end of init. Both export methods open it and then read DialogResult and
        /// reportType from it.
        /// </summary>
        public virtual CRevBcfExportSettingsVM exportSettingsDlg
        {
            get { return PropertyValue<CRevBcfExportSettingsVM>("exportSettingsDlg"); }
            set { SetPropertyValue("exportSettingsDlg", value); }
        }

        /// <summary>
        /// List of images temporarily created for the topic PDF page background rendering
        /// They are deleted when the view model is disposed
        /// </summary>
        public List<String> temporarilyCreatedImages
        {
            // Returns the field itself, so paths added through this property are the ones Dispose
            // deletes.
            get { return m_temporarilyCreatedImages; }
            set { m_temporarilyCreatedImages = value; }
        }

        /// <summary>
        /// Images temporarily created for the topic PDF page background rendering
        /// </summary>
        private List<String> m_temporarilyCreatedImages;

        /// <summary>
        /// Collection view of the topic items
        /// </summary>
        private ListCollectionView m_topicsLCV;

        /// <summary>
        /// List of items to show in the topic list
        /// </summary>
        private List<CRevBcfTopicItemVM> m_topicItems;

        /// <summary>
        /// List of items to show in the comments list
        /// </summary>
        private List<CRevBcfCommentItemVM> m_commentItems;

        /// <summary>
        /// List of items to show in the components list
        /// </summary>
        private List<SimpleItemVM> m_components;

        /// <summary>
        /// List of items to show in the view point list
        /// </summary>
        private List<SimpleItemVM> m_viewPointItems;

        /// <summary>
        /// List of view points which are loaded in easch topic
        /// </summary>
        private Dictionary<Guid, CBcfvViewpoint> m_viewpoints;

        /// <summary>
        /// List of screenshots of the each view point
        /// </summary>
        private Dictionary<Guid, BitmapImage> m_images;

        /// <summary>
        /// List of item for the topic type combo box
        /// </summary>
        private List<SimpleItemVM> m_topicTypes;

        /// <summary>
        /// List of item for the topic status combo box
        /// </summary>
        private List<SimpleItemVM> m_topicStatus;

        /// <summary>
        /// Dialog data for the topic manager.
        /// </summary>
        private CRevBcfManagerDialogData m_dialogData;

        /// <summary>
        /// Working path for images.
        /// </summary>
        private String m_imagePath;

        /// <summary>
        /// User name which will be added to each topic
        /// </summary>
        private String m_userName;

        /// <summary>
        /// List of file watchers for each image path
        /// </summary>
        private List<FileSystemWatcher> m_fileWatchers;

        /// <summary>
        /// flag to notify that the images files were modified
        /// </summary>
        private Boolean m_fileChanged;

        /// <summary>
        /// BCF project data, where get the data from the XML - and also save the data to the file
        /// </summary>
        private CBcfProject m_bcfProject;

        /// <summary>
        /// Section box transaction group, to remove section box changes
        /// </summary>
        private TransactionGroup m_3DSectionBoxTrGroup;

        /// <summary>
        /// Map for ifc guids and elements. Not set by default.
        /// </summary>
        private ElementIfcGuidMap m_ifcElements;

        /// <summary>
        /// Follows the dispose pattern: managed cleanup runs only when disposing is true. Both
        /// lists are created in init, so init must have run before Dispose. Watchers are disposed
        /// first, then each recorded temporary image path is passed to StaticUtils.deleteDiskFile.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                // Delete all temporary images
                foreach (FileSystemWatcher fileWatcher in m_fileWatchers)
                {
                    // The null-conditional call skips null entries in the watcher list.
                    fileWatcher?.Dispose();
                }

                foreach (String filePath in m_temporarilyCreatedImages)
                {
                    StaticUtils.deleteDiskFile(filePath);
                }
                // GC.KeepAlive(this) only keeps this instance reachable up to this point. It
                // appears throughout the class and changes no result.
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// Seals the base Dispose and routes it to the pattern method with true. SuppressFinalize
        /// then tells the runtime that no finalizer needs to run for this instance.
        /// </summary>
        public sealed override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Initialize the view model
        /// </summary>
        public  void init(UIDocument uiDoc, CRevBcfManagerDialogData data)
        {
            // Must run before any command, view or handler is used, since every list, collection
            // view and command is created here. Handlers such as canAddComment read topics without
            // a null check.
            m_dialogData = data;
            m_documentTitle = uiDoc.Document.Title;
            m_bcfProject = new CBcfProject();
            m_viewpoints = new Dictionary<Guid, CBcfvViewpoint>();
            m_images = new Dictionary<Guid, BitmapImage>();
            m_userName = data.author;
            m_fileChanged = false;
            m_temporarilyCreatedImages = new List<string>();
            m_fileWatchers = new List<FileSystemWatcher>();
            // Stays null until showElement, showSelectAllElementsInTopic or threeDSectionBox first
            // needs an IFC GUID lookup; the map built then is reused.
            m_ifcElements = null;
            this.editTopicCmd = new RelayCommand(this.editTopic);
            this.editCommentCmd = new RelayCommand(this.editComment);
            this.deleteCommentCmd = new RelayCommand(this.deleteComment);
            this.addCommentCmd = new RelayCommand(this.addComment, this.canAddComment);
        

            Action<Object> interruptAction = new Action<object>(this.ExecuteInterruptCommand);
            Predicate<Object> canInterrupt = new Predicate<object>(this.canAddViewPoint);

            // InterruptCommand takes canAddViewPoint as its can-execute test, so it is enabled
            // only while a topic is current.
            this.InterruptCommand = new RelayCommand(interruptAction, canInterrupt);

            this.saveCommentCmd = new RelayCommand(this.saveComment);
            this.cancelCommentCmd = new RelayCommand(cancelComment);
            this.addTopicCmd = new RelayCommand(this.addTopic);
            this.saveTopicCmd = new RelayCommand(this.saveTopic, this.canSaveTopic);
            this.cancelTopicCmd = new RelayCommand(this.cancelTopic);
            this.deleteTopicCmd = new RelayCommand(this.deleteTopic);
            this.showElementCmd = new RelayCommand(this.showElement);
            this.editPaintCmd = new RelayCommand(this.editInPaint, this.canEditInPaint);
            this.refreshImageCmd = new RelayCommand(this.refreshImage);
            this.deleteViewPointCmd = new RelayCommand(this.deleteViewPoint);
            this.linkOrUnlinkViewPointCmd = new RelayCommand(this.linkOrUnlinkViewPointToComment);
            this.settingsCmd = new RelayCommand(this.settings);
            this.clearCmd = new RelayCommand(this.clear);
            this.closeCmd = new RelayCommand(this.close);

            this.selectAllElementCmd = new RelayCommand(this.selectAllElements);
            this.updateClashesCmd = new RelayCommand(this.updateClashes);
            this.exportSelectedCmd = new RelayCommand(this.exportSelectedTopics);
            this.exportAllCmd = new RelayCommand(this.exportAllTopics);
            this.sectionBoxCmd = new RelayCommand(this.threeDSectionBox);

            exportSelected = new CRevBrowseEditAndButtonVM(String.Empty);
            this.exportSelected.BrowseAccepted += this.onSelectionSaveAsAccepted;
            exportAll = new CRevBrowseEditAndButtonVM(String.Empty);
            this.exportAll.BrowseAccepted += this.onSelectionSaveAsAccepted;
            if (this.selSetFileLoad == null)
            {
                this.selSetFileLoad = new CRevBrowseEditAndButtonVM(String.Empty);
            }
            this.selSetFileLoad.BrowseAccepted += this.onSelectionLoadAccepted;
            topicTypes = createTopicTypeList();
            topicStatus = createTopicStatusList();
            commentStatus = createCommentStatusList();
            // sortItems has no setter, so it is stored through SetPropertyValue. The
            // CurrentChanged subscription re-sorts the topics each time the user picks another
            // sort method.
            SetPropertyValue("sortItems", createSortItemList());
            // Add observer. Observer call back be called when the
            // selection is changed by the user
            this.sortItems.CurrentChanged += this.onSortSelectionChanged;

            // Topic items
            m_topicItems  = new List<CRevBcfTopicItemVM>();
            // Each collection view wraps its backing List directly. Code that edits a list must
            // call Refresh on the matching view, as forceClear and clearTopicSelection do.
            CRevMultiSelListCollectionView<CRevBcfTopicItemVM> collView1 = new CRevMultiSelListCollectionView<CRevBcfTopicItemVM>(m_topicItems);
            collView1.SelectionChanged += this.onTopicSelectionChanged;
            this.topics = collView1;

            // Comment items
            m_commentItems = new List<CRevBcfCommentItemVM>();
            ListCollectionView listView2 = new ListCollectionView(m_commentItems);
            SetPropertyValue("comments", listView2);
            this.comments.CurrentChanged += this.onCommentSelectionChanged;

            // Components items
            m_components = new List<SimpleItemVM>();
            ListCollectionView collView3 = new ListCollectionView(m_components);
            this.components = collView3;

            // Viewpoints
            m_viewPointItems = new List<SimpleItemVM>();
            ListCollectionView collView4 = new ListCollectionView(m_viewPointItems);
            this.viewPoints = collView4;
            this.viewPoints.CurrentChanged += this.onViewPointSelectionChanged;

            // Initial states
            this.isEditMode = false;
            this.isCommentListEditMode = false;
            this.isTopicListEditMode = false;

            // Report type sets the flags and start tab. Clash gives isClashReport and tab 1.
            // Common external gives isExternalReport, copies the header and info messages, and
            // uses tab 1. Any other type clears both flags and uses tab 0.
            if (data.externalCommandData.reportType == BcfReportType.clash)
            {
                this.isClashReport = true;
                this.selectedTab = 1;
            }
            else if (data.externalCommandData.reportType == BcfReportType.commonExternal)
            {
                this.isClashReport = false;
                this.isExternalReport = true;
                this.externalHeaderMessage = data.externalCommandData.externalHeaderMessage;
                this.externalInfoMessage = data.externalCommandData.externalInfoMessage;
                this.selectedTab = 1;
            }
            else
            {
                this.isClashReport = false;
                this.isExternalReport = false;
                this.selectedTab = 0;
            }
            this.exportSettingsDlg = new CRevBcfExportSettingsVM();
        }

        /// <summary>
        /// Get the BCF project data
        /// </summary>
        public CBcfProject bcfProject()
        {
            // Returns the instance the lists are filled from, so changes made through it appear
            // once the lists are rebuilt and refreshed.
            return m_bcfProject;
        }

        /// <summary>
        /// Import the last project from the local app data
        /// </summary>
        public void importLastUsedProject()
        {
            String pathToLocalAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Builds the path with plain concatenation: the local application data folder, a fixed
            // vendor and product folder, the version folder from CRevMCEnvironmentManager, and
            // sm_lastBcfReportFileName. importProject then loads whatever that fixed file holds.
            String filePath = pathToLocalAppData + "\\Welvidor Oy\\BelviLix-RS\\" + CRevMCEnvironmentManager.versionFolderName() + "\\" + sm_lastBcfReportFileName;
            importProject(filePath);
        }

        /// <summary>
        /// Open the save as dialog to export all topics to a BCF file.
        /// </summary>
        public void exportWithSaveAs()
        {
            // Sets only the BCF filter on the all-topics browser and opens it. The export itself
            // happens in onSelectionSaveAsAccepted once the user accepts a path.
            exportAll.FileFilter = Welvidor.BelviLix.CRevString.localStr(67046, "bcf files (.bcfzip)|*.bcfzip");
            exportAll.ForceOpenBrowseEditWindow();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Clear all view data
        /// </summary>
        public void forceClear()
        {
            // Empties each backing list and refreshes its view so the rows disappear. It also
            // removes all topics from m_bcfProject and clears the viewpoint and screenshot caches.
            // Unlike clearTopicSelection, this discards the data, not only the selection.
            this.m_topicItems.Clear();
            this.topics.Refresh();
            this.m_commentItems.Clear();
            this.comments.Refresh();
            this.m_components.Clear();
            this.components.Refresh();
            m_bcfProject.topics.Clear();
            this.image = null;
            this.m_viewPointItems.Clear();
            this.viewPoints.Refresh();
            this.m_viewpoints.Clear();
            this.m_images.Clear();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// check if the user has added any topics
        /// </summary>
        public Boolean hasTopics()
        {
            // Counts m_topicItems, which still holds solved clashes hidden by
            // updateTopicVisibility, because hiding only sets IsVisible.
            if (m_topicItems.Count > 0)
            {
                GC.KeepAlive(this);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Update the clash counts
        /// </summary>
        public void updateClashCounts()
        {
            // Matches the localized status and type labels from CRevString.localStr, so a topic is
            // counted only if its text equals the label in the current language. Status and type
            // are counted separately. Example: topics (Solved, Hard clash), (New clash, Soft
            // clash) and (any other status, Hard clash) give solved 1, new 1, hard 2 and soft 1.
            if (!isClashReport)
            {
                return;
            }
            CRevBcfTopicItemVM item = null;
            Int32 solvedCount = 0;
            Int32 newCount = 0;
            Int32 hardCount = 0;
            Int32 softCount = 0;
            foreach (CRevBcfTopicItemVM item_ in topics)
            {
                item = item_;
                if (item.TopicStatus == Welvidor.BelviLix.CRevString.localStr(67006, "Solved"))
                {
                    solvedCount++;
                }
                else if (item.TopicStatus == Welvidor.BelviLix.CRevString.localStr(67004, "New clash"))
                {
                    newCount++;
                }
                if (item.TopicType == Welvidor.BelviLix.CRevString.localStr(67010, "Soft clash"))
                {
                    softCount++;
                }
                else if (item.TopicType == Welvidor.BelviLix.CRevString.localStr(67008, "Hard clash"))
                {
                    hardCount++;
                }

            }
            // The four totals are written after the loop, so each bound counter changes once per
            // call.
            hardClashCount = hardCount;
            softClashCount = softCount;
            newClashCount = newCount;
            solvedClashCount = solvedCount;
        }

        /// <summary>
        /// Convert the system bitmap to system media bitmap image.
        /// </summary>
        public static BitmapImage convertToBitmapImage(Bitmap bitmap)
        {
            // Encodes the GDI+ bitmap as PNG into a memory stream and decodes that stream into a
            // WPF BitmapImage.
            BitmapImage bitmapImage = null;
            // Create new image for the WPF window
            bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            using (MemoryStream memory = new MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Png);
                // Save leaves the stream position at the end, so the stream is rewound before WPF
                // reads it.
                memory.Seek(0, SeekOrigin.Begin);
                bitmapImage.StreamSource = memory;
                // OnLoad makes EndInit read the whole stream at once. Otherwise the image would
                // read from the stream later, after the using block has disposed it.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
            }
            return bitmapImage;
        }

        /// <summary>
        /// check if the ok button is enabled
        /// </summary>
        protected Boolean canOkClickedExecute(object dmy)
        {
            if (!this.InUse)
            {
                return false; // don't show a command button before data is not initialized
            }
            return true;
        }

        /// <summary>
        /// check if the we can add the comment.
        /// </summary>
        protected Boolean canAddComment(object dmy)
        {
            // The checks run in order: InUse, a non-empty topic list, then a current topic. The
            // first check that fails disables the add-comment command.
            if (!this.InUse)
            {
                return false; // don't show a command button before data is not initialized
            }
            if (this.topics.Count == 0)
            {
                GC.KeepAlive(this);
                return false;
            }
            if (this.topics.CurrentItem == null)
            {
                GC.KeepAlive(this);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check if the view point can be added
        /// </summary>
        protected Boolean canAddViewPoint(object dmy)
        {
            // Does not check InUse, but returns false for a null topics view, so querying it
            // before init does not throw.
            if (this.topics == null)
            {
                return false;
            }
            if (this.topics.Count == 0)
            {
                GC.KeepAlive(this);
                return false;
            }
            if (this.topics.CurrentItem == null)
            {
                GC.KeepAlive(this);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check if the current topic can be saved
        /// </summary>
        protected Boolean canSaveTopic(Object obj)
        {
            if (!this.InUse)
            {
                return false; // don't show a command button before data is not initialized
            }
            // The command parameter should be the topic item being edited. A null parameter
            // disables Save, and any other type would make the cast throw. A null or empty title
            // also keeps Save disabled.
            if (obj == null)
            {
                return false;
            }
            CRevBcfTopicItemVM item = (CRevBcfTopicItemVM)obj;
            if (String.IsNullOrEmpty(item.Title))
            {
                GC.KeepAlive(this);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check if the we can export the data.
        /// </summary>
        protected Boolean canExport(Object obj)
        {
            if (!this.InUse)
            {
                return false; // don't show a command button before data is not initialized
            }
            // Export needs InUse and at least one topic; no topic has to be selected.
            if (this.topics.Count == 0)
            {
                GC.KeepAlive(this);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check if the image editing can be done
        /// </summary>
        protected Boolean canEditInPaint(object buttonObj)
        {
            if (!this.InUse)
            {
                return false; // don't show a command button before data is not initialized
            }
            // Editing needs a current screenshot. image stays null until a viewpoint with a cached
            // image is selected.
            if (this.image == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Zooms the view to the element behind one component row. The element is looked up by
        /// authoring-tool id first. If that fails and the row has an IFC GUID, the IFC map is used
        /// instead. An element from a document other than doc.Document is ignored, and nothing
        /// changes in the view.
        /// </summary>
        protected void showElement(UIDocument doc, CRevBcfComponentItemVM item)
        {
            if (!checkDocuments(doc))
            {
                return;
            }
            if (item == null)
            {
                return;
            }
            Element element = null;
            element = CRevBcfManagerDialogData.getElement(doc.Document, ObjectId.Parse(item.AuthoringToolId));

            if (element == null)
            {
                String ifcGuid = item.IfcGuid;
                if (String.IsNullOrEmpty(ifcGuid))
                {
                    GC.KeepAlive(this);
                    return;
                }
                if (m_ifcElements == null)
                {
                    // The map is built from doc.Document on first use and cached in m_ifcElements.
                    // Later calls reuse it even when they pass a different UIDocument.
                    m_ifcElements = new ElementIfcGuidMap(doc.Document);
                }
                element = m_ifcElements.GetElement(ifcGuid);
            }

            if (element == null)
            {
                GC.KeepAlive(this);
                return;
            }
            if (!element.Document.Equals(doc.Document))
            {
                GC.KeepAlive(this);
                return;
            }
            // The selection is cleared and any temporary hide or isolate is turned off before
            // zooming, so an earlier isolation cannot hide the element. Isolation is applied again
            // afterwards when isIsolateMode is on.
            doc.Selection.ClearSelection();
            if (doc.ActiveView.IsTemporaryHideIsolateActive())
            {
                CRevView.disableIsolateMode(doc.ActiveView, true);
            }

            CRevZoomManager.showElements(doc, element, true);
            if (isIsolateMode)
            {
                CRevView.isolateSelectedElements(doc.ActiveView, true);
            }
            UIView uiView = CRevView.activeView(doc.Document).uiView(doc);
            if (uiView != null)
            {
                uiView.Zoom(1.0);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Called when an image file has been modified
        /// </summary>
        protected void OnImageChanged(object source, FileSystemEventArgs e)
        {
            // Only sets m_fileChanged. FileSystemWatcher raises this event on a thread-pool
            // thread, and the handler touches no UI-bound state.
            m_fileChanged = true;
        }

        /// <summary>
        /// Select all the elements in the 3d view
        /// </summary>
        protected void selectAllElements(UIDocument doc)
        {
            // Shows every element referenced by any viewpoint of the current topic, not only those
            // of the selected viewpoint.
            if (!checkDocuments(doc))
            {
                return;
            }
            showSelectAllElementsInTopic(doc, true);
        }

        /// <summary>
        /// Collects element ids from all rows in m_viewPointItems, skipping rows with an empty id
        /// or without cached viewpoint data. Authoring-tool matches are kept only when they belong
        /// to uiDoc's document, while IFC GUID matches are added without that check. The
        /// showElement parameter hides the method of the same name. When it is false, no zoom
        /// happens and only isolation is reapplied.
        /// </summary>
        protected void showSelectAllElementsInTopic(UIDocument uiDoc, Boolean showElement)
        {
            List<ElementId> ids = new List<ElementId>();

            foreach (SimpleItemVM item in m_viewPointItems)
            {
                if (item.UniqueId == Guid.Empty)
                {
                    continue;
                }
                Guid guid = item.UniqueId;
                CBcfvViewpoint viewPointFileData;
                if (!m_viewpoints.TryGetValue(guid, out viewPointFileData))
                {
                    continue;
                }

                if (viewPointFileData != null)
                {
                    Element element = null;
                    ElementId elementId = null;
                    foreach (CBcfvComponent component in viewPointFileData.components)
                    {
                        element = CRevBcfManagerDialogData.getElement(uiDoc.Document, ObjectId.Parse(component.authoringToolId));
                        if (element != null)
                        {
                            if (element.Document.Equals(uiDoc.Document))
                            {
                                ids.Add(element.Id);
                            }
                        }
                        else
                        {
                            if (m_ifcElements == null)
                            {
                                m_ifcElements = new ElementIfcGuidMap(uiDoc.Document);
                            }

                            elementId = m_ifcElements.GetElementId(component.ifcGuid);
                            if (elementId != null)
                            {
                                ids.Add(elementId);
                            }
                        }

                    }
                }
            }
            // With no ids found, the view is left exactly as it was, including any active
            // isolation.
            if (ids.Count == 0)
            {
                GC.KeepAlive(this);
                return;
            }
            // Temporary isolation is removed before showing the collected elements.
            // isolateSelectedElements then applies it again when isolate mode is on.
            if (uiDoc.Document.ActiveView.IsTemporaryHideIsolateActive())
            {
                CRevView.disableIsolateMode(uiDoc.ActiveView, true);
            }

            if (showElement == true)
            {
                CRevZoomManager.showElements(uiDoc, ids, true);
            }

            if (isIsolateMode)
            {
                CRevView.isolateSelectedElements(uiDoc.ActiveView, true);
            }

            UIView uiView = CRevView.activeView(uiDoc.Document).uiView(uiDoc);
            if (uiView != null)
            {
                uiView.Zoom(1.0);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Runs only for clash reports. A topic is hidden only when hideSolvedClashes is on and its
        /// status equals the localized Solved label; every other topic is made visible again.
        /// Hiding a selected topic clears the selection first, so the detail panes stop showing it.
        /// </summary>
        protected void updateTopicVisibility(CRevBcfTopicItemVM topicItem)
        {
            if (!isClashReport)
            {
                return;
            }

            if (hideSolvedClashes && topicItem.TopicStatus == Welvidor.BelviLix.CRevString.localStr(67006, "Solved"))
            {
                topicItem.IsVisible = false;
                if (topicItem.IsSelected == true)
                {
                    clearTopicSelection(topicItem);
                }
            }
            else
            {
                topicItem.IsVisible = true;
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Applies the per-topic rule to each topic, then refreshes the view once at the end
        /// instead of once per item.
        /// </summary>
        protected void updateTopicVisibility()
        {
            if (!isClashReport)
            {
                return;
            }
            CRevBcfTopicItemVM item = null;
            foreach (CRevBcfTopicItemVM item_ in topics)
            {
                item = item_;
                updateTopicVisibility(item);
            }
            topics.Refresh();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Clear all topic selection
        /// </summary>
        protected void clearTopicSelection(CRevBcfTopicItemVM topicItem)
        {
            // Clear the current selection
            topics.MoveCurrentTo(null);
            // MoveCurrentTo(null) leaves the view with no current item, and the item's own
            // IsSelected flag is cleared separately. The comment, viewpoint and component lists
            // and the screenshot are then emptied. The topic data in m_bcfProject is left
            // unchanged.
            topicItem.IsSelected = false;
            m_commentItems.Clear();
            comments.Refresh();
            m_viewPointItems.Clear();
            viewPoints.Refresh();
            m_components.Clear();
            components.Refresh();
            image = null;
        }

        /// <summary>
        /// Removes the current viewpoint from the current topic. It asks for confirmation, then
        /// requires a current viewpoint with a non-empty id and a current topic. It finds both in
        /// m_bcfProject and drops the viewpoint from the topic data and from m_viewpoints. Finally
        /// it unlinks comments that pointed to it, renumbers the rows and reloads the new current
        /// viewpoint.
        /// </summary>
        protected void deleteViewPoint(object buttonObj)
        {
            // The flag is set and then cleared at once. The answer is read from
            // cancelWarningResult, and only No cancels.
            confirmViewPointRemove = true;
            confirmViewPointRemove = false;

            if (cancelWarningResult == System.Windows.MessageBoxResult.No)
            {
                return;
            }

            if (this.viewPoints.CurrentItem == null)
            {
                GC.KeepAlive(this);
                return;
            }
            SimpleItemVM viewPointItem = (SimpleItemVM)this.viewPoints.CurrentItem;
            if (viewPointItem.UniqueId == Guid.Empty)
            {
                GC.KeepAlive(this);
                return;
            }
            if (this.topics.CurrentItem == null)
            {
                GC.KeepAlive(this);
                return;
            }
            if (m_bcfProject == null)
            {
                return;
            }
            CRevBcfTopicItemVM topicItem = (CRevBcfTopicItemVM)this.topics.CurrentItem;

            Guid topicId = topicItem.UniqueId;
            CBcfTopic topicFileData = m_bcfProject.findTopic(topicId);

            if (topicFileData != null)
            {
                Guid viewPointId = viewPointItem.UniqueId;
                CBcfViewpoint viewPointFileData = topicFileData.findViewPoint(viewPointId);
                if (viewPointFileData != null)
                {
                    topicFileData.viewpoints.Remove(viewPointFileData);

                    Guid guid = viewPointFileData.id;
                    m_viewpoints.Remove(guid);

                    // Also remove link from the comment to the viewpoint
                    foreach (CRevBcfCommentItemVM commentItem in comments)
                    {
                        // Only comments in the comments view are checked. A comment linked to the
                        // deleted viewpoint loses both its stored link and its thumbnail.
                        Guid commentId = commentItem.UniqueId;
                        CBcfComment commentFileData = topicFileData.findComment(commentId);
                        if (commentFileData != null)
                        {
                            if (commentFileData.viewpoint != null)
                            {
                                Guid todelete = viewPointFileData.id;
                                if ((Guid)commentFileData.viewpoint == todelete)
                                {
                                    commentFileData.viewpoint = null;
                                    commentItem.BitmapImage = null;
                                }
                            }
                        }
                    }
                    image = null;
                    // Update the order text
                    this.viewPoints.Remove(viewPointItem);
                    // Remove on the collection view also removes the row from m_viewPointItems.
                    // Text1 is then renumbered from 1 in view order; for example, deleting row 2
                    // of rows 1, 2, 3 relabels the old row 3 as 2.
                    Int32 counter = 1;
                    foreach (SimpleItemVM item in this.viewPoints)
                    {
                        item.Text1 = (counter++).ToString();
                    }
                    viewPoints.Refresh();
                    m_components.Clear();
                    components.Refresh();

                    // If a viewpoint is still current after the removal, updateViewPoint reloads
                    // it through the task manager using its id.
                    if (viewPoints.Count > 0 && viewPoints.CurrentItem != null)
                    {
                        SimpleItemVM viewPointItem2 = (SimpleItemVM)viewPoints.CurrentItem;
                        if (viewPointItem2.UniqueId != Guid.Empty)
                        {
                            GenericTask<Guid> task2 = new GenericTask<Guid>(viewPointItem2.UniqueId, updateViewPoint);
                            GalbeFenModule.activeAddIn.taskManager.ExecuteTask(task2);
                        }
                    }
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Get the active view camera data
        /// </summary>
        protected CBcfvOrthogonalCamera getCameraSettings(UIDocument uiDoc)
        {
            // Returns null unless the active view is a non-perspective View3D with an orientation
            // and readable zoom corners, so a perspective view yields no camera.
            View activeView = uiDoc.Document.ActiveView;
            View3D view = activeView as View3D;
            if (view != null)
            {
                if (view.IsPerspective == false)
                {
                    ViewOrientation3D orientation = view.GetOrientation();
                    if (orientation != null)
                    {
                        UIView uiView = CRevView.activeView(uiDoc.Document).uiView(uiDoc);
                        XYZ topLeft = null;
                        XYZ bottomRight = null;
                        if (!CRevView.getZoomCorners(uiView, ref topLeft, ref bottomRight))
                        {
                            GC.KeepAlive(this); 
                            return null;
                        }

                        // Corners and directions go through the inverse of the active project
                        // location transform. The camera is therefore stored in that location's
                        // coordinates, not relative to Revit's internal origin.
                        Transform transform = uiDoc.Document.ActiveProjectLocation.GetTransform();
                        XYZ pt1 = transform.Inverse.OfPoint(bottomRight);
                        XYZ pt2 = transform.Inverse.OfPoint(topLeft);
                        // The camera position is the midpoint of the two corners, converted from
                        // internal units to meters. The direction and up vectors are only
                        // transformed as vectors and carry no unit conversion.
                        Double CenterX = (pt1.X + pt2.X) / 2;
                        Double CenterY = (pt1.Y + pt2.Y) / 2;
                        Double CenterZ = (pt1.Z + pt2.Z) / 2;
                        XYZ center = new XYZ(CenterX, CenterY, CenterZ);
                        CBcfvOrthogonalCamera data = new CBcfvOrthogonalCamera();
                        data.direction = transform.Inverse.OfVector(orientation.ForwardDirection);
                        data.upVector = transform.Inverse.OfVector(orientation.UpDirection);
                        data.viewpoint = new XYZ(
                            UnitUtils.ConvertFromInternalUnits(center.X, UnitTypeId.Meters),
                            UnitUtils.ConvertFromInternalUnits(center.Y, UnitTypeId.Meters),
                            UnitUtils.ConvertFromInternalUnits(center.Z, UnitTypeId.Meters));
                        // length is half the corner diagonal, and a is the diagonal's angle to the
                        // view's right direction, so length * sin(a) is half the visible height.
                        // Example: corners 20 ft apart across and 10 ft apart vertically give a
                        // diagonal of about 22.36 ft, so length is about 11.18 and sin(a) about
                        // 0.447. That makes about 5 ft, stored as about 1.524 m.
                        XYZ vec1 = pt1.Subtract(pt2);
                        Double length = pt1.DistanceTo(pt2) / 2;
                        Double a = vec1.AngleTo(transform.Inverse.OfVector(view.RightDirection));
                        Double viewToWorldScale = UnitUtils.ConvertFromInternalUnits(length * Math.Sin(a), UnitTypeId.Meters);
                        data.viewToWorldScale = viewToWorldScale;
                        GC.KeepAlive(this);
                        return data;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Toggles the link between the current comment and the current viewpoint. If the comment
        /// already has a viewpoint, the link and the thumbnail are removed and the method returns
        /// without linking anything. Otherwise the comment is linked to the selected viewpoint,
        /// provided the topic contains that viewpoint.
        /// </summary>
        protected void linkOrUnlinkViewPointToComment(object buttonObj)
        {
            if (this.topics.CurrentItem == null)
            {
                GC.KeepAlive(this);
                return;
            }
            if (this.comments.CurrentItem == null)
            {
                GC.KeepAlive(this);
                return;
            }
            if (this.viewPoints.CurrentItem == null)
            {
                GC.KeepAlive(this);
                return;
            }
            if (m_bcfProject == null)
            {
                return;
            }
            CRevBcfTopicItemVM topicItem = (CRevBcfTopicItemVM)this.topics.CurrentItem;

            Guid topicId = topicItem.UniqueId;
            CBcfTopic topicFileData = m_bcfProject.findTopic(topicId);
            if (topicFileData == null)
            {
                GC.KeepAlive(this);
                return;
            }

            if (this.comments.CurrentItem == null)
            {
                GC.KeepAlive(this);
                return;
            }
            CRevBcfCommentItemVM commentItem = (CRevBcfCommentItemVM)comments.CurrentItem;

            Guid commentId = commentItem.UniqueId;
            CBcfComment commentFileData = topicFileData.findComment(commentId);
            if (commentFileData != null)
            {
                if (commentFileData.viewpoint != null)
                {
                    if (commentFileData.viewpoint != (object)Guid.Empty)
                    {
                        // remove the view point
                        commentFileData.viewpoint = null;
                        commentItem.BitmapImage = null;
                        return;
                    }
                }

                SimpleItemVM viewPointItem = (SimpleItemVM)viewPoints.CurrentItem;
                Guid viewPointId = viewPointItem.UniqueId;
                CBcfViewpoint viewPointFileData = topicFileData.findViewPoint(viewPointId);
                if (viewPointFileData != null)
                {
                    Guid guid = viewPointItem.UniqueId;
                    commentFileData.viewpoint = guid;
                    BitmapImage image = null;
                    // The thumbnail comes from m_images, keyed by viewpoint id. If no screenshot
                    // is cached, the link is still stored but the comment shows no image.
                    if (m_images.TryGetValue((Guid)commentFileData.viewpoint, out image))
                    {
                        commentItem.BitmapImage = image;
                    }
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Export the topic data outside the save as dialog
        /// </summary>
        protected void exportProject(UIDocument doc, CRevBcfExportData exportData)
        {
            if (!checkDocuments(doc))
            {
                return;
            }
            // The write itself is delegated to m_dialogData with the given export settings, and
            // only after checkDocuments accepts the document.
            m_dialogData.exportProject(doc.Document, exportData);

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Run the settings task
        /// </summary>
        protected void settings(object buttonObj)
        {
            // Button handler: queues a settings overload as an ActionTask on the add-in task
            // manager instead of running it here.
            ActionTask task = new ActionTask(this.settings);
            GalbeFenModule.activeAddIn.taskManager.ExecuteTask(task);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Save the setting to the extensible storage
        /// </summary>
        protected void saveSettings(UIDocument doc)
        {
            // Writes the dialog settings into the document's extensible storage through
            // m_dialogData.
            m_dialogData.saveSettingsExtensibleStorage(doc.Document);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Does nothing while no project exists; otherwise it queues the updateClashes overload on
        /// the task manager.
        /// </summary>
        protected void updateClashes(object buttonObj)
        {
            if (m_bcfProject == null)
            {
                return;
            }
            ActionTask task = new ActionTask(updateClashes);
            GalbeFenModule.activeAddIn.taskManager.ExecuteTask(task);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Opens the export settings with the document's language applied, then sets the all-topics
        /// browser's filter and title by report type. Excel exports run at once with an empty path
        /// and true. Every other type opens the save-as browser, and the export finishes in
        /// onSelectionSaveAsAccepted. The language is restored before the using block ends.
        /// </summary>
        protected void exportAllTopics(UIDocument uiDoc)
        {
            using (CRevMCEnvironmentManager mcEnvironment = new CRevMCEnvironmentManager(uiDoc.Document))
            {
                mcEnvironment.setLanguage();
                exportSettingsDlg.IsOpen = true;
                // Only a DialogResult of 1 continues; any other result exports nothing and just
                // restores the language.
                if (exportSettingsDlg.DialogResult == 1)
                {
                    if (exportSettingsDlg.reportType == (Int32)CRevBcfExportReportType.spreadsheet)
                    {
                        exportAll.FileFilter = Welvidor.BelviLix.CRevString.localStr(67047, "xlsx files (.xlsx)|*.xlsx");
                        exportAll.Title = Welvidor.BelviLix.CRevString.localStr(67068, "Save all topics to spread sheet file");
                    }
                    else if (exportSettingsDlg.reportType == (Int32)CRevBcfExportReportType.pdf)
                    {
                        exportAll.FileFilter = Welvidor.BelviLix.CRevString.localStr(67048, "pdf files (.pdf)|*.pdf");
                        exportAll.Title = Welvidor.BelviLix.CRevString.localStr(67066, "Save all topics to PDF file");
                    }
                    else if (exportSettingsDlg.reportType == (Int32)CRevBcfExportReportType.bcf)
                    {
                        exportAll.FileFilter = Welvidor.BelviLix.CRevString.localStr(67046, "bcf files (.bcfzip)|*.bcfzip");
                        exportAll.Title = Welvidor.BelviLix.CRevString.localStr(67064, "Save all topics to BCF file");
                    }

                    if (exportSettingsDlg.reportType == (Int32)CRevBcfExportReportType.excel)
                    {
                        this.exportProject(String.Empty, true, CRevBcfExportReportType.excel);

                    }
                    else
                    {
                        exportAll.ForceOpenBrowseEditWindow();
                    }
                }
                mcEnvironment.restoreLanguage();
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Export all topics out of save as dialog
        /// </summary>
        protected void exportAllTopics(object buttonObj)
        {
            // Button handler: queues the UIDocument overload of exportAllTopics on the task
            // manager.
            ActionTask task = new ActionTask(this.exportAllTopics);
            GalbeFenModule.activeAddIn.taskManager.ExecuteTask(task);
            GC.KeepAlive(this);
        }


        /// <summary>
        /// Same flow as exportAllTopics, but it sets the filter and title on the selected-topics
        /// browser. For Excel it passes false where exportAllTopics passes true.
        /// </summary>
        protected void exportSelectedTopics(UIDocument uiDoc)
        {
            using (CRevMCEnvironmentManager mcEnvironment = new CRevMCEnvironmentManager(uiDoc.Document))
            {
                mcEnvironment.setLanguage();
                exportSettingsDlg.IsOpen = true;
                if (exportSettingsDlg.DialogResult == 1)
                {
                    if (exportSettingsDlg.reportType == (Int32)CRevBcfExportReportType.spreadsheet)
                    {
                        exportSelected.FileFilter = Welvidor.BelviLix.CRevString.localStr(67047, "xlsx files (.xlsx)|*.xlsx");
                        exportSelected.Title = Welvidor.BelviLix.CRevString.localStr(67062, "Save selected topics to spreadsheet file");
                    }
                    else if (exportSettingsDlg.reportType == (Int32)CRevBcfExportReportType.pdf)
                    {
                        exportSelected.FileFilter = Welvidor.BelviLix.CRevString.localStr(67048, "pdf files (.pdf)|*.pdf");
                        exportSelected.Title = Welvidor.BelviLix.CRevString.localStr(67060, "Save selected topics to PDF file");
                    }
                    else if (exportSettingsDlg.reportType == (Int32)CRevBcfExportReportType.bcf)
                    {
                        exportSelected.FileFilter = Welvidor.BelviLix.CRevString.localStr(67046, "bcf files (.bcfzip)|*.bcfzip");
                        exportSelected.Title = Welvidor.BelviLix.CRevString.localStr(67058, "Save selected topics to BCF file");
                    }
                    if (exportSettingsDlg.reportType == (Int32)CRevBcfExportReportType.excel)
                    {
                        this.exportProject(String.Empty, false, CRevBcfExportReportType.excel);
                    }
                    else
                    {
                        exportSelected.ForceOpenBrowseEditWindow();
                    }
                }
                mcEnvironment.restoreLanguage();
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Export the selected topics. Open the save as dialog
        /// </summary>
        protected void exportSelectedTopics(object buttonObj)
        {
            // Button handler: queues the UIDocument overload of exportSelectedTopics on the task
            // manager.
            ActionTask task = new ActionTask(this.exportSelectedTopics);
            GalbeFenModule.activeAddIn.taskManager.ExecuteTask(task);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Builds a section box around the elements of all viewpoints listed for the current topic.
        /// The elements list feeds the box and holds authoring-tool matches from any document plus
        /// IFC GUID matches. The ids list holds only authoring-tool matches in this document and
        /// becomes the new selection. With no elements, the method returns before any transaction
        /// starts.
        /// </summary>
        protected void threeDSectionBox(UIDocument uiDoc)
        {
            List<Element> elements = new List<Element>();
            List<ElementId> ids = new List<ElementId>();
            CBcfvViewpoint viewPointFileData = null;
            
            foreach (SimpleItemVM item in m_viewPointItems)
            {
                if (item.UniqueId == Guid.Empty)
                {
                    continue;
                }
                Guid guid = item.UniqueId;
                if (!m_viewpoints.TryGetValue(guid, out viewPointFileData))
                {
                    continue;
                }

                if (viewPointFileData != null)
                {
                    Element element = null;
                    Element ifcElement = null;
                    foreach (CBcfvComponent component in viewPointFileData.components)
                    {
                        element = CRevBcfManagerDialogData.getElement(uiDoc.Document, ObjectId.Parse(component.authoringToolId));
                        if (element != null)
                        {
                            if (element.Document.Equals(uiDoc.Document))
                            {
                                ids.Add(element.Id);
                            }
                            elements.Add(element);
                        }
                        else
                        {
                            if (m_ifcElements == null)
                            {
                                m_ifcElements = new ElementIfcGuidMap(uiDoc.Document);
                            }

                            ifcElement = m_ifcElements.GetElement(component.ifcGuid);
                            if (ifcElement != null)
                            {
                                elements.Add(ifcElement);
                            }
                        }
                    }
                }
            }
            if (elements.Count == 0)
            {
                GC.KeepAlive(this);
                return;
            }

            // All changes run in one transaction group. If requestSettings returns null the group
            // is rolled back; otherwise Assimilate merges the work into a single undo step.
            using (TransactionGroup trGroup = new TransactionGroup(uiDoc.Document, CRevString.localStr(56902, "3D section box")))
            {
                trGroup.Start();
                CRev3DSectionBox sectionBox = new CRev3DSectionBox(uiDoc.Document);
                CRev3DSectionBoxDialogData dialogData = sectionBox.requestSettings();
                if (dialogData == null)
                {
                    GC.KeepAlive(this);
                    trGroup.RollBack();
                    return;
                }

                bool ret = sectionBox.createSectionBox(elements, dialogData);
                uiDoc.Selection.ClearSelection();
                uiDoc.Selection.SetElementIds(ids);
                trGroup.Assimilate();
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Creates 3D section box when the user clicks the button
        /// </summary>
        protected void threeDSectionBox(object obj)
        {
            // Button handler: queues the UIDocument overload of threeDSectionBox on the task
            // manager.
            ActionTask task = new ActionTask(threeDSectionBox);
            GalbeFenModule.activeAddIn.taskManager.ExecuteTask(task);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Searches the topics view in order by UniqueId and returns the first match, or null when
        /// no topic has that id.
        /// </summary>
        protected CRevBcfTopicItemVM findTopicItem(Guid id)
        {
            CRevBcfTopicItemVM item;
            foreach (CRevBcfTopicItemVM item_ in topics)
            {
                item = item_;
                if (item.UniqueId == id)
                {
                    GC.KeepAlive(this); 
                    return item;
                }
            }
            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Fill component item list based on view point data
        /// </summary>
        protected void fillComponentItemList(UIDocument uiDoc, CBcfvViewpoint viewPointFileData)
        {
            // Rebuilds m_components from one viewpoint. A component found by authoring-tool id
            // gets its name, category, element id and IFC GUID, and its magnifier is hidden when
            // the element is in another document. Any other component shows its IFC GUID as the
            // name, since no IFC map lookup is done here. The list is emptied before the null
            // check, so a null viewpoint leaves it empty.
            CRevBcfComponentItemVM componentItem = null;
            CBcfvComponent component = null;
            Element element = null;

            m_components.Clear();

            if (viewPointFileData == null)
            {
                GC.KeepAlive(this);
                return;
            }
            foreach (CBcfvComponent component_ in viewPointFileData.components)
            {
                component = component_;

                componentItem = new CRevBcfComponentItemVM();
                componentItem.ShowMagnifier = true;
                element = CRevBcfManagerDialogData.getElement(uiDoc.Document, ObjectId.Parse(component.authoringToolId));
                if (element != null)
                {
                    componentItem.Name = element.Name;
                    componentItem.CategoryName = element.Category.Name;
                    componentItem.AuthoringToolId = component.authoringToolId;
                    // ElemId.GetValue returns the element id as a long, which is turned into text
                    // for display.
                    long value = ElemId.GetValue(element.Id);
                    componentItem.ElementId = value.ToString();
                    componentItem.IfcGuid = component.ifcGuid;

                    if (!element.Document.Equals(uiDoc.Document))
                    {
                        componentItem.ShowMagnifier = false;
                    }
                }
                else
                {
                    componentItem.Name = component.ifcGuid;
                    componentItem.IfcGuid = component.ifcGuid;
                }
                m_components.Add(componentItem);
            }
            components.Refresh();
            GC.KeepAlive(this);
            return;
        }

        /// <summary>
        /// Update the selected viewpoint camera view
        /// </summary>
        protected void onViewPointSelectionChanged(object sender, System.EventArgs args)
        {
            // Returns without change when not InUse, when there is no current viewpoint, when its
            // id is empty, when no topic is current or when the topic is missing from the project.
            // Otherwise it shows the cached screenshot and queues updateViewPoint. If no
            // screenshot is cached, the previous image stays on screen.
            if (!this.InUse)
            {
                return;
            }
            if (this.viewPoints.CurrentItem == null)
            {
                GC.KeepAlive(this);
                return;
            }
            SimpleItemVM item = (SimpleItemVM)this.viewPoints.CurrentItem;
            if (item.UniqueId == Guid.Empty)
            {
                GC.KeepAlive(this);
                return;
            }
            if (this.topics.CurrentItem == null)
            {
                GC.KeepAlive(this);
                return;
            }
            if (m_bcfProject == null)
            {
                return;
            }

            CRevBcfTopicItemVM topicItem = (CRevBcfTopicItemVM)this.topics.CurrentItem;
            Guid topicId = topicItem.UniqueId;
            CBcfTopic topicFileData = m_bcfProject.findTopic(topicId);
            if (topicFileData == null)
            {
                GC.KeepAlive(this);
                return;
            }

            BitmapImage image = null;
            Guid guid = item.UniqueId;
            if (m_images.TryGetValue(guid, out image))
            {
                this.image = image;
            }

            GenericTask<Guid> task = new GenericTask<Guid>(item.UniqueId, updateViewPoint);
            GalbeFenModule.activeAddIn.taskManager.ExecuteTask(task);
        }

        protected void onSortSelectionChanged(object sender, System.EventArgs args)
        {
            // Ignored until InUse is true; after that, each new sort choice re-sorts the topic
            // list.
            if (!this.InUse)
            {
                return;
            }
            sortTopics();

        }

        /// <summary>
        /// Refresh comment and viewpoint list based on the topic item
        /// </summary>
        protected void refreshCommentAndViewpointList(UIDocument uiDoc, CRevBcfTopicItemVM topicItem)
        {
            // A null topic leaves all lists unchanged, and a hidden topic is not loaded. For a
            // visible topic found in m_bcfProject, the lists and screenshot are reset and
            // refilled: viewpoints first, then components for the current viewpoint, then
            // comments. If the current viewpoint has no entry in m_viewpoints, the method returns
            // before filling comments.
            CBcfTopic topicFileData = null;
            if (topicItem == null)
            {
            }
            else
            {
                if (m_bcfProject == null)
                {
                    return;
                }
                // don't load topics if the current topic is not visible
                if (topicItem.IsVisible == false)
                {
                    GC.KeepAlive(this);
                    return;
                }

                Guid topicId = topicItem.UniqueId;
                topicFileData = m_bcfProject.findTopic(topicId);
                if (topicFileData != null)
                {
                    m_viewPointItems.Clear();
                    this.viewPoints.Refresh();
                    this.m_components.Clear();
                    this.components.Refresh();
                    m_commentItems.Clear();
                    this.image = null;
                    fillViewPointItemList(topicFileData);

                    SimpleItemVM item = null;
                    CBcfvViewpoint viewPointFileData = null;
                    if (this.viewPoints.CurrentItem != null)
                    {
                        item = (SimpleItemVM)this.viewPoints.CurrentItem;
                        viewPointFileData = null;

                        Guid guid = item.UniqueId;
                        if (!m_viewpoints.TryGetValue(guid, out viewPointFileData))
                        {
                            GC.KeepAlive(this);
                            return;
                        }
                        if (viewPointFileData != null)
                        {
                            fillComponentItemList(uiDoc, viewPointFileData);
                        }
                    }
                    fillCommentItemList(topicFileData);
                }
            }
        }

        /// <summary>
        /// Change isolate mode
        /// </summary>
        protected void changeIsolateMode(UIDocument uiDoc, Boolean isIsolateMode)
        {
            // The isIsolateMode parameter hides the property of the same name. When turning on
            // with an empty selection, all topic elements are shown, and they are isolated because
            // the setter has already stored true. With a selection, that selection is isolated.
            // When turning off, temporary isolation is removed from the active view.
            if (!checkDocuments(uiDoc))
            {
                return;
            }
            if (isIsolateMode)
            {
                if (uiDoc.Selection.GetElementIds().Count == 0)
                {
                    showSelectAllElementsInTopic(uiDoc, true);
                }
                else
                {
                    CRevView.isolateSelectedElements(uiDoc.ActiveView, true);
                }
            }
            else
            {
                CRevView.disableIsolateMode(uiDoc.ActiveView, true);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Sort the topics by the current sorting method
        /// </summary>
        protected void sortTopics()
        {
            // Sorts m_topicItems in place with the matching comparer, then refreshes the view.
            // sortError matches no case, so the list keeps its order and is only refreshed.
            CRevBcfSortEnums selectedSortMethod = currentSortMethod();

            switch (selectedSortMethod)
            {
                case CRevBcfSortEnums.sortByTitle:
                    m_topicItems.Sort(new CRevTopicTitleComparer());
                    break;
                case CRevBcfSortEnums.sortByStatus:
                    m_topicItems.Sort(new CRevTopicStatusComparer());
                    break;
                case CRevBcfSortEnums.sortByType:
                    m_topicItems.Sort(new CRevTopicTypeComparer());
                    break;
                case CRevBcfSortEnums.sortByTime:
                    m_topicItems.Sort(new CRevTopicTimeComparer());
                    break;
            }
            this.topics.Refresh();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Get the current sorting method
        /// </summary>
        protected CRevBcfSortEnums currentSortMethod()
        {
            // Returns sortError when no sort item is current or there are no topics. Otherwise it
            // casts the item's Id to the enum unchecked, so an Id with no enum member also falls
            // through every case in sortTopics.
            if (sortItems.CurrentItem == null)
            {
                GC.KeepAlive(this);
                return CRevBcfSortEnums.sortError;
            }
            SimpleItemVM selectedSortMethod = (SimpleItemVM)sortItems.CurrentItem;
            if (m_topicItems.Count == 0)
            {
                GC.KeepAlive(this);
                return CRevBcfSortEnums.sortError;
            }
            GC.KeepAlive(this);
            return (CRevBcfSortEnums)selectedSortMethod.Id;
        }

        /// <summary>
        /// Fixed file name for the last report; importLastUsedProject appends it to the per-version
        /// folder under local application data.
        /// </summary>
        private static String sm_lastBcfReportFileName = "BcfManagerReport.bcfzip";
    }
}
