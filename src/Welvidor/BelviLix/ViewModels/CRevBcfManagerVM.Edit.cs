/*
 * Edits the loaded BCF project in memory and mirrors it in item lists (m_topicItems,
 * m_commentItems, m_viewPointItems) that the topics, comments and viewPoints collection views
 * show. A viewpoint's contents and screenshot are not stored on the topic but in m_viewpoints and
 * m_images, keyed by the viewpoint's id, so adding, removing and exporting must keep these
 * dictionaries and the topic's viewpoint list in step. Adding a topic or comment writes it into
 * the project at once, records its id as pending and switches on edit mode. Saving then copies the
 * item's edited fields back, while cancelling either removes the pending entry or reloads the
 * saved values into the item. Most lookups start from the current topic item, so they depend on
 * the topics view's selection. Work that touches the Revit model, such as showing elements,
 * filling lists on topic change and exporting, is handed to the add-in's task manager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Features1.UI.ViewModels;
using Welvidor.BelviLix.BCF;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitAPI.Communication;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Topic, comment and viewpoint editing of the BCF manager. Comment items show the text in
    /// Text1, the author in Text2, the date in Text3 and the status in Text4.
    /// </summary>
    public partial class CRevBcfManagerVM
    {
        /// <summary>
        /// Title of the document the manager was opened on.
        /// </summary>
        private String m_documentTitle;

        /// <summary>
        /// Topic or comment added and not saved yet; cancelling removes it again.
        /// </summary>
        private Guid m_newTopicId;
        /// <summary>
        /// Guid.Empty when no comment is pending. saveComment and cancelComment both reset it, so
        /// only a comment added since the last save or cancel is removed by cancelComment.
        /// </summary>
        private Guid m_newCommentId;

        /// <summary>
        /// True when the given document is the one the manager was opened on.
        /// </summary>
        public Boolean checkDocuments(UIDocument uiDoc)
        {
            // Only the title is compared. A null UI document or document gives false, and
            // updateViewPoint then shows nothing.
            return uiDoc != null && uiDoc.Document != null && uiDoc.Document.Title == m_documentTitle;
        }

        /// <summary>
        /// Adds a viewpoint of the active view, its camera, the given elements and the screenshot
        /// to the current topic.
        /// </summary>
        public void addViewPoint(UIDocument uiDoc, List<Element> elements, Bitmap img)
        {
            // Without a current topic, or without a loaded project, nothing is added and the
            // screenshot is dropped.
            CBcfTopic topic = currentTopicFileData();
            if (topic == null)
            {
                return;
            }
            CBcfvViewpoint viewPointData = new CBcfvViewpoint();
            // updateViewPoint reverses this camera when the viewpoint is shown again.
            viewPointData.orthogonalCamera = getCameraSettings(uiDoc);
            if (elements != null)
            {
                foreach (Element element in elements)
                {
                    CBcfvComponent component = new CBcfvComponent();
                    // Each element is stored both by its Revit UniqueId and by its IFC GUID, so
                    // the component can be matched in either form.
                    component.authoringToolId = element.UniqueId;
                    component.ifcGuid = CRevIfcGuid.toIfcGuid(element);
                    viewPointData.components.Add(component);
                }
            }
            // One new id ties everything together: the topic's viewpoint entry, the file names
            // "<id>.bcfv" and "<id>.png", and the keys in m_viewpoints and m_images.
            Guid id = Guid.NewGuid();
            CBcfViewpoint viewPoint = new CBcfViewpoint();
            viewPoint.id = id;
            viewPoint.viewpointFile = id + ".bcfv";
            viewPoint.snapshotFile = id + ".png";
            topic.viewpoints.Add(viewPoint);
            // The contents are kept beside the topic, under the same id. removeTopic later removes
            // them by this key.
            m_viewpoints[id] = viewPointData;
            if (img != null)
            {
                // With no image, no entry is made. setCommentItem's TryGetValue then yields a null
                // bitmap for comments linked to this viewpoint.
                m_images[id] = convertToBitmapImage(img);
            }
            // The label is the item's position: with two items already listed, the new one is "3".
            // This matches the numbering that fillViewPointItemList gives when the list is
            // rebuilt.
            SimpleItemVM item = new SimpleItemVM((m_viewPointItems.Count + 1).ToString());
            item.UniqueId = id;
            m_viewPointItems.Add(item);
        }

        /// <summary>
        /// Shows the viewpoint list after a capture, with the newest viewpoint current.
        /// </summary>
        public void refreshViewPoint()
        {
            // addViewPoint changes the list behind viewPoints without refreshing the view, so this
            // refresh is needed before the new item shows. The new item is appended last, so
            // MoveCurrentToLast selects it.
            viewPoints.Refresh();
            viewPoints.MoveCurrentToLast();
        }

        /// <summary>
        /// Returns null when no item is current, when the current item is not a topic item, or when
        /// no project is loaded. Otherwise it returns whatever findTopic gives for the item's
        /// UniqueId.
        /// </summary>
        protected CBcfTopic currentTopicFileData()
        {
            CRevBcfTopicItemVM topicItem = topics.CurrentItem as CRevBcfTopicItemVM;
            if (topicItem == null || m_bcfProject == null)
            {
                return null;
            }
            return m_bcfProject.findTopic(topicItem.UniqueId);
        }

        /// <summary>
        /// Each text becomes an item with only that text. The view wraps a new list, so later
        /// changes to the texts list are not seen by it.
        /// </summary>
        protected ListCollectionView createItemList(List<String> texts)
        {
            List<SimpleItemVM> items = new List<SimpleItemVM>();
            foreach (String text in texts)
            {
                items.Add(new SimpleItemVM(text));
            }
            return new ListCollectionView(items);
        }

        /// <summary>
        /// Topic types from the settings, else the types the reports write.
        /// </summary>
        protected List<String> topicTypeNames()
        {
            // The setting is used only if it has at least one entry. An empty list falls back to
            // the defaults, so a caller can always take element [0].
            if (m_dialogData.topicTypes != null && m_dialogData.topicTypes.Count > 0)
            {
                return m_dialogData.topicTypes;
            }
            // Built anew on each call, with five entries. The first one is the type addTopic gives
            // a new topic.
            return new List<String>
            {
                CRevString.localStr(CRevString.LocalString.str_BCF_Type_Error, "Error"),
                CRevString.localStr(CRevString.LocalString.str_BCF_Type_Warning, "Warning"),
                CRevString.localStr(CRevString.LocalString.str_BCF_Type_Info, "Info"),
                CRevString.localStr(67008, "Hard clash"),
                CRevString.localStr(67010, "Soft clash")
            };
        }

        /// <summary>
        /// Topic statuses from the settings, else the statuses the reports write.
        /// </summary>
        protected List<String> topicStatusNames()
        {
            if (m_dialogData.topicStatus != null && m_dialogData.topicStatus.Count > 0)
            {
                return m_dialogData.topicStatus;
            }
            // Three defaults. The first is the status that addTopic and addComment assign.
            return new List<String>
            {
                CRevString.localStr(CRevString.LocalString.str_BCF_Status_New, "Open"),
                CRevString.localStr(67004, "New clash"),
                CRevString.localStr(67006, "Solved")
            };
        }

        protected ListCollectionView createTopicTypeList()
        {
            return createItemList(topicTypeNames());
        }

        protected ListCollectionView createTopicStatusList()
        {
            return createItemList(topicStatusNames());
        }

        /// <summary>
        /// Comments offer the same status names as topics.
        /// </summary>
        protected ListCollectionView createCommentStatusList()
        {
            return createItemList(topicStatusNames());
        }

        /// <summary>
        /// Sort choices; each item's Id is its CRevBcfSortEnums value.
        /// </summary>
        protected ListCollectionView createSortItemList()
        {
            // Each enum value is cast to long to fit the item's Id. The order here is the order
            // shown to the user.
            List<SimpleItemVM> items = new List<SimpleItemVM>
            {
                new SimpleItemVM(CRevString.localStr_TODO_LOCALIZE("Title"), (long)CRevBcfSortEnums.sortByTitle),
                new SimpleItemVM(CRevString.localStr_TODO_LOCALIZE("Status"), (long)CRevBcfSortEnums.sortByStatus),
                new SimpleItemVM(CRevString.localStr_TODO_LOCALIZE("Type"), (long)CRevBcfSortEnums.sortByType),
                new SimpleItemVM(CRevString.localStr_TODO_LOCALIZE("Time"), (long)CRevBcfSortEnums.sortByTime)
            };
            return new ListCollectionView(items);
        }

        /// <summary>
        /// Lists the viewpoints of the topic, numbered from 1, the first one current.
        /// </summary>
        protected void fillViewPointItemList(CBcfTopic topicFileData)
        {
            // The list is rebuilt from scratch, so numbering restarts at 1 and follows the order
            // of topicFileData.viewpoints.
            m_viewPointItems.Clear();
            Int32 counter = 1;
            foreach (CBcfViewpoint viewPoint in topicFileData.viewpoints)
            {
                SimpleItemVM item = new SimpleItemVM((counter++).ToString());
                item.UniqueId = viewPoint.id;
                m_viewPointItems.Add(item);
            }
            // The list was changed directly, so the view must be refreshed. For a topic without
            // viewpoints, there is no first item to make current.
            viewPoints.Refresh();
            viewPoints.MoveCurrentToFirst();
        }

        /// <summary>
        /// Lists the comments of the topic, each with the screenshot of its linked viewpoint.
        /// </summary>
        protected void fillCommentItemList(CBcfTopic topicFileData)
        {
            // Cleared first, so comments of a previously selected topic do not remain.
            m_commentItems.Clear();
            foreach (CBcfComment comment in topicFileData.comments)
            {
                CRevBcfCommentItemVM item = new CRevBcfCommentItemVM();
                setCommentItem(item, comment);
                m_commentItems.Add(item);
            }
            comments.Refresh();
        }

        /// <summary>
        /// Overwrites every shown field from the comment. cancelComment relies on this to throw
        /// away unsaved edits. A null date becomes empty text, and the status goes into Text4.
        /// </summary>
        protected void setCommentItem(CRevBcfCommentItemVM item, CBcfComment comment)
        {
            item.UniqueId = comment.id;
            item.Text1 = comment.text;
            item.Text2 = comment.author;
            item.Text3 = comment.date != null ? comment.date.ToString() : String.Empty;
            item.Text4 = comment.status;
            BitmapImage bitmap = null;
            if (comment.viewpoint != null)
            {
                // On a miss, TryGetValue sets bitmap to null. A comment whose viewpoint has no
                // stored screenshot therefore loses any image it showed before.
                m_images.TryGetValue((Guid)comment.viewpoint, out bitmap);
            }
            item.BitmapImage = bitmap;
        }

        /// <summary>
        /// Shows the selected topic's comments, viewpoints and components.
        /// </summary>
        protected void onTopicSelectionChanged(object sender, EventArgs args)
        {
            // Selection changes are ignored while InUse is false.
            if (!this.InUse)
            {
                return;
            }
            CRevBcfTopicItemVM topicItem = topics.CurrentItem as CRevBcfTopicItemVM;
            if (topicItem == null)
            {
                return;
            }
            // The lists are not filled here. The topic item and refreshCommentAndViewpointList are
            // queued on the add-in's task manager.
            GenericTask<CRevBcfTopicItemVM> task = new GenericTask<CRevBcfTopicItemVM>(topicItem, refreshCommentAndViewpointList);
            GalbeFenModule.activeAddIn.taskManager.ExecuteTask(task);
        }

        /// <summary>
        /// Makes the viewpoint linked to the selected comment current.
        /// </summary>
        protected void onCommentSelectionChanged(object sender, EventArgs args)
        {
            CRevBcfTopicItemVM topicItem = topics.CurrentItem as CRevBcfTopicItemVM;
            CRevBcfCommentItemVM commentItem = comments.CurrentItem as CRevBcfCommentItemVM;
            CBcfTopic topicFileData = currentTopicFileData();
            if (commentItem == null || topicFileData == null)
            {
                return;
            }
            // A comment without a linked viewpoint leaves the current viewpoint unchanged.
            CBcfComment commentFileData = topicFileData.findComment(commentItem.UniqueId);
            if (commentFileData == null || commentFileData.viewpoint == null)
            {
                return;
            }
            Guid viewPointId = (Guid)commentFileData.viewpoint;
            // Matched by UniqueId. If no listed viewpoint has the id, the current viewpoint stays
            // as it was.
            foreach (SimpleItemVM item in m_viewPointItems)
            {
                if (item.UniqueId == viewPointId)
                {
                    viewPoints.MoveCurrentTo(item);
                    break;
                }
            }
        }

        /// <summary>
        /// Shows the viewpoint: its components, and its camera in the active orthogonal 3D view.
        /// </summary>
        protected void updateViewPoint(UIDocument uiDoc, Guid viewPointId)
        {
            if (!checkDocuments(uiDoc))
            {
                return;
            }
            CBcfvViewpoint viewPointData;
            // A missing key and a stored null both end here, before the component list is touched.
            if (!m_viewpoints.TryGetValue(viewPointId, out viewPointData) || viewPointData == null)
            {
                return;
            }
            // Components are filled even when the camera cannot be applied below.
            fillComponentItemList(uiDoc, viewPointData);

            CBcfvOrthogonalCamera camera = viewPointData.orthogonalCamera;
            View3D view = uiDoc.Document.ActiveView as View3D;
            // Only a camera on an orthogonal 3D view is applied. With no camera, a non-3D active
            // view or a perspective view, only the components are shown.
            if (camera == null || view == null || view.IsPerspective)
            {
                return;
            }
            // The inverse of getCameraSettings: back from meters and the project location.
            Transform transform = uiDoc.Document.ActiveProjectLocation.GetTransform();
            // Meters are converted to Revit's internal feet (1 m gives about 3.28 ft). The point
            // is then mapped through the active project location.
            XYZ center = transform.OfPoint(new XYZ(
                UnitUtils.ConvertToInternalUnits(camera.viewpoint.X, UnitTypeId.Meters),
                UnitUtils.ConvertToInternalUnits(camera.viewpoint.Y, UnitTypeId.Meters),
                UnitUtils.ConvertToInternalUnits(camera.viewpoint.Z, UnitTypeId.Meters)));
            // OfVector applies only the rotation, not the translation, as direction vectors must
            // not be shifted.
            XYZ forward = transform.OfVector(camera.direction);
            XYZ up = transform.OfVector(camera.upVector);
            // Changing the view orientation modifies the document, so it needs its own
            // transaction.
            using (Transaction tr = new Transaction(uiDoc.Document, "BCF viewpoint"))
            {
                tr.Start();
                view.SetOrientation(new ViewOrientation3D(center, up, forward));
                tr.Commit();
            }
            // Zooming is done after the commit and only with an open UI view and a positive scale.
            // Otherwise the orientation changes but the zoom stays.
            UIView uiView = CRevView.activeView(uiDoc.Document).uiView(uiDoc);
            if (uiView != null && camera.viewToWorldScale > 0)
            {
                // viewToWorldScale is half the visible height.
                XYZ halfHeight = up.Normalize().Multiply(UnitUtils.ConvertToInternalUnits(camera.viewToWorldScale, UnitTypeId.Meters));
                // Forward crossed with up points sideways in the view. The half width equals the
                // half height, so the rectangle is a square: with a scale of 5 m, the corners lie
                // 5 m up and down and 5 m to each side of the center.
                XYZ halfWidth = forward.CrossProduct(up).Normalize().Multiply(halfHeight.GetLength());
                uiView.ZoomAndCenterRectangle(center - halfHeight - halfWidth, center + halfHeight + halfWidth);
            }
        }

        /// <summary>
        /// Only switches edit mode on. The edited values reach the topic through saveTopic.
        /// </summary>
        protected void editTopic(object buttonObj)
        {
            if (topics.CurrentItem == null)
            {
                return;
            }
            isEditMode = true;
            isTopicListEditMode = true;
        }

        /// <summary>
        /// Adds an untitled topic by the user, with the first type and status, and edits it.
        /// </summary>
        protected void addTopic(object buttonObj)
        {
            // One timestamp is used, so creation and modification dates start out equal.
            DateTime now = DateTime.Now;
            CBcfTopic topic = new CBcfTopic();
            topic.id = Guid.NewGuid();
            topic.title = String.Empty;
            CBcfTopicInfo topicInfo = new CBcfTopicInfo();
            topicInfo.creationDate = now;
            topicInfo.modifiedDate = now;
            topicInfo.creationAuthor = m_userName;
            // Index 0 always exists, because topicTypeNames falls back to a non-empty default
            // list. The same holds for the status below.
            topicInfo.topicType = topicTypeNames()[0];
            topicInfo.topicStatus = topicStatusNames()[0];
            topic.topicInfo = topicInfo;
            // Expects m_bcfProject to be loaded. The topic is in the project from this point on,
            // even before it is saved.
            m_bcfProject.topics.Add(topic);

            CRevBcfTopicItemVM item = new CRevBcfTopicItemVM();
            item.UniqueId = topic.id;
            item.Title = topic.title;
            item.TopicType = topicInfo.topicType;
            item.TopicStatus = topicInfo.topicStatus;
            item.ModifiedTime = now.ToString();
            item.IsVisible = true;
            m_topicItems.Add(item);
            topics.Refresh();
            topics.MoveCurrentTo(item);
            // Recording the id makes cancelTopic remove this topic instead of restoring saved
            // values.
            m_newTopicId = topic.id;
            isEditMode = true;
            isTopicListEditMode = true;
        }

        /// <summary>
        /// Writes the edited title, type and status of the topic item into the topic.
        /// </summary>
        protected void saveTopic(object obj)
        {
            // The passed item takes precedence. Otherwise the current topic item is used.
            CRevBcfTopicItemVM item = obj as CRevBcfTopicItemVM ?? topics.CurrentItem as CRevBcfTopicItemVM;
            CBcfTopic topic = item != null ? m_bcfProject.findTopic(item.UniqueId) : null;
            if (topic != null)
            {
                DateTime now = DateTime.Now;
                topic.title = item.Title;
                // A topic without info gets one, so type and status can be stored.
                if (topic.topicInfo == null)
                {
                    topic.topicInfo = new CBcfTopicInfo();
                }
                topic.topicInfo.topicType = item.TopicType;
                topic.topicInfo.topicStatus = item.TopicStatus;
                topic.topicInfo.modifiedDate = now;
                topic.topicInfo.modifiedAuthor = m_userName;
                item.ModifiedTime = now.ToString();
                updateTopicVisibility(item);
            }
            // Edit mode ends, and sorting and clash counts are updated, even when no topic was
            // found.
            m_newTopicId = Guid.Empty;
            isEditMode = false;
            isTopicListEditMode = false;
            sortTopics();
            updateClashCounts();
        }

        /// <summary>
        /// Drops a topic added and not saved, or shows the saved values again.
        /// </summary>
        protected void cancelTopic(object buttonObj)
        {
            CRevBcfTopicItemVM item = topics.CurrentItem as CRevBcfTopicItemVM;
            CBcfTopic topic = item != null ? m_bcfProject.findTopic(item.UniqueId) : null;
            if (topic != null)
            {
                // A topic still pending as new has no saved values to return to, so it is removed
                // entirely.
                if (topic.id == m_newTopicId)
                {
                    removeTopic(item, topic);
                }
                else
                {
                    item.Title = topic.title;
                    // Without topic info, the item keeps the type and status it was edited to.
                    if (topic.topicInfo != null)
                    {
                        item.TopicType = topic.topicInfo.topicType;
                        item.TopicStatus = topic.topicInfo.topicStatus;
                    }
                }
            }
            m_newTopicId = Guid.Empty;
            isEditMode = false;
            isTopicListEditMode = false;
            topics.Refresh();
        }

        protected void deleteTopic(object buttonObj)
        {
            // Raises the confirmation like deleteViewPoint; only an explicit No keeps the topic.
            confirmTopicRemove = true;
            confirmTopicRemove = false;
            if (cancelWarningResult == System.Windows.MessageBoxResult.No)
            {
                return;
            }
            // Reached for every result other than No.
            CRevBcfTopicItemVM item = topics.CurrentItem as CRevBcfTopicItemVM;
            CBcfTopic topic = item != null ? m_bcfProject.findTopic(item.UniqueId) : null;
            if (topic == null)
            {
                return;
            }
            removeTopic(item, topic);
            updateClashCounts();
        }

        /// <summary>
        /// The topic's viewpoint contents and screenshots are removed from the id-keyed
        /// dictionaries first, so no entries stay behind without a topic. The topic, its selection
        /// and its list item are removed after that.
        /// </summary>
        protected void removeTopic(CRevBcfTopicItemVM item, CBcfTopic topic)
        {
            foreach (CBcfViewpoint viewPoint in topic.viewpoints)
            {
                m_viewpoints.Remove(viewPoint.id);
                m_images.Remove(viewPoint.id);
            }
            m_bcfProject.topics.Remove(topic);
            clearTopicSelection(item);
            m_topicItems.Remove(item);
            topics.Refresh();
        }

        /// <summary>
        /// Only switches edit mode on. saveComment writes the values back.
        /// </summary>
        protected void editComment(object buttonObj)
        {
            if (comments.CurrentItem == null)
            {
                return;
            }
            isEditMode = true;
            isCommentListEditMode = true;
        }

        /// <summary>
        /// Adds an empty comment by the user, with the first status, to the current topic and
        /// edits it.
        /// </summary>
        protected void addComment(object buttonObj)
        {
            // Without a current topic, no comment is added.
            CBcfTopic topic = currentTopicFileData();
            if (topic == null)
            {
                return;
            }
            CBcfComment comment = new CBcfComment();
            comment.id = Guid.NewGuid();
            comment.text = String.Empty;
            comment.author = m_userName;
            comment.date = DateTime.Now;
            comment.status = topicStatusNames()[0];
            // The comment is in the topic from this point on. Until it is saved, m_newCommentId
            // lets cancelComment remove it again.
            topic.comments.Add(comment);

            CRevBcfCommentItemVM item = new CRevBcfCommentItemVM();
            setCommentItem(item, comment);
            m_commentItems.Add(item);
            comments.Refresh();
            comments.MoveCurrentTo(item);
            m_newCommentId = comment.id;
            isEditMode = true;
            isCommentListEditMode = true;
        }

        /// <summary>
        /// Writes the edited text and status of the current comment item into the comment.
        /// </summary>
        protected void saveComment(object buttonObj)
        {
            // Only the text (Text1) and the status (Text4) are written back. The author and the
            // creation date stay, and the modified fields record this edit.
            CRevBcfCommentItemVM item = comments.CurrentItem as CRevBcfCommentItemVM;
            CBcfTopic topic = currentTopicFileData();
            CBcfComment comment = (item != null && topic != null) ? topic.findComment(item.UniqueId) : null;
            if (comment != null)
            {
                comment.text = item.Text1;
                comment.status = item.Text4;
                comment.modifiedDate = DateTime.Now;
                comment.modifiedAuthor = m_userName;
            }
            m_newCommentId = Guid.Empty;
            isEditMode = false;
            isCommentListEditMode = false;
        }

        /// <summary>
        /// Drops a comment added and not saved, or shows the saved values again.
        /// </summary>
        protected void cancelComment(object buttonObj)
        {
            CRevBcfCommentItemVM item = comments.CurrentItem as CRevBcfCommentItemVM;
            CBcfTopic topic = currentTopicFileData();
            CBcfComment comment = (item != null && topic != null) ? topic.findComment(item.UniqueId) : null;
            if (comment != null)
            {
                // A comment still pending as new is removed from both the topic and the list.
                if (comment.id == m_newCommentId)
                {
                    topic.comments.Remove(comment);
                    m_commentItems.Remove(item);
                }
                else
                {
                    // setCommentItem reloads every shown field, including the screenshot.
                    setCommentItem(item, comment);
                }
            }
            m_newCommentId = Guid.Empty;
            isEditMode = false;
            isCommentListEditMode = false;
            comments.Refresh();
        }

        protected void deleteComment(object buttonObj)
        {
            // Same confirmation as for topics: any result other than No deletes the comment.
            confirmCommentRemove = true;
            confirmCommentRemove = false;
            if (cancelWarningResult == System.Windows.MessageBoxResult.No)
            {
                return;
            }
            CRevBcfCommentItemVM item = comments.CurrentItem as CRevBcfCommentItemVM;
            CBcfTopic topic = currentTopicFileData();
            CBcfComment comment = (item != null && topic != null) ? topic.findComment(item.UniqueId) : null;
            if (comment == null)
            {
                return;
            }
            topic.comments.Remove(comment);
            m_commentItems.Remove(item);
            comments.Refresh();
        }

        /// <summary>
        /// Queues the showElement overload that takes the component item. Anything that is not a
        /// component item is ignored.
        /// </summary>
        protected void showElement(object item)
        {
            CRevBcfComponentItemVM componentItem = item as CRevBcfComponentItemVM;
            if (componentItem == null)
            {
                return;
            }
            GenericTask<CRevBcfComponentItemVM> task = new GenericTask<CRevBcfComponentItemVM>(componentItem, showElement);
            GalbeFenModule.activeAddIn.taskManager.ExecuteTask(task);
        }

        protected void selectAllElements(object buttonObj)
        {
            // Queues the parameterless selectAllElements on the task manager.
            ActionTask task = new ActionTask(selectAllElements);
            GalbeFenModule.activeAddIn.taskManager.ExecuteTask(task);
        }

        /// <summary>
        /// Opens the current screenshot in Paint from a working file that is watched for saves.
        /// </summary>
        protected void editInPaint(object buttonObj)
        {
            SimpleItemVM viewPointItem = viewPoints.CurrentItem as SimpleItemVM;
            // Needs a shown image and a current viewpoint with a non-empty id.
            if (image == null || viewPointItem == null || viewPointItem.UniqueId == Guid.Empty)
            {
                return;
            }
            // The working file is named after the viewpoint's id in the temp folder, so each
            // viewpoint has its own file. FileMode.Create overwrites an earlier copy.
            m_imagePath = Path.Combine(Path.GetTempPath(), viewPointItem.UniqueId + ".png");
            using (FileStream stream = new FileStream(m_imagePath, FileMode.Create))
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(image));
                encoder.Save(stream);
            }
            // The watcher reacts only to last-write changes of this one file. It is kept in
            // m_fileWatchers, so each call adds another watcher.
            FileSystemWatcher watcher = new FileSystemWatcher(Path.GetDirectoryName(m_imagePath), Path.GetFileName(m_imagePath));
            watcher.NotifyFilter = NotifyFilters.LastWrite;
            watcher.Changed += OnImageChanged;
            watcher.EnableRaisingEvents = true;
            m_fileWatchers.Add(watcher);
            // refreshImage does nothing while this flag stays false.
            m_fileChanged = false;
            // The path is quoted so that a temp path containing spaces reaches Paint as a single
            // argument.
            System.Diagnostics.Process.Start("mspaint.exe", "\"" + m_imagePath + "\"");
        }

        /// <summary>
        /// Takes the screenshot saved in Paint into the viewpoint and the comments linked to it.
        /// </summary>
        protected void refreshImage(object buttonObj)
        {
            SimpleItemVM viewPointItem = viewPoints.CurrentItem as SimpleItemVM;
            // Nothing is taken unless a change was flagged, a viewpoint is current and the working
            // file still exists.
            if (!m_fileChanged || viewPointItem == null || String.IsNullOrEmpty(m_imagePath) || !File.Exists(m_imagePath))
            {
                return;
            }
            BitmapImage edited;
            // The Bitmap is disposed once it has been converted.
            using (Bitmap bitmap = new Bitmap(m_imagePath))
            {
                edited = convertToBitmapImage(bitmap);
            }
            // The screenshot is replaced in three places: the stored image for the viewpoint, the
            // shown image, and each comment linked to this viewpoint. Comment items read their
            // image only when they were filled.
            m_images[viewPointItem.UniqueId] = edited;
            image = edited;
            CBcfTopic topic = currentTopicFileData();
            if (topic != null)
            {
                foreach (CRevBcfCommentItemVM commentItem in m_commentItems)
                {
                    CBcfComment comment = topic.findComment(commentItem.UniqueId);
                    if (comment != null && comment.viewpoint != null && (Guid)comment.viewpoint == viewPointItem.UniqueId)
                    {
                        commentItem.BitmapImage = edited;
                    }
                }
            }
            // Reset, so the same saved file is not taken again without a new change.
            m_fileChanged = false;
        }

        protected void clear(object buttonObj)
        {
            // Same confirmation pattern: any result other than No clears the manager.
            confirmClear = true;
            confirmClear = false;
            if (cancelWarningResult == System.Windows.MessageBoxResult.No)
            {
                return;
            }
            forceClear();
            updateClashCounts();
        }

        /// <summary>
        /// Keeps the topics in the last report file, which importLastUsedProject reads.
        /// </summary>
        protected void close(object buttonObj)
        {
            String folder = CRevAppUtils.applicationDataFolder();
            // CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(folder);
            // The file goes to the application data folder under sm_lastBcfReportFileName, as a
            // BCF report in the version chosen in the export settings and with the current sort
            // method.
            CRevBcfExportData exportData = new CRevBcfExportData(folder + "\\" + sm_lastBcfReportFileName, ref m_bcfProject, m_viewpoints, m_images,
                CRevBcfExportReportType.bcf, (CRevBcfExportReportVersionType)exportSettingsDlg.versionType, currentSortMethod());
            m_dialogData.exportBcfProject(exportData);
        }

        /// <summary>
        /// Exports all or the selected topics to the file; the excel type takes no file.
        /// </summary>
        protected void exportProject(String filePath, Boolean allTopics, CRevBcfExportReportType reportType)
        {
            // Exporting all topics uses the project itself. Otherwise a new project shares
            // projectInfo and takes the selected topics in list order: with three items and only
            // the second selected, it holds one topic. The viewpoint and image dictionaries are
            // passed whole in both cases.
            CBcfProject project = m_bcfProject;
            if (!allTopics)
            {
                project = new CBcfProject();
                project.projectInfo = m_bcfProject.projectInfo;
                foreach (CRevBcfTopicItemVM item in m_topicItems)
                {
                    CBcfTopic topic = item.IsSelected ? m_bcfProject.findTopic(item.UniqueId) : null;
                    if (topic != null)
                    {
                        project.topics.Add(topic);
                    }
                }
            }
            CRevBcfExportData exportData = new CRevBcfExportData(filePath, ref project, m_viewpoints, m_images, reportType,
                (CRevBcfExportReportVersionType)exportSettingsDlg.versionType, currentSortMethod());
            exportData.softClashCount = softClashCount;
            exportData.hardClashCount = hardClashCount;
            // The export itself is queued on the task manager with the filled export data.
            GenericTask<CRevBcfExportData> task = new GenericTask<CRevBcfExportData>(exportData, exportProject);
            GalbeFenModule.activeAddIn.taskManager.ExecuteTask(task);
        }

        /// <summary>
        /// The file chosen in a save-as: the report type follows the file's extension.
        /// </summary>
        protected void onSelectionSaveAsAccepted(object sender, EventArgs args)
        {
            CRevBrowseEditAndButtonVM browse = sender as CRevBrowseEditAndButtonVM;
            if (browse == null || String.IsNullOrEmpty(browse.BrowseResult))
            {
                return;
            }
            // The extension is lower-cased, so "Report.XLSX" gives the spreadsheet type. ".pdf"
            // gives pdf, and any other extension, or none, stays bcf.
            String extension = Path.GetExtension(browse.BrowseResult).ToLowerInvariant();
            CRevBcfExportReportType reportType = CRevBcfExportReportType.bcf;
            if (extension == ".xlsx")
            {
                reportType = CRevBcfExportReportType.spreadsheet;
            }
            else if (extension == ".pdf")
            {
                reportType = CRevBcfExportReportType.pdf;
            }
            // Only the exportAll browser exports all topics. Any other browser exports the
            // selected ones.
            exportProject(browse.BrowseResult, browse == exportAll, reportType);
        }

        protected void onSelectionLoadAccepted(object sender, EventArgs args)
        {
            // An empty or null result loads nothing.
            if (!String.IsNullOrEmpty(selSetFileLoad.BrowseResult))
            {
                importProject(selSetFileLoad.BrowseResult);
            }
        }

        /// <summary>
        /// Edits the topic types and statuses; accepted lists are used and saved in the document.
        /// </summary>
        protected void settings(UIDocument doc)
        {
            // A new dialog is created on each call, filled with the names in use, which are either
            // the settings or the defaults.
            settingsDlg = new CRevBcfManagerSettingsVM();
            settingsDlg.init(topicTypeNames(), topicStatusNames());
            settingsDlg.IsOpen = true;
            // DialogResult is read right after IsOpen is set. Any value other than 1 leaves the
            // settings unchanged.
            if (settingsDlg.DialogResult != 1)
            {
                return;
            }
            // Each item's Text1 becomes a name. If an accepted list is empty, the name methods
            // fall back to the defaults.
            m_dialogData.topicTypes = settingsDlg.topicTypes.ConvertAll(item => item.Text1);
            m_dialogData.topicStatus = settingsDlg.topicStatus.ConvertAll(item => item.Text1);
            // The list views are recreated so that they show the new names. The settings are then
            // saved through saveSettings.
            topicTypes = createTopicTypeList();
            topicStatus = createTopicStatusList();
            commentStatus = createCommentStatusList();
            saveSettings(doc);
        }
    }
}
