/*
 * Defines the shared vocabulary of the BelviLix namespace. Every enum is backed by int and fixes
 * the numbers behind its states, modes, results and error codes. The interfaces set the signatures
 * that installation, conversion, BIM-data, communication and symbol classes must match, and the
 * abstract find-and-replace bases declare the position methods their subclasses must override.
 * Plain structs carry window, point and hook data, and the delegates give callback shapes. The
 * code has no executable logic, so changing a number or a signature changes what every cast,
 * stored value and implementer depends on.
 */
namespace Welvidor.BelviLix
{
    /// <summary>
    /// Each member is a distinct bit from 0x1 to 0x10, with Undefined at 0. The enum has no Flags
    /// attribute, so an OR such as Connected | Mismatch gives 0x14 (20), which has no member name,
    /// and ToString prints the number.
    /// </summary>
    public enum CRevConnectionState : int
    {
        Undefined = 0x0000,
        UnConnected = 0x0001,
        UnConnectedPairs = 0x0002,
        Connected = 0x0004,
        ConnectedPairs = 0x0008,
        Mismatch = 0x0010,
    }

    /// <summary>
    /// Success is 0, so default(CRevConversionError) and an unassigned field of this type both read
    /// as Success; IRevConvertable.status reports values of this type.
    /// </summary>
    public enum CRevConversionError : int
    {
        Success = 0,
        ErrFamilyDocument = 1,
        ErrTransaction = 2,
        ErrVersion = 3,
    }

    public enum CRevCrossingMode : int
    {
        Normal = 0,
        Line = 1,
        Smart = 2,
    }

    /// <summary>
    /// widthAndHeight is 0, so it is also the default value of an unassigned field.
    /// </summary>
    public enum CRevElemDimensions : int
    {
        widthAndHeight = 0,
        width = 1,
        height = 2,
        diameter = 3,
    }

    /// <summary>
    /// The codes are fixed numbers rather than a sequence, and a cast from int names only these
    /// exact values. For example, (CRevErrorCode)0x7803 is a legal value but has no name.
    /// </summary>
    public enum CRevErrorCode : int
    {
        success = 0x00000000,
        tBranchCreationFailed = 0x00007802,
        elbowCreationFailed = 0x00007804,
        pipeCreationFailed = 0x00007806,
        partCreationFailed = 0x00007808,
        pipeConnectionProblem = 0x0000578e,
        bendConnectionProblem = 0x00005790,
        tapConnectionProblem = 0x000056dc,
        teeConnectionProblem = 0x00005792,
        conduitConnectionProblem = 0x0000bfee,
        ductConnectionProblem = 0x0000bfe4,
    }

    /// <summary>
    /// Numbering starts at 1, so 0 is not a named placement even though
    /// default(CRevFaceBasedPlacementType) holds 0.
    /// </summary>
    public enum CRevFaceBasedPlacementType : int
    {
        VerticalFace = 0x01,
        Face = 0x02,
        WorkPlane = 0x03,
    }

    /// <summary>
    /// Every member is a single bit from 0x1 to 0x200, but there is no Flags attribute. tee |
    /// reducer gives 0x6 (6), which Enum.IsDefined rejects and ToString prints as a number.
    /// </summary>
    public enum CRevFittingType : int
    {
        elbow = 0x0001,
        tee = 0x0002,
        reducer = 0x0004,
        flange = 0x0008,
        segmentHeight = 0x0010,
        tap = 0x0020,
        branchByJunctionType = 0x0040,
        swappedElbow = 0x0080,
        secondarySwappedElbow = 0x0100,
        swappedReducer = 0x0200
    }

    /// <summary>
    /// Flags marks this as a bit set. allowCurve | skipReducerAndFlange is 0x11 (17), and ToString
    /// prints "allowCurve, skipReducerAndFlange". Because none is 0, HasFlag(none) returns true for
    /// any value.
    /// </summary>
    [System.Flags]
    public enum CRevNeighbourFlags : int
    {
        none = 0x00000000,
        allowCurve = 0x00000001,
        allowCurveNeighbour = 0x00000002,
        onlyMepCurve = 0X00000004,
        onlyMepCurveDontPassTap = 0X00000008,
        skipReducerAndFlange = 0x00000010,
    }

