// Stand-in for the native engine's IFC export command of an export configuration: file, format, schema and view.

public unsafe partial struct CIfcExportConfiguration
{
    public struct ExportCommand
    {
        public char* path;
        public char* fileFormat;
        public char* name;
        public Native.IfcSchema.enumName schema;
        public ViewId viewId;
        public bool active;

        public char* getName() => name;

        public bool isActive() => active;
    }
}
