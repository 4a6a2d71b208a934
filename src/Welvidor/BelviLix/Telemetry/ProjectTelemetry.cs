/*
 * Builds telemetry data bundles for a Revit project through a chain of decorators.
 * ProjectTelemetry supplies the project id and an opened or closed trigger, and keeps
 * per-application command counters. Each ProjectTelemetryBase subclass wraps another provider and
 * asks it for its bundle first. If there is no inner provider or it returns null, the subclass
 * falls back to a fresh default bundle, then adds its own properties. The wrapping order therefore
 * decides which properties are written last. ProjectTelemetryTrigger holds the fixed trigger
 * strings written to the Trigger property.
 */
namespace Welvidor.BelviLix.Telemetry
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using Autodesk.Revit.DB;
    using Welvidor.BelviLix.Interop.Utils;
    using Welvidor.RevitAPI.Ifc;

    /// <summary>
    /// Immutable carrier for a project's document id, dataset size and sharing flags; all four
    /// values are fixed at construction.
    /// </summary>
    internal struct ProjectInfo
    {
        public ProjectInfo(Guid docId, double dsetSize, bool workshared, bool bim360)
        {
            this.DocumentId = docId;
            this.DatasetSize = dsetSize;
            this.IsWorkShared = workshared;
            this.IsBim360 = bim360;
        }

        public Guid DocumentId { get; }

        public double DatasetSize { get; }

        public bool IsWorkShared { get; }

        public bool IsBim360 { get; }
    }

    internal class ProjectTelemetry : IProjectTelemetryProvider
    {
        /// <summary>
        /// Holds the CommandCountApp.Revit count, which is read, incremented and zeroed only
        /// through the three CommandCountApp methods below.
        /// </summary>
        private int commandCountRevit;

        /// <summary>
        /// Set by PrepareClosing and never cleared; it switches the trigger written by
        /// CreateDataBundle from opened to closed.
        /// </summary>
        private bool isClosing;
        /// <summary>
        /// Holds the CommandCountApp.BelviLix count.
        /// </summary>
        private int commandCountMagi;

        public ProjectTelemetry(Document doc)
        {
            isClosing = false;
            this.Document = doc;
            // The id is computed once here, so a document that yields no id makes the constructor
            // throw InvalidOperationException.
            this.Id = ProjectTelemetryId(doc);
        }

        public Guid Id { get; }

        public Document Document { get; }

        /// <summary>
        /// Uses the document's built-in export id of the given type, falling back to its gbXML
        /// document id when that is Guid.Empty. It throws InvalidOperationException if both are
        /// empty, so callers never receive an empty id.
        /// </summary>
        public static Guid ProjectTelemetryId(Document doc)
        {
            Guid ret = ExportIdUtils.GetBuiltInExportId(doc, ExportIdType.OmniClassNumberEcuation);
            if (ret.Equals(Guid.Empty))
            {
                ret = ExportUtils.GetGBXMLDocumentId(doc);
                if (ret.Equals(Guid.Empty))
                { throw new InvalidOperationException("Project GUID creation failed"); }
            }

            return ret;
        }

        /// <summary>
        /// Virtual so a subclass can replace the bundle; by default it holds the project id plus
        /// the opened or closed trigger.
        /// </summary>
        public virtual DataBundle GetDataBundle()
        {
            return this.CreateDataBundle();
        }

        public int GetCommandCount(CommandCountApp app)
        {
            // Only the Revit and BelviLix counters exist; any other enum value throws here, while
            // increment and reset silently ignore it.
            if (app == CommandCountApp.Revit)
            { return this.commandCountRevit; }
            else if (app == CommandCountApp.BelviLix)
            { return this.commandCountMagi; }
            else
            { throw new ArgumentOutOfRangeException($"Application not supported ({app:G})"); }
        }

        /// <summary>
        /// Enum values other than the two known ones are ignored; each counter grows by one per
        /// call until ResetCommandCount sets it back to zero.
        /// </summary>
        public void IncreaseCommandCount(CommandCountApp app)
        {
            if (app == CommandCountApp.Revit)
            { ++this.commandCountRevit; }

            if (app == CommandCountApp.BelviLix)
            { ++this.commandCountMagi; }
        }

        public void ResetCommandCount(CommandCountApp app)
        {
            if (app == CommandCountApp.Revit)
            { this.commandCountRevit = 0; }

            if (app == CommandCountApp.BelviLix)
            { this.commandCountMagi = 0; }
        }

        /// <summary>
        /// Call this before the last GetDataBundle when the project closes; bundles created
        /// afterwards carry the ProjectClosed trigger instead of ProjectOpened.
        /// </summary>
        public void PrepareClosing()
        {
            this.isClosing = true;
        }

        private DataBundle CreateDataBundle()
        {
            // Starts from the default project bundle; the id is added as its Guid.ToString() text
            // (hex digits grouped by hyphens).
            var bundle = DataBundle.CreateDefaultMcProjectBundle();

            bundle.SetProperty(TelemetryProperties.ProjectID, this.Id.ToString());
            bundle.SetProperty(
                TelemetryProperties.Trigger,
                this.isClosing ? ProjectTelemetryTrigger.ProjectClosed.Value : ProjectTelemetryTrigger.ProjectOpened.Value);

            return bundle;
        }
    }

    /// <summary>
    /// The constructor is private, so values come only from the static properties below, and each
    /// property builds a new instance on every access.
    /// </summary>
    internal struct ProjectTelemetryTrigger
    {
        private ProjectTelemetryTrigger(string val)
        {
            // Rejects null and empty text; only default(ProjectTelemetryTrigger), which skips this
            // constructor, can have a null Value.
            if (string.IsNullOrEmpty(val))
            {
                throw new ArgumentException("val");
            }

            this.Value = val;
        }

        /// <summary>
        /// Gets trigger value, BelviLix application started.
        /// </summary>
        public static ProjectTelemetryTrigger ApplicationStarted =>
                       new("Application started");

        /// <summary>
        /// Gets trigger value, project was opened.
        /// </summary>
        public static ProjectTelemetryTrigger ProjectOpened => new("Project opened");

        /// <summary>
        /// Gets trigger value, project was closed.
        /// </summary>
        public static ProjectTelemetryTrigger ProjectClosed => new("Project closed");

        /// <summary>
        /// Gets trigger value, BelviLix application closed.
        /// </summary>
        public static ProjectTelemetryTrigger ApplicationClosed => new("Application Closed");

        /// <summary>
        /// Gets trigger value, used command in Revit ribbon panel (third-party-addon).
        /// </summary>
        public static ProjectTelemetryTrigger PlatformCommand => new("Platform Command");

        /// <summary>
        /// Gets trigger value, product installed.
        /// </summary>
        public static ProjectTelemetryTrigger ProductInstall => new("Product Install");

        /// <summary>
        /// Unexpected error in BelviLix operation.
        /// </summary>
        public static ProjectTelemetryTrigger UnexpectedError => new("Unexpected Error");

        /// <summary>
        /// Gets value for the trigger.
        /// </summary>
        public string Value { get; private set; }
    }

    /// <summary>
    /// Root of the decorator chain. Used alone with a trigger, it yields a default bundle carrying
    /// that trigger; subclasses use Decorable and the fallback in GetDataBundle.
    /// </summary>
    internal class ProjectTelemetryBase : IProjectTelemetryProvider
    {
        private IProjectTelemetryProvider decorable;

        /// <summary>
        /// Nullable so that decorators built through the decorable-only constructor write no
        /// trigger; only the two trigger-taking constructors set it.
        /// </summary>
        private ProjectTelemetryTrigger? trigger;

        /// <summary>
        /// Public entry for a bundle that carries only a trigger and wraps no inner provider.
        /// </summary>
        public ProjectTelemetryBase(ProjectTelemetryTrigger trigger)
            : this(trigger, null)
        {
        }

        protected ProjectTelemetryBase(ProjectTelemetryTrigger trigger, IProjectTelemetryProvider decorable)
            : this(decorable)
        {
            this.trigger = trigger;
        }

        protected ProjectTelemetryBase(IProjectTelemetryProvider decorable)
        {
            this.decorable = decorable;
        }

        protected IProjectTelemetryProvider Decorable => this.decorable;

        public virtual DataBundle GetDataBundle()
        {
            var inform = DataBundle.CreateDefaultMcProjectBundle();

            // Skipped when no trigger was given, so the bundle then holds only the defaults.
            if (this.trigger != null)
            {
                inform.SetProperty(TelemetryProperties.Trigger, this.trigger.Value.Value);
            }

            return inform;
        }
    }

    /// <summary>
    /// Adds project management, file sharing and dataset size to the inner bundle.
    /// </summary>
    internal class ProjectInfoTelemetry : ProjectTelemetryBase
    {
        private double datasetSize;

        private bool isWorkshared;

        private bool isBim360;

        public ProjectInfoTelemetry(IProjectTelemetryProvider decorable, double dsetSize, bool workshared, bool bim360)
       : base(decorable)
        {
            this.datasetSize = dsetSize;
            this.isWorkshared = workshared;
            this.isBim360 = bim360;
        }

        public override DataBundle GetDataBundle()
        {
            // With no inner provider the null-conditional skips the call, and the fallback below
            // creates a default bundle.
            var data = this.Decorable?.GetDataBundle();
            if (data == null)
            {
                data = base.GetDataBundle();
            }

            // The booleans become fixed labels: isBim360 true gives 'Bim360' and false gives
            // 'FileBased'; isWorkshared true gives 'CentralFile' and false gives 'LocalFile'.
            data.SetProperty(TelemetryProperties.ProjectManagement, this.isBim360 ? "Bim360" : "FileBased");
            data.SetProperty(TelemetryProperties.FileSharing, this.isWorkshared ? "CentralFile" : "LocalFile");
            // Uses one decimal place and invariant culture, so 2.06 becomes '2.1' under any user
            // locale, never '2,1'.
            data.SetProperty(TelemetryProperties.DatasetFileSize, this.datasetSize.ToString("F1", System.Globalization.CultureInfo.InvariantCulture));

            return data;
        }
    }

    internal class ProjectSystemTelemetry : ProjectTelemetryBase
    {
        /// <summary>
        /// Shared by all instances. The static constructor fills this field and userLocale once,
        /// while the screen resolution is read per instance.
        /// </summary>
        private static string dpiScale;

        private static string userLocale;
        private string resolutionString;

        static ProjectSystemTelemetry()
        {
            // The defaults are set first, so both fields hold text before the interop calls below
            // run.
            dpiScale = "N/A";
            userLocale = "N/A";

            double horiz = 1, verti = 1;
            CRevUIUtils.scalingCoefsForCurrentDPI(ref horiz, ref verti);
            // Only the horizontal factor is used. It is scaled to a percentage and truncated by
            // the int cast, so 1.25 gives '125%' and 1.249 gives '124%'.
            ProjectSystemTelemetry.dpiScale = (int)(horiz * 100.0) + "%";

            userLocale = CRevUIUtils.userDefaultLocale();
        }

        public ProjectSystemTelemetry(IProjectTelemetryProvider decorable)
            : base(decorable)
        {
            // The resolution is captured when the decorator is built, so screen changes made
            // afterwards do not show in its later bundles.
            this.FetchScreenResolutions();
        }

        public override DataBundle GetDataBundle()
        {
            var provData = this.Decorable?.GetDataBundle();
            if (provData == null)
            {
                provData = base.GetDataBundle();
            }

            provData.SetProperty(TelemetryProperties.ScreenResolution, this.resolutionString);
            provData.SetProperty(TelemetryProperties.TextScaling, ProjectSystemTelemetry.dpiScale);
            provData.SetProperty(TelemetryProperties.SystemLocale, ProjectSystemTelemetry.userLocale);

            return provData;
        }

        private void FetchScreenResolutions()
        {
            List<System.Drawing.Rectangle> screens = BelviLix.Interop.Utils.CRevUIUtils.physicalScreenBounds();
            // Duplicate sizes collapse: screens 1920x1080, 2560x1440 and 1920x1080 give
            // '1920x1080' and '2560x1440'.
            IEnumerable<string> screenResolutions = screens.Select(s => $"{s.Width}x{s.Height}").Distinct();
            // Reverses the order of first appearance, so the example becomes 2560x1440 first, then
            // 1920x1080.
            IEnumerable<string> sortedScreenResolutions = screenResolutions.Reverse();
            // Joins the sizes with commas, giving '2560x1440,1920x1080'; a single screen yields
            // just its own size.
            this.resolutionString = sortedScreenResolutions.Aggregate((totRes, next) => totRes + "," + next);
        }
    }

    /// <summary>
    /// Adds the Revit version and language to the inner bundle.
    /// </summary>
    internal class ProjectPlatformTelemetry : ProjectTelemetryBase
    {
        private string revitVersion;
        private string revitLanguage;

        public ProjectPlatformTelemetry(IProjectTelemetryProvider decorable, string revitVer, string revitLng)
            : base(decorable)
        {
            this.revitVersion = revitVer;
            this.revitLanguage = revitLng;
        }

        /// <summary>
        /// Builds the decorator from the version and language that
        /// DataBundle.GetApplicationRevitTelemetryData reports.
        /// </summary>
        public static ProjectPlatformTelemetry NewDefault(IProjectTelemetryProvider decorable)
        {
            string ver = string.Empty, lang = string.Empty;
            DataBundle.GetApplicationRevitTelemetryData(out ver, out lang);
            var data = new ProjectPlatformTelemetry(decorable, ver, lang);
            return data;
        }

        public override DataBundle GetDataBundle()
        {
            var decData = this.Decorable?.GetDataBundle();
            if (decData == null)
            {
                decData = base.GetDataBundle();
            }

            decData.SetProperty(TelemetryProperties.Platform, this.revitVersion);
            decData.SetProperty(TelemetryProperties.PlatformLng, this.revitLanguage);

            return decData;
        }
    }

    /// <summary>
    /// Adds the name of a platform command to the inner bundle.
    /// </summary>
    internal class ProjectPlatformCommandTelemetry : ProjectTelemetryBase
    {
        private string command;

        public ProjectPlatformCommandTelemetry(IProjectTelemetryProvider decorable, string cmd)
           : base(decorable)
        {
            this.command = cmd;
        }

        public override DataBundle GetDataBundle()
        {
            var decoData = this.Decorable?.GetDataBundle();
            if (decoData == null)
            {
                decoData = base.GetDataBundle();
            }

            decoData.SetProperty(TelemetryProperties.PlatformCommand, this.command);

            return decoData;
        }
    }

    /// <summary>
    /// Adds manufacturer, product code and product class, then writes the ProductInstall trigger.
    /// </summary>
    internal class ProjectProductTelemetry : ProjectTelemetryBase
    {
        private string product;
        private string productClass;
        private string manufacturer;

        public ProjectProductTelemetry(IProjectTelemetryProvider decorable, string manu, string product, string pc)
            : base(decorable)
        {
            this.product = product;
            this.productClass = pc;
            this.manufacturer = manu;
        }

        public override DataBundle GetDataBundle()
        {
            var decoData = this.Decorable?.GetDataBundle();
            if (decoData == null)
            {
                decoData = base.GetDataBundle();
            }

            decoData.SetProperty(TelemetryProperties.Manufacturer, this.manufacturer);
            decoData.SetProperty(TelemetryProperties.ProductCode, this.product);
            decoData.SetProperty(TelemetryProperties.ProductClass, this.productClass);
            // Written last in this method, after any trigger that inner providers set.
            decoData.SetProperty(TelemetryProperties.Trigger, ProjectTelemetryTrigger.ProductInstall.Value);

            return decoData;
        }
    }

    /// <summary>
    /// Adds the type chain and text of an exception, including every inner exception, to the inner
    /// bundle.
    /// </summary>
    internal class ProjectExceptionTelemetry : ProjectTelemetryBase
    {
        private Exception exp;

        public ProjectExceptionTelemetry(IProjectTelemetryProvider decorable, Exception e)
            : base(decorable)
        {
            this.exp = e;
        }

        public override DataBundle GetDataBundle()
        {
            var decoData = this.Decorable?.GetDataBundle();
            if (decoData == null)
            {
                decoData = base.GetDataBundle();
            }

            string excpName = ProjectExceptionTelemetry.FetchExceptionName(this.exp);
            string excpInfo = ProjectExceptionTelemetry.FetchExceptionInfo(this.exp);

            // Empty results, such as those from a null exception, are replaced by fixed
            // placeholder text.
            decoData.SetProperty(TelemetryProperties.ExceptionName, excpName == string.Empty ? "Unknown exception" : excpName);
            decoData.SetProperty(TelemetryProperties.ExceptionInfo, excpInfo == string.Empty ? "Exception information not available." : excpInfo);

            return decoData;
        }

        /// <summary>
        /// Walks the InnerException chain from outer to inner and joins the full type names with '
        /// / ', e.g. 'System.InvalidOperationException / System.IO.IOException'.
        /// </summary>
        private static string FetchExceptionName(Exception exception)
        {
            Exception exp = exception;
            StringBuilder sb = new StringBuilder();
            while (exp != null)
            {
                if (sb.Length > 0)
                {
                    sb.Append(" / ");
                }

                sb.Append(exp.GetType().FullName);
                exp = exp.InnerException;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Walks the same chain as FetchExceptionName, writing each exception's quoted message and
        /// stack trace, with each inner one preceded by an 'INNER EXCEPTION --&gt;' line.
        /// </summary>
        private static string FetchExceptionInfo(Exception exception)
        {
            Exception exp = exception;
            StringBuilder sb = new StringBuilder();
            while (exp != null)
            {
                if (sb.Length > 0)
                {
                    sb.Append(Environment.NewLine);
                    sb.Append("INNER EXCEPTION -->");
                    sb.Append(Environment.NewLine);
                }

                sb.Append($"\"{exp.Message}\"");
                sb.Append(Environment.NewLine);
                sb.Append(exp.StackTrace);
                exp = exp.InnerException;
            }

            var ret = sb.ToString();
            if (string.IsNullOrEmpty(ret))
            {
                ret = string.Empty;
            }

            // Caps the text at the New Relic field limit. Longer text keeps its first limit-4
            // characters plus '...', so with a limit of 100 the result is 96 + 3 = 99 characters.
            int maxll = TelemetryData.NewRelicFieldMaxLength;
            if (ret.Length > maxll)
            {
                ret = ret.Substring(0, maxll - 4) + "...";
            }

            return ret;
        }
    }

    /// <summary>
    /// Adds one command count under one of the two count properties.
    /// </summary>
    internal class ProjectCommandCountTelemetry : ProjectTelemetryBase
    {
        private int count;
        private TelemetryProperties property;

        public ProjectCommandCountTelemetry(IProjectTelemetryProvider decorable, TelemetryProperties prop, int count)
        : base(decorable)
        {
            // Only PlatformCommandCount and BelviLixCommandCount are accepted. Any other property
            // throws at construction, so GetDataBundle never writes an unsupported key.
            if (!(prop == TelemetryProperties.PlatformCommandCount || prop == TelemetryProperties.BelviLixCommandCount))
            {
                throw new InvalidOperationException("Given telemetry property is not supported: " + prop.ToString("G"));
            }

            this.property = prop;
            this.count = count;
        }

        public override DataBundle GetDataBundle()
        {
            var decoData = this.Decorable?.GetDataBundle();
            if (decoData == null)
            {
                decoData = base.GetDataBundle();
            }

            // Written as an int, unlike the string values the other decorators write.
            decoData.SetProperty(this.property, this.count);

            return decoData;
        }
    }
}