    /// <summary>
    /// With XmlSerializer, the XmlEnum strings are what appear in XML: Nbr is written and read as
    /// "Number", Str as "String". Renaming a C# member leaves the XML text unchanged, while editing
    /// an XmlEnum string changes what is written and accepted.
    /// </summary>
    public enum CRevParameterStorageType : int
    {
        [System.Xml.Serialization.XmlEnum("Number")]
        Nbr = 0,
        [System.Xml.Serialization.XmlEnum("String")]
        Str = 1,
        [System.Xml.Serialization.XmlEnum("YesNo")]
        YesNo = 2,
    }

    /// <summary>
    /// Free is 0 and therefore the default installation type.
    /// </summary>
    public enum CRevProductInstallationType : int
    {
        Free = 0,
        EndOfCurve = 1,
        SideOfCurve = 2,
    }

    public enum CRevProductPropertyGroupType : int
    {
        Identity = 1,
        Calculation = 2,
        Options = 3,
        Mechanical = 4,
        DryValveData = 5,
        Annotation = 6,
        Electrical = 7,
        Dimension = 8,
        AirFlowArrow = 9,
        OperationArea = 10,
        General = 11,
        Water = 12
    }

    public enum CRevShuntType : int
    {
        BothControlAndBalancingValve = 0,
        AdjControlValve = 1,
        PressureIndependentControlValve = 2,
    }

    public enum CRevSplitMode : int
    {
        Insert = 0,
        Add = 1,
        Remove = 2,
    }

    /// <summary>
    /// Project is 0, so an unassigned CRevSplitRange means Project.
    /// </summary>
    public enum CRevSplitRange : int
    {
        Project = 0,
        Preselected = 1,
        SelectObjects = 2,
        View = 3,
        Network = 4,
        Levels = 5,
    }

    public enum CRevSwbSchematicRowType : int
    {
        None = 0,
        DataRow = 1,
        FeederRow = 2,
    }

    public enum CRevSwbSchematicSheetType : int
    {
        Model = 0,
        Printout = 1,
    }

    public enum CRevWireBasePoint : int
    {
        Installation = 0,
        Nearest = 1,
        Free = 2,
        CablePacket = 3,
        Circuit = 4,
    }

    /// <summary>
    /// Undefined sits at 99, outside the run 0 to 3. A range check such as value &lt;=
    /// OrthoSideOffset excludes it, while Enum.GetValues still returns it, after the others.
    /// </summary>
    public enum CRevWireRoutingType : int
    {
        Direct = 0,
        Ortho = 1,
        SideOffset = 2,
        OrthoSideOffset = 3,
        Undefined = 99,
    }

    public enum CRevWiringType : int
    {
        Arc = 0,
        Chamfer = 1,
        Direct = 2,
    }

    /// <summary>
    /// Only None has an explicit value; Automatic and Constant get 1 and 2 from C#'s
    /// increment-by-one rule.
    /// </summary>
    public enum CRevZoneValveType : int
    {
        None = 0,
        Automatic,
        Constant,
    }

    public enum CSymbolAlignmetToRefPoint : int
    {
        Left = 0,
        Middle = 1,
        Right = 2,
    }

    public enum CableTrayElbowType : int
    {
        Horizontal = 0,
        VerticalInside = 1,
        VerticalOutside = 2,
    }

    /// <summary>
    /// CommandEvents and CrossingCommandEvents share the same names and the numbers 0 to 4.
    /// PipeConnectionCommandEvents and SewerCommandEvents insert members before viewChanged, so
    /// viewChanged is 3 here, 5 in the pipe enum and 4 in the sewer enum. Casting an int across
    /// these enums keeps the number, not the meaning.
    /// </summary>
    public enum CommandEvents : int
    {
        None = 0,
        drawNetwork = 1,
        confChanged = 2,
        viewChanged = 3,
        zoom = 4
    }

    /// <summary>
    /// SendCommand is 0 and the rest are single bits 1, 2 and 4. There is no Flags attribute, so a
    /// combined value such as 3 has no name.
    /// </summary>
    public enum CommandState : int
    {
        SendCommand = 0x0000,
        PrePostOperation = 0x0001,
        PostOperation = 0x0002,
        WaitExternalEvent = 0x0004,
    }

    public enum CommonTxtId : int
    {
        TODO_LOCALIZE = -1,
        NO_LOCALIZATION = 0,
    }

    /// <summary>
    /// Values start at 1, so 0 names no folder.
    /// </summary>
    public enum ConfFolderId : int
    {
        IfcConfFile = 1,
        MergeConfFile = 2,
        DatasetFolder = 3,
        MapConfFile = 4,
        BatchConfFile = 5,
        CableLayoutConfFile = 6,
    }

