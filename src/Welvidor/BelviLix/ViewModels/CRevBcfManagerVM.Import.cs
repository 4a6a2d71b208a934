/*
 * Merges a BCF zip archive into the manager. importProject reads topics, viewpoints and snapshot
 * bitmaps through CBcfReader, passes each topic to m_dialogData.setImportBcf1Compability, and
 * converts the bitmaps to WPF images. It then hands everything to addProject. addProject merges
 * the project into m_bcfProject, stores viewpoints and images in m_viewpoints and m_images by
 * Guid, and rebuilds m_topicItems from the merged topics. Last, it sorts the topics and updates
 * the clash counts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;
using Welvidor.BelviLix.BCF;

namespace Welvidor.BelviLix.ViewModels
{
    public partial class CRevBcfManagerVM
    {
        /// <summary>
        /// Reads a .bcfzip file and merges its topics, viewpoints and snapshots into the manager;
        /// a file that does not exist leaves the manager as it is.
        /// </summary>
        public void importProject(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return;
            }
            var viewpoints = new Dictionary<Guid, CBcfvViewpoint>();
            var snapshots = new Dictionary<Guid, Bitmap>();
            CBcfProject project;
            // The reader fills both dictionaries passed in, keyed by Guid, and is disposed as soon
            // as reading ends.
            using (CBcfReader reader = new CBcfReader(filePath))
            {
                project = reader.read(viewpoints, snapshots);
            }
            foreach (CBcfTopic topic in project.topics)
            {
                m_dialogData.setImportBcf1Compability(topic);
            }
            var images = new Dictionary<Guid, BitmapImage>();
            foreach (KeyValuePair<Guid, Bitmap> snapshot in snapshots)
            {
                // Each snapshot bitmap becomes a BitmapImage under the same Guid, the form that
                // addProject stores.
                images[snapshot.Key] = convertToBitmapImage(snapshot.Value);
            }
            addProject(project, viewpoints, images);
        }

        /// <summary>
        /// Merges the topics, viewpoints and snapshots of a project into the manager and lists
        /// the topics anew.
        /// </summary>
        public void addProject(CBcfProject project, Dictionary<Guid, CBcfvViewpoint> viewpoints, Dictionary<Guid, BitmapImage> images)
        {
            m_dialogData.mergeProject(project, ref m_bcfProject);
            foreach (KeyValuePair<Guid, CBcfvViewpoint> viewpoint in viewpoints)
            {
                // The indexer assigns rather than adds, so an incoming Guid already present
                // replaces the stored viewpoint instead of throwing.
                m_viewpoints[viewpoint.Key] = viewpoint.Value;
            }
            foreach (KeyValuePair<Guid, BitmapImage> image in images)
            {
                m_images[image.Key] = image.Value;
            }
            // The list is rebuilt from every merged topic, not only the new ones, so earlier
            // topics get fresh items too.
            m_topicItems.Clear();
            foreach (CBcfTopic topic in m_bcfProject.topics)
            {
                CRevBcfTopicItemVM item = new CRevBcfTopicItemVM();
                item.UniqueId = topic.id;
                item.Title = topic.title;
                if (topic.topicInfo != null)
                {
                    item.TopicType = topic.topicInfo.topicType;
                    item.TopicStatus = topic.topicInfo.topicStatus;
                    // The modified date wins over the creation date; when both are null the item
                    // shows an empty string.
                    ValueType modified = topic.topicInfo.modifiedDate ?? topic.topicInfo.creationDate;
                    item.ModifiedTime = modified != null ? modified.ToString() : String.Empty;
                }
                m_topicItems.Add(item);
                updateTopicVisibility(item);
            }
            // Sorting runs once, after all items are added.
            sortTopics();
            updateClashCounts();
            GC.KeepAlive(this);
        }
    }
}
