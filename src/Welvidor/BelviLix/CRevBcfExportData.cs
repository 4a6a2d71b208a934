using Welvidor.BelviLix.BCF;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;

namespace Welvidor.BelviLix
{
  /// <summary>
  /// Holds everything one export run needs; both clash counts start at zero and allTopics starts
  /// false.
  /// </summary>
  public class CRevBcfExportData
  {
    /// <summary>
    /// Data needed for exporting a report
    /// </summary>
    /// <param name="filePath">where the report is exported</param>
    /// <param name="mergedProject"> what project to use when adding attached report</param>
    /// <param name="aViewPoints">viewpoint data</param>
    /// <param name="aImages">image needed for project</param>
    /// <param name="aReportType">the type of the export target</param>
    /// <param name="aVersionType">the pdf version</param>
    /// <param name="aSortMethod">whether the topics are ordered by statusswitch or by filename</param>
    public CRevBcfExportData( string filePath, ref CBcfProject mergedProject, Dictionary<Guid, CBcfvViewpoint> aViewPoints,
      Dictionary<Guid, BitmapImage> aImages, CRevBcfExportReportType aReportType,
      CRevBcfExportReportVersionType aVersionType, CRevBcfSortEnums aSortMethod )
    {
      fileName = filePath;
      project = mergedProject;
      viewPoints = aViewPoints;
      images = aImages;
      reportType = aReportType;
      versionType = aVersionType;
      sortMethod = aSortMethod;
      softClashCount = 0;
      hardClashCount = 0;
    }

    /// <summary>
    /// filename where the report is exported
    /// </summary>
    public String fileName
    {
      get
      {
        return _fileName;
      }
      set
      {
        _fileName = value;
      }
    }
    private String _fileName;

    /// <summary>
    /// project containing the report info
    /// </summary>
    public CBcfProject project
    {
      get
      {
        return _project;
      }
      set
      {
        _project = value;
      }
    }
    private CBcfProject _project;

    /// <summary>
    /// the viewpoint data, contains required info to trigger the clashing elements when selecting the topic
    /// </summary>
    public Dictionary<Guid, CBcfvViewpoint> viewPoints
    {
      get
      {
        return _viewPoints;
      }
      set
      {
        _viewPoints = value;
      }
    }
    private Dictionary<Guid, CBcfvViewpoint> _viewPoints;

    /// <summary>
    /// topic images, key is the topic id and the image should exist only for topics which are actively supposed to export
    /// </summary>
    public Dictionary<Guid, BitmapImage> images
    {
      get
      {
        return _images;
      }
      set
      {
        _images = value;
      }
    }
    private Dictionary<Guid, BitmapImage> _images;

    /// <summary>
    /// the target type of the report, excel, pdf, printer or the whole project
    /// </summary>
    public CRevBcfExportReportType reportType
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
    private CRevBcfExportReportType _reportType;

    /// <summary>
    /// the pdf version
    /// </summary>
    public CRevBcfExportReportVersionType versionType
    {
      get
      {
        return _versionType;
      }
      set
      {
        _versionType = value;
      }
    }
    private CRevBcfExportReportVersionType _versionType;

    /// <summary>
    /// whether the topics are ordered by statusswitch or by filename
    /// </summary>
    public CRevBcfSortEnums sortMethod
    {
      get
      {
        return _sortMethod;
      }
      set
      {
        _sortMethod = value;
      }
    }
    private CRevBcfSortEnums _sortMethod;

    /// <summary>
    /// Create a single report containing all topics or export selected topics in filetable
    /// </summary>
    public bool allTopics
    {
      [return: MarshalAs(UnmanagedType.Bool)]
      get
      {
        return _allTopics;
      }
      [param: MarshalAs(UnmanagedType.Bool)]
      set
      {
        _allTopics = value;
      }
    }
    private bool _allTopics;


    /// <summary>
    /// Soft clash count in export project
    /// </summary>
    public int softClashCount
    {
      get
      {
        return _softClashCount;
      }
      set
      {
        _softClashCount = value;
      }
    }
    private int _softClashCount;

    /// <summary>
    /// Hard clash count in export project
    /// </summary>
    public int hardClashCount
    {
      get
      {
        return _hardClashCount;
      }
      set
      {
        _hardClashCount = value;
      }
    }
    private int _hardClashCount;
  }
}