    /// <summary>
    /// none is 0, so an unassigned ConnectionType reads as none.
    /// </summary>
    public enum ConnectionType : int
    {
        none = 0,
        top = 1,
        middle = 2,
        bottom = 3,
    }

    public enum CrossingCommandEvents : int
    {
        None = 0,
        drawNetwork = 1,
        confChanged = 2,
        viewChanged = 3,
        zoom = 4,
    }

    public enum DrawStartMode : int
    {
        Free = 0,
        Continuing = 1,
        FromPoint = 2,
        ContinuingNewSize = 3,
    }

    /// <summary>
    /// After success at 0, the members count up implicitly: fileExist_e 1, noSheet_e 2,
    /// fileNotExist_i 3, allredyOpen_i 4, noSheet_i 5, notsuccess 6. Inserting a member mid-list
    /// renumbers every member after it.
    /// </summary>
    public enum ExcelIOError : int
    {
        success = 0,
        fileExist_e,
        noSheet_e,
        fileNotExist_i,
        allredyOpen_i,
        noSheet_i,
        notsuccess
    }

    /// <summary>
    /// Without explicit values, the results are 0, 1 and 2, so Success is the default.
    /// </summary>
    public enum GettingCircuitElementPathsResult : int
    {
        Success,
        CircuitHasNotGotCablePacketConnection,
        CircuitContainsClosedWireRouteLoops,
    }

    /// <summary>
    /// Takes an int code, an int wParam and a pointer-sized lParam, and returns int. A delegate
    /// instance handed to native code has to stay referenced on the managed side for as long as
    /// native code may call it, or the garbage collector can reclaim it.
    /// </summary>
    internal delegate int HookProc(int nCode, int wParam, System.IntPtr lParam);

    public interface IRevAttachedProductInfoProvider
    {
        System.Collections.Generic.List<CRevAttachedProductInfo> attachedProductInfo { get; }
    }

    /// <summary>
    /// Every member returns bool except currentResource, which returns a string. The release
    /// methods come in three forms: all resources, the current one, and one named by a string.
    /// </summary>
    public interface IRevCommunicator
    {
        bool connect();
        bool disconnect();
        bool accessToResource(string resource);
        string currentResource();
        bool releaseResources();
        bool releaseCurrentResource();
        bool releaseResource(string resource);
    }

    namespace CablePacketRoute
    {
        /// <summary>
        /// Declared in a nested namespace, so its full name is
        /// Welvidor.BelviLix.CablePacketRoute.ICancelled.
        /// </summary>
        public interface ICancelled
        {
            bool isCancelled();
        }
    }

    public interface IRevConnectionAdjuster
    {
        /// <summary>
        /// adjustPosition returns void, so any outcome shows only through changes made to the two
        /// connectors or an exception.
        /// </summary>
        void adjustPosition(CRevConnector con1, CRevConnector con2);
    }

    namespace ExceptionReports
    {
        /// <summary>
        /// internal, so it is visible only inside this assembly. Read and Write share one signature
        /// of a file path and a CRevReportData, and each returns bool.
        /// </summary>
        internal interface IRevReportReaderWriter
        {
            bool Read(System.String file, CRevReportData data);
            bool Write(System.String file, CRevReportData data);
        }
    }

    /// <summary>
    /// Several members take or return raw CMrvVersionInfo pointers, so callers and implementers
    /// need an unsafe context.
    /// </summary>
    public interface IRevConvertable
    {
        unsafe CMrvVersionInfo* get_convertableTo(CMrvVersionInfo* version);
        /// <summary>
        /// IndexerName gives this indexer the metadata name currentVersion instead of Item, so
        /// other .NET languages see it as a property named currentVersion that takes a version
        /// pointer.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerNameAttribute("currentVersion")]
        unsafe CMrvVersionInfo* this[CMrvVersionInfo* version] { get; }
        CRevConversionError status { get; }
        System.Collections.Generic.List<string> warnings { get; }
        CRevOperationResult conversionResult { get; }
        unsafe bool convertTo(CMrvVersionInfo* toVersion);
        bool needsConversion();
    }

    /// <summary>
    /// Two independent get/set flags, so both can be true at once; the names are spelled desription
    /// as declared.
    /// </summary>
    public interface IRevDescProjectItem
    {
        bool desriptionMissing { get; set; }
        bool desriptionConflict { get; set; }
    }

    /// <summary>
    /// Has the same parameters as the Windows Forms KeyEventHandler but returns int, so the two
    /// delegate types are not interchangeable.
    /// </summary>
    public delegate int KeyEventHandlerMC(object sender, System.Windows.Forms.KeyEventArgs e);

