/*
 * Packs a BCF project into a file: topics with topic info get their comments adapted for BCF 1.0,
 * WPF snapshots become PNG-backed GDI+ bitmaps, and CBcfWriter writes everything inside a using
 * block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;
using Welvidor.BelviLix.BCF;

namespace Welvidor.BelviLix
{
  public partial class CRevBcfManagerDialogData
  {
    /// <summary>
    /// Writes the export data's project, viewpoints and snapshots to its file as a .bcfzip,
    /// with the comments made BCF 1.0 compatible.
    /// </summary>
    public void exportBcfProject( CRevBcfExportData exportData )
    {
      foreach (CBcfTopic topic in exportData.project.topics)
      {
        if (topic.topicInfo != null)
          setExportBcf1Compability(topic);
      }
      var snapshots = new Dictionary<Guid, Image>();
      // Images may be absent; null entries are skipped, so those keys get no snapshot.
      if (exportData.images != null)
      {
        foreach (KeyValuePair<Guid, BitmapImage> image in exportData.images)
        {
          if (image.Value != null)
            snapshots[image.Key] = toBitmap(image.Value);
        }
      }
      using (CBcfWriter writer = new CBcfWriter(exportData.fileName))
      {
        writer.write(exportData.project, exportData.viewPoints, snapshots);
      }
      GC.KeepAlive(this);
    }

    private static Bitmap toBitmap( BitmapImage image )
    {
      PngBitmapEncoder encoder = new PngBitmapEncoder();
      encoder.Frames.Add(BitmapFrame.Create(image));
      // The stream is rewound to 0 and left open, because a Bitmap made from a stream reads from
      // its position and needs the stream for the Bitmap's lifetime.
      MemoryStream ms = new MemoryStream();
      encoder.Save(ms);
      ms.Position = 0;
      return new Bitmap(ms);
    }
  }
}
