// Stand-in for the native engine's CIfcExportConfiguration (one IFC export setup), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CIfcExportConfiguration
{
    public int action;
    public ExportCommand exportIfcCommand;
    public bool entireProject;
    public int originType;
    public int parameterMappingConfigurationId;
    public int tessellationLevel;
    public bool useTrueNorth;
    public bool exportDistributionPorts;
    public bool doNotExportEmptyProperties;
    public bool exportNestedFamilyInstancesSeparately;
    public bool exportCables;
    public bool exportClearanceGeometry;
    public bool exportClearanceGeometrySeparately;
    public bool exportSiteGeometry;
    public bool useNativeUnits;
    public bool addUnitName;
    public bool useSystemTypeAsSystem;
    public IdList parameterConfigIds;
    public MapList storeyMappings;
}