    /// <summary>
    /// Both methods take the parameter data as an IDataAdapter and return bool. status exposes the
    /// finer ExcelIOError codes declared above.
    /// </summary>
    public interface IRevExcelImportExport
    {
        bool importData(string path, System.Data.IDataAdapter paramterData);
        bool exportData(CRevExcelExportOptions opt, System.Data.IDataAdapter paramterData);
        ExcelIOError status { get; }
    }

    namespace FindAndReplace
    {
        internal interface IGlobalChanger
        {
            void save();
        }
    }

    public interface IRevHexItem
    {
        int id { get; set; }
        string name { get; set; }
        string description { get; set; }
        /// <summary>
        /// optionsToHex takes a CChBuffer pointer and a CMrvProject pointer and returns a CChBuffer
        /// pointer. hexToOptions takes only the buffer, so the project pointer is passed in one
        /// direction only.
        /// </summary>
        unsafe CChBuffer* optionsToHex(CChBuffer* buffer, CMrvProject* prj);
        unsafe bool hexToOptions(CChBuffer* hex);
    }

    internal interface IRevHybridPipeDevice
    {
        CRevPipeDevice pipingElement { get; }
    }

    /// <summary>
    /// TemporaryCreateSimilar is the only small value; the others are fixed hex numbers that a cast
    /// from int matches only exactly.
    /// </summary>
    public enum InvokableCommand : int
    {
        TemporaryCreateSimilar = 1,
        CreateSimilar = 0x000082a1,
        DrawDuct = 0x00001463,
        DrawPipe = 0x00001778,
        DrawConduit = 0x0000201a,
        DrawCableTray = 0x00002019
    }

    namespace FindAndReplace.Replacers
    {
        namespace AirTerminal
        {
            /// <summary>
            /// A concrete subclass must override all three position methods. Each receives the old
            /// position, the old and new configs, a connection point and reducer_mm. Only
            /// getNewPositionMovable also takes ductLengthChangeLimit_mm.
            /// </summary>
            internal abstract class CConnected : CAirTerminalReplacer
            {
                protected abstract CNewPosition getNewPositionMovable(CPosition posOld, CConfig cfgOld, CConfig cfgNew, Autodesk.Revit.DB.XYZ ptConn_mm, double ductLengthChangeLimit_mm, double reducer_mm);
                protected abstract CNewPosition getNewPositionImmovable(CPosition posOld, CConfig cfgOld, CConfig cfgNew, Autodesk.Revit.DB.XYZ ptConn_mm, double reducer_mm);
                protected abstract CNewPosition getNewPositionFlexible(CPosition posOld, CConfig cfgOld, CConfig cfgNew, Autodesk.Revit.DB.XYZ ptConn_mm, double reducer_mm);
            };
        }

        namespace AirTerminal
        {
            /// <summary>
            /// A subclass overrides a single getNewPosition, which has no connection point or
            /// reducer arguments.
            /// </summary>
            internal abstract class CDisconnected : CAirTerminalReplacer
            {
                protected abstract CNewPosition getNewPosition(CPosition posOld, CConfig cfgOld, CConfig cfgNew);
            };
        }

        namespace Assemblies
        {
            /// <summary>
            /// Subclasses must supply getAssemblyAnchorElement, which maps one assembly element to
            /// another CRevElement.
            /// </summary>
            internal abstract class CAssemblyReplacer : CReplacer
            {
                protected abstract CRevElement getAssemblyAnchorElement(CRevElement asmElem);
            };
        }

        namespace DuctPipeComponent
        {
            /// <summary>
            /// The four fields are protected and set nowhere in this class. Subclasses therefore
            /// start with null for the two strings and 0.0 for the two doubles until they assign
            /// them.
            /// </summary>
            internal abstract class CDuctPipeComponentReplacer : CReplacer
            {
                protected System.String m_param_insulationSerie;
                protected System.Double m_param_insulationThickness;
                protected System.String m_param_liningSerie;
                protected System.Double m_param_liningThickness;
            };
        }

        namespace Sprinkler
        {
            /// <summary>
            /// Unlike the air-terminal CConnected, this class declares no flexible case, so a
            /// subclass overrides two methods. The two classes share a simple name and are told
            /// apart only by namespace.
            /// </summary>
            internal abstract class CConnected : CSprinklerReplacer
            {
                protected abstract CNewPosition getNewPositionMovable(CPosition posOld, CConfig cfgOld, CConfig cfgNew, Autodesk.Revit.DB.XYZ ptConn_mm, double ductLengthChangeLimit_mm, double reducer_mm);
                protected abstract CNewPosition getNewPositionImmovable(CPosition posOld, CConfig cfgOld, CConfig cfgNew, Autodesk.Revit.DB.XYZ ptConn_mm, double reducer_mm);
            };
        }

        namespace Sprinkler
        {
            internal abstract class CDisconnected : CSprinklerReplacer
            {
                protected abstract CNewPosition getNewPosition(CPosition posOld, CConfig cfgOld, CConfig cfgNew);
            };
        }

        namespace Valve3Port
        {
            /// <summary>
            /// Declares the same four fields as CDuctPipeComponentReplacer. Both derive from
            /// CReplacer, not from each other, so code handling both must reach each class's fields
            /// separately.
            /// </summary>
            internal abstract class C3PortValveReplacer : CReplacer
            {
                protected System.String m_param_insulationSerie;
                protected System.Double m_param_insulationThickness;
                protected System.String m_param_liningSerie;
                protected System.Double m_param_liningThickness;
            };
        }
    }

    namespace Interfaces
    {
        public interface IRevInstallationOffsetOptions
        {
            bool isConnectionOffsetAvailable { get; }
            bool isTopOffsetEnabled { get; set; }
            bool isTopOffsetCollarLockingEnabled { get; set; }
            bool isBottomOffsetEnabled { get; set; }
            bool isCollarLengthEnabled { get; set; }
            bool isInstallationOffsetEnabled { get; set; }
            bool isElectricalDevice { get; }
            double productInstallationOffset { get; set; }
            double productInstallationFaceOffset { get; set; }
            CRevProductOffsetProvider offsetProvider { get; }
            bool isAdjustableSuspension { get; }
        }

        public interface IRevInstallationOptionProvider
        {
            System.Collections.Generic.List<int> allowedPartClasses { get; set; }
            System.Collections.Generic.List<Autodesk.Revit.DB.BuiltInCategory> allowedCategories { get; set; }
            bool installOneInstance { get; set; }
            bool isSystemSelectionAllowed { get; set; }
        }
    }

    namespace Install
    {
        public enum CRevInstallationMethod : int
        {
            Default = 0,
            RadiatorToSpace = 1,
            PickValueFromSpace = 2,
            InstallToSpace = 3,
            SetProperties = 4,
        }
        /// <summary>
        /// RadiatorToSpace and InstallToSpace also appear in CRevInstallationMethod but with
        /// different numbers: 7 against 1, and 8 against 3. Converting between the two enums has to
        /// go by name, not by casting the int.
        /// </summary>
        public enum CRevInstallationResult : int
        {
            Undefined = 0,
            Exit = 1,
            Cancel = 2,
            FinishProduct = 3,
            FinishArray = 4,
            SelectProduct = 5,
            CreateSimilar = 6,
            RadiatorToSpace = 7,
            InstallToSpace = 8,
        }

        public enum CRevPickSimilarResult : int
        {
            Success = 0x000000,
            Canceled = 0x000001,
            InvalidSelection = 0x000002,
        }
        /// <summary>
        /// No underlying type is given, so C# makes it int; none at 0 is the default.
        /// </summary>
        public enum SpaceInstallationType
        {
            none = 0x00,
            space = 0x01,
            spaceRotated = 0x02,
            spaceCeiling = 0x03,
            directionalNorth = 0x04,
            noDirectional = 0x05
        }
    }

    namespace Interfaces
    {
        /// <summary>
        /// installOneInstance and isSystemSelectionAllowed are also declared with get and set on
        /// IRevInstallationOptionProvider. A class implementing both interfaces satisfies both with
        /// one public property each.
        /// </summary>
        public interface IRevInstallationOptions
        {
            bool componentInstallation { get; }
            bool angledComponentInstallation { get; }
            bool isFaceOffsetAllowed { get; }
            bool onlyTopAndBottomAllowed { get; }
            int attachedProductClass { get; set; }
            bool isEndOfDuctAllowed { get; }
            bool isSideOfDuctAllowed { get; }
            bool isArrayAllowed { get; }
            bool isArrayDrawAreaAllowed { get; }
            bool isArrayDefineAreaAllowed { get; }
            bool isArrayDrawLineAllowed { get; }
            bool isArrayPickSpaceAllowed { get; }
            bool isArrayPickDetailLineAllowed { get; }
            bool isArrayGridInstallationAllowed { get; }
            bool showRadiatorPreview { get; }
            bool isFaceAllowed { get; }
            bool isVerticalFaceAllowed { get; }
            bool isGridInstallationAllowed { get; }
            bool isVerticalRotationAllowed { get; }
            bool isSmartCollarAllowed { get; }
            bool installOneInstance { get; set; }
            bool isSystemSelectionAllowed { get; set; }
        }

        public interface IRevMCInjectable
        {
            bool injectTo(Autodesk.Revit.DB.Element element);
        }
    }

    /// <summary>
    /// installSymbol takes a FamilySymbol, the type createSymbol returns. Reading and saving work
    /// on a Family, and selectSymbol takes a window handle.
    /// </summary>
    public interface IRevMcsSymbol
    {
        bool selectSymbol(System.IntPtr hwnd);
        System.Drawing.Image getPreviewImg(int width, int height);
        Autodesk.Revit.DB.FamilySymbol createSymbol();
        System.Collections.Generic.List<Autodesk.Revit.DB.Element> installSymbol(Autodesk.Revit.DB.FamilySymbol familySymbol);
        bool readSymbol(Autodesk.Revit.DB.Family family);
        bool saveSymbol(Autodesk.Revit.DB.Family family);
        string readSymbolId(Autodesk.Revit.DB.Family family);
    }

    public interface IRevRevitAddIn
    {
        System.IntPtr WindowHandle { get; }
        System.IntPtr MsgWindowHandle { get; }
        Welvidor.RevitAPI.Communication.ExternalTaskManager taskManager { get; }
        Autodesk.Revit.UI.UIApplication UIApp { get; }
    }

    /// <summary>
    /// All five fields are int, and a C# struct defaults to sequential layout, so this field order
    /// is the order used when the struct is marshalled.
    /// </summary>
    public struct KeyboardHookStruct
    {
        public int vkCode;
        public int scanCode;
        public int flags;
        public int time;
        public int dwExtraInfo;
    }

    public enum KeyReactType : int
    {
        NumberKey = 0,
        ArrowKey = 1,
        KeyList = 2,
    }

    /// <summary>
    /// The codes run in steps of two from 0x8500 to 0x8514, then jump to 0x8542 for
    /// SystemElementNotFound. Each is a fixed number, so a new member needs an unused value.
    /// </summary>
    public enum MergeMessageCodes : int
    {
        Success = 0x00008500,
        TargetParamNotFound = 0x00008502,
        TargetParamReadOnly = 0x00008504,
        TargetParamNonText = 0x00008506,
        SourceParamNotFound = 0x00008508,
        FormulaParamNotNumeric = 0x0000850A,
        ParamSettingFailed = 0x0000850C,
        ElementWsPermissionDenied = 0x0000850E,
        HostElementNotFound = 0x00008510,
        HostNotSupported = 0x00008512,
        MissingValidation = 0x00008514,
        SystemElementNotFound = 0x00008542,
    }

    /// <summary>
    /// pt comes first, so its two ints take the first eight bytes, followed by three more ints in
    /// declaration order.
    /// </summary>
    public struct MouseHookStruct
    {
        public POINT pt;
        public int hwnd;
        public int wHitTestCode;
        public int dwExtraInfo;
    }

    public enum MouseReactType : int
    {
        Pixels = 0,
        Time = 1,
    }

    /// <summary>
    /// NotKnown is 0, so an unset result reads as NotKnown rather than Success.
    /// </summary>
    public enum NeighbourSearchResult : int
    {
        NotKnown = 0,
        Success = 1,
        Failed = 2,
        OpenEnd = 3,
        WireLoop = 4,
    }

    public enum NormalZoomMode : int
    {
        Exact = 0,
        Minimum = 1,
        Maximum = 2,
    }

    public struct POINT
    {
        public int x;
        public int y;
    }

    /// <summary>
    /// The XmlEnum strings equal the member names, so the XML text matches the C# names today. A C#
    /// rename alone would not change the XML.
    /// </summary>
    public enum ParameterConfigContext : int
    {
        [System.Xml.Serialization.XmlEnum("Default")]
        Default = 0,
        [System.Xml.Serialization.XmlEnum("ObjectIdFormat")]
        ObjectIdFormat = 1,
    }

    /// <summary>
    /// Values start at 100, so 0 names no mapping.
    /// </summary>
    public enum ParameterMappings : int
    {
        DirectivityCoefficient = 100,
        TerminalSoundLevel = 101,
        AbsorptionCoefficient = 102,
        ReverberationTime = 103,
        TotalSoundLevel = 104
    }

    public enum ParameterRange : int
    {
        CurrentView = 1,
        Selection = 2,
        levels = 3,
        All = 4,
    }

    public enum PipeConnectionCommandEvents : int
    {
        None = 0,
        drawNetwork = 1,
        confChanged = 2,
        heightRequested = 3,
        alignmentRequested = 4,
        viewChanged = 5,
        zoom = 6,
    }

    /// <summary>
    /// Size = 16 fixes the struct at 16 bytes, the size of two doubles. Only the first 8 bytes are
    /// declared, as m_storage; the rest has no field.
    /// </summary>
    [System.Runtime.CompilerServices.NativeCppClassAttribute]
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    internal struct Point2D
    {
        private double m_storage;
    }

    /// <summary>
    /// Size = 24 fixes the struct at 24 bytes, the size of three doubles. Only the first 8 are
    /// declared, as m_storage.
    /// </summary>
    [System.Runtime.CompilerServices.NativeCppClassAttribute]
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 24)]
    internal struct Point3D
    {
        private double m_storage;
    }

    public enum PointByDistMode : int
    {
        OnePoint = 0,
        TwoPoint = 1,
    }

    public enum PreSelectionMode
    {
        Ignore = 0,
        AutoSelect = 1,
        Include = 2,
    }

    public partial class CRevOutlineComparer : System.Collections.Generic.IComparer<Autodesk.Revit.DB.Outline>
    {
        /// <summary>
        /// Both fields are private, so only the class's own members can reach them.
        /// IComparer&lt;Outline&gt; requires a Compare(Outline, Outline) method returning negative,
        /// zero or positive.
        /// </summary>
        private bool m_compareLocation;
        private Autodesk.Revit.DB.XYZ m_sortDirection;
    }

    public enum PressureTypeEnum
    {
        StaticPressure = 0,
        TotalPressure = 1
    }

    /// <summary>
    /// Both fields are private and unset here, so they hold null until a member of the class
    /// assigns them.
    /// </summary>
    public class CRevPolygon
    {
        private System.Collections.Generic.List<Autodesk.Revit.DB.Curve> m_edges;
        private Autodesk.Revit.DB.PlanarFace m_face;
    }

    public enum PropertyArrayId : int
    {
        NoPropArray = 0,
        schematicPropArray = 1,
        ProductPropArray = 2,
        ElvSystemDiagramSimulationRouting = 3,
        RiserSwitchRoomsToCustomType = 4,
        SchematicDiagramSimulationRouting = 5,
    }

    public enum PropertyUpdateMode : int
    {
        PostInstall = 0,
        RealTime = 1,
        Always = 2,
    }

    namespace Interfaces
    {
        /// <summary>
        /// The indexer is renamed to valueByString, so its accessor is get_valueByString. That
        /// leaves get_Item and set_Item free for the explicit methods declared next. Implementers
        /// must also supply CompareTo and applyToElement from the inherited interfaces.
        /// </summary>
        public interface IRevBimData : System.IComparable, IRevElementApplicable
        {
            [System.Runtime.CompilerServices.IndexerNameAttribute("valueByString")]
            object this[string id] { get; }
            object get_Item(string id);
            void set_Item(string id, object val);
            bool isEmpty { get; }
            bool get_hasValue(string id);
            void setValue(string id, object val);
        }

        /// <summary>
        /// setBimData reports success as bool. validate returns a list of IRevBimItem and takes its
        /// argument as a plain object.
        /// </summary>
        public interface IRevBimItem
        {
            bool setBimData(IRevBimData bimData);
            System.Collections.Generic.List<IRevBimItem> validate(object param);
        }

        public interface IRevDocumentProduct
        {
            string name { get; }
            bool instanceBased { get; }
            Autodesk.Revit.DB.ElementType type { get; }
            Autodesk.Revit.DB.Family family { get; }
        }

        public interface IRevElementApplicable
        {
            bool applyToElement(Autodesk.Revit.DB.Element element);
        }

        public interface IRevEnvironmentDemand
        {
            CRevOperationResult checkDemand(Autodesk.Revit.DB.Document doc);
        }

        public interface IRevEnvironmentDemandProvider
        {
            System.Collections.Generic.List<IRevEnvironmentDemand> environmentDemands { get; }
            System.Collections.Generic.List<IRevEnvironmentDemand> applicationDemands { get; }
        }

        /// <summary>
        /// Adds checkEndDemand to the inherited checkDemand, so an implementer supplies both, each
        /// returning a CRevOperationResult for a document.
        /// </summary>
        public interface IRevFiniteScopeDemand : IRevEnvironmentDemand
        {
            CRevOperationResult checkEndDemand(Autodesk.Revit.DB.Document doc);
        }

        public interface IRevMessageHandler
        {
            void addMessage(int msgId, string defaultText);
        }
    }

    namespace GUI
    {
        /// <summary>
        /// Size = 40 fixes the struct at 40 bytes, five Int64 slots. Only the first slot is
        /// declared, as m_storage.
        /// </summary>
        [System.Runtime.CompilerServices.NativeCppClassAttribute]
        [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 40)]
        internal struct CWpfKeepAlive
        {
            private System.Int64 m_storage;
        }
    }

    /// <summary>
    /// Stores four edges rather than a size. Width is right − left and height is bottom − top, so
    /// left 10 and right 110 give a width of 100.
    /// </summary>
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    public enum ReplaceRange : int
    {
        Selection = 1,
        Project = 2,
    }

    public enum SewerCommandEvents : int
    {
        None = 0,
        drawNetwork = 1,
        confChanged = 2,
        anglePairChanged = 3,
        viewChanged = 4,
        zoom = 5,
    }

    public enum SpaceType : int
    {
        Unknown = 0,
        Radio_Tv = 1,
        Theater_LectHall = 2,
        Office_Lib_Flat = 3,
        Hospital_Church = 4,
        LChurch_Factory = 5,
    }

    /// <summary>
    /// Flags with bits 1 and 2, so Systems | SystemTypes is 3. There is no zero member, so
    /// default(SystemFilterMode) is 0 and prints as "0".
    /// </summary>
    [System.Flags]
    public enum SystemFilterMode : int
    {
        Systems = 0x01,
        SystemTypes = 0x02,
    }

    public enum TwoDSymbolRfaCategory : int
    {
        None = 0,
        Annotative = 1,
        DetailItem = 2,
        ThreeDGeneric = 3,
    }

    public enum UnitConversionMethod : int
    {
        ConvertToDefaultUnits = 0,
        ConvertToRevitUiUnits = 1,
        ConvertToBelvilixUiUnits = 2,
    }

    /// <summary>
    /// Values step by two from 0x830E to 0x8312 and then to 0x8316, so 0x8314 is not a member of
    /// this enum.
    /// </summary>
    public enum UpdateErrors : int
    {
        ParameterNotFound = 0x0000830E,
        ParameterReadOnly = 0x00008310,
        ElementNotModifiable = 0x00008312,
        ParameterSettingFailed = 0x00008316,
    }

    /// <summary>
    /// Updated is 0, so an unassigned UpdateResult reads as Updated.
    /// </summary>
    public enum UpdateResult : int
    {
        Updated = 0,
        NoChanges = 1,
        NoPermission = 2,
    }

    /// <summary>
    /// The members run 0 to 8 in order, then AllDataNeeded sits at 100. A range check up to
    /// FluidType leaves it out.
    /// </summary>
    public enum VirtualDataContentId : int
    {
        NoDataNeeded = 0,
        PipeBalancingMethod = 1,
        VentBalancingMethod = 2,
        PipeSizingMethod = 3,
        VentSizingMethod = 4,
        GasDiversity = 5,
        GasType = 6,
        ObjectStatus = 7,
        FluidType = 8,
        AllDataNeeded = 100,
    }

    /// <summary>
    /// Without explicit values, the members are 0 to 4, with None as the default.
    /// </summary>
    public enum VirtualProjectStates : int
    {
        None,
        Ready,
        RealoadQpd,
        ReadCategories,
        ReadAll,
    }

    public delegate int WindowEnumProc(System.IntPtr hwnd, System.IntPtr lparam);

    public enum WireStatus : int
    {
        Error = 0,
        Cancel = 1,
        Success = 2,
    }

    /// <summary>
    /// BelviLix is 0. API and APIThirdParty follow as 1 and 2.
    /// </summary>
    public enum qpdPartClassCheckCall
    {
        BelviLix = 0,
        API,
        APIThirdParty,
    }

    /// <summary>
    /// keepDataset is set to 1 and dsicard follows as 2. No member is 0, so
    /// default(worksharingDiscard) has no name.
    /// </summary>
    public enum worksharingDiscard : int
    {
        keepDataset = 1,
        dsicard
    }
}
