/*
 * Holds the XML-serializable list of command ids that a contextual tab can enable, plus a default
 * list, an about/splash form that shows native version data, a lazily created holder for
 * command-replacement settings, and a lazily created external event handler for IFC batch export
 * that reads and clears a one-shot registry flag. The rest are Revit external commands whose
 * behavior is set mostly through attributes and base classes. Config lookups scan the item list in
 * order, so list order decides which entry wins. The splash form closes and disposes itself after
 * its timer fires.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.Serialization;
using Autodesk.Revit;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Microsoft.Win32;
using PmResources;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Command.Batch;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Features.Export;
using Welvidor.BelviLix.Interfaces;
using Welvidor.RevitAPI.Communication;


namespace Welvidor.BelviLix
{
	public partial class CRevContextualItem
	{
		/// <summary>
		/// Written as the "Enabled" XML attribute; the MarshalAs U1 attributes make the bool cross
		/// to native code as a single byte.
		/// </summary>
		[XmlAttribute(AttributeName = "Enabled")]
		public bool enabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get => m_enabled;
			[param: MarshalAs(UnmanagedType.U1)]
			set => m_enabled = value;
		}

		/// <summary>
		/// Sets the id through the command property and the flag through the enabled property, so
		/// both pass through the same accessors that XML serialization uses.
		/// </summary>
		public CRevContextualItem(Welvidor.BelviLix.Command.CommandId cmdId,
									[MarshalAs(UnmanagedType.U1)] bool enabled)
		{
			this.command = cmdId;
			this.enabled = enabled;
		}

		/// <summary>
		/// XmlSerializer needs a parameterless constructor to create items while reading; a new
		/// item starts with enabled false and the default command value.
		/// </summary>
		public CRevContextualItem()
		{
		}

		private Welvidor.BelviLix.Command.CommandId m_command;

		private bool m_enabled;
	}
}

namespace Welvidor.BelviLix
{
	/// <summary>
	/// Each list entry is written as a repeated "Item" element directly under this root, with no
	/// wrapper element around the list.
	/// </summary>
	[XmlRoot(ElementName = "ContextualTabItems")]
	public class CRevContextualTabConfig : CRevSerializeXmlBase
	{
		/// <summary>
		/// IsNullable false means a null entry is left out of the XML rather than written as a nil
		/// element.
		/// </summary>
		[XmlElement(ElementName = "Item", IsNullable = false)]
		public List<CRevContextualItem> items
		{
			get => m_items;
			set => m_items = value;
		}

		/// <summary>
		/// Returns the enabled flag of the first item whose command converts to commandId, and
		/// false when the list is null or has no match. With defaultConfig, SegmentSplit_v2 gives
		/// true, SegmentConnect_v2 gives false, and an id that is not listed also gives false, so
		/// "disabled" and "absent" look the same to callers. The checked conversion throws
		/// OverflowException if a command value does not fit in an int.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool isItemEnabled(int commandId)
		{
			bool flag = false;
			// The public constructor leaves items null, so a config that was never filled must not
			// be enumerated.
			if (this.items != null)
			{
				List<CRevContextualItem>.Enumerator enumerator = items.GetEnumerator();
				while (enumerator.MoveNext())
				{
					CRevContextualItem current = enumerator.Current;
					// Null entries are skipped. On duplicate ids the earliest entry wins because
					// the loop breaks at the first match.
					if (current != null && commandId == checked((int)current.command))
					{
						flag = current.enabled;
						break;
					}
				}
			}
			return flag;
		}

		/// <summary>
		/// Uses the same first-match scan as isItemEnabled but returns the item itself, so a caller
		/// can tell a missing entry (null) from a disabled one.
		/// </summary>
		public CRevContextualItem itemByCommandId(int commandId)
		{
			CRevContextualItem result = null;
			if (this.items != null)
			{
				List<CRevContextualItem>.Enumerator enumerator = items.GetEnumerator();
				while (enumerator.MoveNext())
				{
					CRevContextualItem current = enumerator.Current;
					if (current != null && commandId == checked((int)current.command))
					{
						result = current;
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// fromScratch true creates an empty list so defaultConfig can add entries. False leaves
		/// items null, as the public constructor does. Both paths set the same format value.
		/// </summary>
		private CRevContextualTabConfig([MarshalAs(UnmanagedType.U1)] bool fromScratch)
		{
			this.format = "162";
			if (fromScratch)
			{
				this.items = new List<CRevContextualItem>();
			}
		}

		/// <summary>
		/// Used by XmlSerializer; items stays null until deserialization assigns the list.
		/// </summary>
		public CRevContextualTabConfig()
		{
			this.format = "162";
		}

		/// <summary>
		/// Builds a new config on each access, so a caller may change the result without affecting
		/// later calls. The first seven entries are enabled and all others are disabled. Entry
		/// order is the XML write order and the lookup priority.
		/// </summary>
		public static CRevContextualTabConfig defaultConfig
		{
			get
			{
				CRevContextualTabConfig result = null;
				result = new CRevContextualTabConfig(true);
				result.items.Add(new CRevContextualItem(CommandId.SegmentDrawing_HVAC_v2, true));
				result.items.Add(new CRevContextualItem(CommandId.SegmentDrawing_Pipe_v2, true));
				result.items.Add(new CRevContextualItem(CommandId.SegmentCreateSimilar_HVAC_v2, true));
				result.items.Add(new CRevContextualItem(CommandId.SegmentCreateSimilar_Pipe_v2, true));
				result.items.Add(new CRevContextualItem(CommandId.CircularDuctDrawing_v2, true));
				result.items.Add(new CRevContextualItem(CommandId.CircularPipeDrawing_v2, true));
				result.items.Add(new CRevContextualItem(CommandId.SegmentSplit_v2, true));
				result.items.Add(new CRevContextualItem(CommandId.CircularDuctDrawingWithTransitions_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.IndividualObjectGeneration_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.AddDuctFerrule_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.ExportTeklaScriptDuct, false));
				result.items.Add(new CRevContextualItem(CommandId.AddDuctWrapSymbol_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.SegmentConnect_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.ConSegEslov, false));
				result.items.Add(new CRevContextualItem(CommandId.SegEslov, false));
				result.items.Add(new CRevContextualItem(CommandId.ConSingleElements, false));
				result.items.Add(new CRevContextualItem(CommandId.SingleElements, false));
				result.items.Add(new CRevContextualItem(CommandId.ExportTeklaScriptPipe, false));
				result.items.Add(new CRevContextualItem(CommandId.RemoveDoubleLine, false));
				result.items.Add(new CRevContextualItem(CommandId.HorizontalProjection, false));
				result.items.Add(new CRevContextualItem(CommandId.RemoteSmartWiring_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.FlexDrawing_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.PipeheatDrawing_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.StraightFlexDrawing, false));
				result.items.Add(new CRevContextualItem(CommandId.AddPipeFerrule_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.AddPipeWrapSymbol_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.IwcDrawing_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.PipeConnect_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.ExportElcoScript, false));
				result.items.Add(new CRevContextualItem(CommandId.SolidPipingDrawing_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.MultiPipingDrawing_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.PipeDipchHeight, false));
				result.items.Add(new CRevContextualItem(CommandId.IwcHeight, false));
				result.items.Add(new CRevContextualItem(CommandId.RemoteSmartCheckIWC, false));
				result.items.Add(new CRevContextualItem(CommandId.ExportTeklaScriptIWC, false));
				result.items.Add(new CRevContextualItem(CommandId.ExportJSON, false));
				result.items.Add(new CRevContextualItem(CommandId.DrainPipeDrawing_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.AddPipeWrapsAroundCurve_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.AddPipeFerrulesAroundCurve_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.AddDuctWrapsAroundCurve_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.AddDuctFerrulesAroundCurve_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.HeightStatistics, false));
				result.items.Add(new CRevContextualItem(CommandId.LuminaryPlanning_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.LuminaryControlDrawing_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.CableTrayDrawing_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.RemoteSmartCheckCableTray, false));
				result.items.Add(new CRevContextualItem(CommandId.ExportTeklaScriptCableTray, false));
				result.items.Add(new CRevContextualItem(CommandId.ChangeLayoutCableTray_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.CableTrayKit_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.CableTrayCover_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.CableTrayConnect_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.CableTrayDivider_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.CableTrayHoles_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.CableTrayTag_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.ExportScripts, false));
				result.items.Add(new CRevContextualItem(CommandId.ExportIFC, false));
				result.items.Add(new CRevContextualItem(CommandId.ConnectHoses_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.CreateSpoolDrawing, false));
				result.items.Add(new CRevContextualItem(CommandId.IndividualConduits_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.ConduitConnect_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.ArcSizesDrawing, false));
				result.items.Add(new CRevContextualItem(CommandId.LightPoleGeneratedTo3D_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.SubdividedExtendedSymbolDrawing_v2, false));
				result.items.Add(new CRevContextualItem(CommandId.MultiSplitter, false));
				result.items.Add(new CRevContextualItem(CommandId.ArcLabelMulti, false));
				result.items.Add(new CRevContextualItem(CommandId.AddBendSymbol, false));
				result.items.Add(new CRevContextualItem(CommandId.Project, false));
				result.items.Add(new CRevContextualItem(CommandId.DesignAreaSettings, false));
				return result;
			}
		}

		private List<CRevContextualItem> m_items;
	}
}

namespace Welvidor.BelviLix
{
	internal class CRevAboutDlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Returns the active window of the calling thread's message queue, or IntPtr.Zero if there
		/// is none.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern IntPtr GetActiveWindow();

		[DllImport("user32.dll")]
		private static extern int IsWindow(IntPtr hWnd);

		/// <summary>
		/// Shows the form modelessly, without a border, and starts the four-second timer whose tick
		/// closes it. The current active window, when there is one, becomes the owner so the splash
		/// stays above it. Refresh paints the form at once instead of waiting for the message loop.
		/// </summary>
		public void doSplash()
		{
			base.FormBorderStyle = FormBorderStyle.None;
			this.m_splashTimer.Start();
			WindowWrapper value = null;
			IntPtr activeWindow = GetActiveWindow();
			// The window must be non-null and still exist; otherwise value stays null and Show
			// opens the form with no owner.
			if (activeWindow != IntPtr.Zero && IsWindow(activeWindow) != 0)
			{
				value = new WindowWrapper(activeWindow);
			}
			base.Show(value);
			base.Refresh();
		}

		/// <summary>
		/// The finally block makes sure base disposal runs even if disposing the container, which
		/// owns the splash timer, throws.
		/// </summary>
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					if (this.components != null)
					{
						this.components.Dispose();
					}
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		/// <summary>
		/// Unsafe because VersionNative.current() returns a raw pointer to native version data. The
		/// build label is filled only for pre-release or internal builds; otherwise it keeps
		/// whatever text the resources gave it.
		/// </summary>
		public unsafe CRevAboutDlg()
		{
			StringBuilder? stringBuilder = null;
			this.InitializeComponent();
			this.m_strVersion.Text = "BelviLix Building Services: version ";
			this.m_strVersion.Text = this.m_strVersion.Text + new string(VersionNative.toWide(VersionNative.versionString(VersionNative.current())));
			this.m_strCopyrightRow1.Text = "Copyright © 1998-2024 BelviLix Group";
			this.m_strCopyrightRow2.Text = "All rights reserved";
			CMrvVersionInfo* ptr = VersionNative.current();
			int num = VersionNative.isPreRelease(ptr);
			if (num != 0 || VersionNative.isInternalBuild(ptr) != 0)
			{
				stringBuilder = new StringBuilder();
				stringBuilder.Append("build: ");
				stringBuilder.Append("20240607_0924");
				this.m_strBuild.Text = stringBuilder.ToString();
			}
		}

		/// <summary>
		/// Wired to the form and to every label, so a click anywhere closes the dialog with OK.
		/// </summary>
		private void aboutOnClick(object sender, System.EventArgs e)
		{
			base.DialogResult = System.Windows.Forms.DialogResult.OK;
			base.Close();
		}

		/// <summary>
		/// Runs once after the timer interval: it closes the splash, stops the timer so it cannot
		/// tick again, and disposes the form.
		/// </summary>
		private void splashOnTick(object sender, System.EventArgs e)
		{
			base.DialogResult = System.Windows.Forms.DialogResult.OK;
			base.Close();
			this.m_splashTimer.Stop();
			this.Dispose();
		}

		/// <summary>
		/// Colors, names and events are set here, while position, size and text come from the
		/// form's resources through ApplyResources. Creating the timer inside components lets
		/// Dispose(true) release it.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(CRevAboutDlg));
			this.m_strVersion = new Label();
			this.m_strCopyrightRow1 = new Label();
			this.m_strCopyrightRow2 = new Label();
			this.m_strBuild = new Label();
			this.m_splashTimer = new System.Windows.Forms.Timer(this.components);
			base.SuspendLayout();
			resources.ApplyResources(this.m_strVersion, "m_strVersion");
			this.m_strVersion.BackColor = System.Drawing.Color.Transparent;
			this.m_strVersion.ForeColor = System.Drawing.Color.White;
			this.m_strVersion.Name = "m_strVersion";
			this.m_strVersion.UseMnemonic = false;
			this.m_strVersion.Click += new System.EventHandler(this.aboutOnClick);
			resources.ApplyResources(this.m_strCopyrightRow1, "m_strCopyrightRow1");
			this.m_strCopyrightRow1.BackColor = System.Drawing.Color.Transparent;
			this.m_strCopyrightRow1.ForeColor = System.Drawing.Color.White;
			this.m_strCopyrightRow1.Name = "m_strCopyrightRow1";
			this.m_strCopyrightRow1.UseMnemonic = false;
			this.m_strCopyrightRow1.Click += new System.EventHandler(this.aboutOnClick);
			resources.ApplyResources(this.m_strCopyrightRow2, "m_strCopyrightRow2");
			this.m_strCopyrightRow2.BackColor = System.Drawing.Color.Transparent;
			this.m_strCopyrightRow2.ForeColor = System.Drawing.Color.White;
			this.m_strCopyrightRow2.Name = "m_strCopyrightRow2";
			this.m_strCopyrightRow2.UseMnemonic = false;
			this.m_strCopyrightRow2.Click += new System.EventHandler(this.aboutOnClick);
			resources.ApplyResources(this.m_strBuild, "m_strBuild");
			this.m_strBuild.BackColor = System.Drawing.Color.Transparent;
			this.m_strBuild.ForeColor = System.Drawing.Color.White;
			this.m_strBuild.Name = "m_strBuild";
			this.m_strBuild.UseMnemonic = false;
			this.m_strBuild.Click += new System.EventHandler(this.aboutOnClick);
			this.m_splashTimer.Interval = 4000;
			this.m_splashTimer.Tick += new System.EventHandler(this.splashOnTick);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_strCopyrightRow2);
			this.Controls.Add(this.m_strCopyrightRow1);
			this.Controls.Add(this.m_strVersion);
			this.Controls.Add(this.m_strBuild);
			this.ForeColor = System.Drawing.Color.White;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CRevAboutDlg";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Click += new System.EventHandler(this.aboutOnClick);
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private Label m_strVersion;

		private Label m_strCopyrightRow1;

		private Label m_strCopyrightRow2;

		private Label m_strBuild;

		private System.Windows.Forms.Timer m_splashTimer;

		private IContainer components;
	}
}

namespace Welvidor.BelviLix
{
	/// <summary>
	/// A single shared instance is created on the first read of instance and reused after that.
	/// </summary>
	internal class CRevCommandReplacer
	{
		public static CRevCommandReplacer instance
		{
			get
			{
				if (CRevCommandReplacer.sm_instance == null)
				{
					CRevCommandReplacer.sm_instance = new CRevCommandReplacer();
				}
				return CRevCommandReplacer.sm_instance;
			}
		}

		/// <summary>
		/// True only when settings are present and at least one replacement flag in them is set.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool isEnabled()
		{
			return this.m_cmdSettings != null && this.m_cmdSettings.isReplacementEnabled;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool isReplacing()
		{
			// Replacement counts as active only while a replacer object exists, separate from
			// whether the settings allow it.
			return this.m_cmdReplacer != null;
		}

		/// <summary>
		/// Returns a new empty set when there is no replacer, so callers never get null from this
		/// method.
		/// </summary>
		private ISet<string> getReplacedCommands(object A_0)
		{
			ISet<string> result;
			if (this.m_cmdReplacer == null)
			{
				result = new HashSet<string>();
			}
			else
			{
				result = this.m_cmdReplacer.GetReplacedNames();
			}
			return result;
		}

		/// <summary>
		/// Accepts every context; the paired beforeExecute handler takes no action.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool genericCommand_canExecute(CanExecuteContext ctx)
		{
			return true;
		}

		private void genericCommand_beforeExecute(BeforeExecuteContext ctx)
		{
		}

		static CRevCommandReplacer()
		{
		}

		private static CRevCommandReplacer sm_instance;

		private UIControlledApplication m_uiApp;

		private CRevCommandReplacer.CCommandSettings m_cmdSettings;

		private CommandReplacer m_cmdReplacer;

		private TemporaryServices m_tempServices;

		/// <summary>
		/// Both flags are set only by the constructor and have no setters. Derived classes can
		/// still change them because the fields are protected.
		/// </summary>
		public class CCommandSettings
		{
			public bool isReplacementEnabled
			{
				[return: MarshalAs(UnmanagedType.U1)]
				get
				{
					// Example: (false, true) gives true, and (false, false) gives false, which
					// makes isEnabled false as well.
					return this.m_replaceCreateSimilar || this.m_replaceSegmentDrawing;
				}
			}

			public bool replaceCreateSimilar
			{
				[return: MarshalAs(UnmanagedType.U1)]
				get
				{
					return this.m_replaceCreateSimilar;
				}
			}

			public bool replaceSegmentDrawing
			{
				[return: MarshalAs(UnmanagedType.U1)]
				get
				{
					return this.m_replaceSegmentDrawing;
				}
			}

			public CCommandSettings([MarshalAs(UnmanagedType.U1)] bool replaceCreateSimilar, [MarshalAs(UnmanagedType.U1)] bool replaceSegmentDrawing)
			{
				this.m_replaceCreateSimilar = replaceCreateSimilar;
				this.m_replaceSegmentDrawing = replaceSegmentDrawing;
			}

			protected bool m_replaceCreateSimilar;

			protected bool m_replaceSegmentDrawing;
		}
	}
}

namespace Welvidor.BelviLix
{
	public partial class CRevIfcBatchExportEvent : IExternalEventHandler
	{
		/// <summary>
		/// The first read runs the private constructor, which calls ExternalEvent.Create. Revit
		/// allows that call only from a valid API context, so the first access must happen there.
		/// </summary>
		public static CRevIfcBatchExportEvent instance
		{
			get
			{
				if (CRevIfcBatchExportEvent.sm_instance == null)
				{
					CRevIfcBatchExportEvent.sm_instance = new CRevIfcBatchExportEvent();
				}
				return CRevIfcBatchExportEvent.sm_instance;
			}
		}

		/// <summary>
		/// Name that Revit reports for this external event handler: a localized string with an
		/// English fallback.
		/// </summary>
		public virtual string GetName()
		{
			return CRevString.localStr(21399, "IFC Batch Export");
		}

		/// <summary>
		/// Subscribes onApplicationInitialized to the controlled application's
		/// ApplicationInitialized event.
		/// </summary>
		public void registerApplicationInitializedEvent(ControlledApplication app)
		{
			app.ApplicationInitialized += new EventHandler<ApplicationInitializedEventArgs>(this.onApplicationInitialized);
		}

		/// <summary>
		/// m_uiApp must be assigned before this call, or it throws. Each call adds another
		/// subscription.
		/// </summary>
		public void registerIdlingEvent()
		{
			this.m_uiApp.Idling += new EventHandler<IdlingEventArgs>(this.onIdling);
		}

		public void unRegisterIdlingEvent()
		{
			// Delegates with the same target and method compare equal, so this removes one
			// subscription added by registerIdlingEvent.
			this.m_uiApp.Idling -= new EventHandler<IdlingEventArgs>(this.onIdling);
		}

		private CRevIfcBatchExportEvent()
		{
			// The handler is passed to Revit as the receiver of the event that m_event raises.
			this.m_event = ExternalEvent.Create(this);
		}

		/// <summary>
		/// Works as a one-shot trigger. A positive "EnableIFCBatchExport" value under the
		/// version-specific HKCU key is reset to 0 and the method returns true, so the next call
		/// reads 0 and returns false. Registry.GetValue returns null when the key is missing, which
		/// the code treats as 0. A value stored as anything other than a DWORD makes the int cast
		/// throw.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private unsafe bool checkRegistryStatus()
		{
			string text = null;
			text = new string(VersionNative.registryVersionKey());
			text = "HKEY_CURRENT_USER\\Software\\Welvidor Oy\\BelviLix-RS\\" + text;
			object value = Registry.GetValue(text, "EnableIFCBatchExport", 0);
			int num = value != null ? (int)value : 0;
			bool result;
			if (num > 0)
			{
				Registry.SetValue(text, "EnableIFCBatchExport", 0);
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		static CRevIfcBatchExportEvent()
		{
		}

		private UIApplication m_uiApp;

		private static CRevIfcBatchExportEvent sm_instance;

		private ExternalEvent m_event;
	}
}

namespace Welvidor.BelviLix
{
	/// <summary>
	/// Uses manual transactions and acts as its own trigger event source, with OnBefore and OnAfter
	/// carrying the affected document.
	/// </summary>
	[Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
	[Autodesk.Revit.Attributes.Journaling(JournalingMode.NoCommandData)]
	[CommandId(CommandId.ExportIFCBatch)]
	public class CExtIfcBatchExport : CExtBaseCommand, ITriggerEventSource
	{
		public virtual event EventHandler<Document> OnBefore
		{
			// Synchronized accessors lock on the instance, so concurrent add and remove calls do
			// not lose handlers during Delegate.Combine or Delegate.Remove.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.m_onBefore = (EventHandler<Document>)Delegate.Combine(this.m_onBefore, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.m_onBefore = (EventHandler<Document>)Delegate.Remove(this.m_onBefore, value);
			}
		}

		/// <summary>
		/// Copies the field to a local first, so a handler removed after the null check cannot
		/// cause a call through null.
		/// </summary>
		protected virtual void raise_OnBefore(object value0, Document value1)
		{
			EventHandler<Document> onBefore = this.m_onBefore;
			if (onBefore != null)
			{
				onBefore(value0, value1);
			}
		}

		public virtual event EventHandler<Document> OnAfter
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.m_onAfter = (EventHandler<Document>)Delegate.Combine(this.m_onAfter, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.m_onAfter = (EventHandler<Document>)Delegate.Remove(this.m_onAfter, value);
			}
		}

		protected virtual void raise_OnAfter(object value0, Document value1)
		{
			EventHandler<Document> onAfter = this.m_onAfter;
			if (onAfter != null)
			{
				onAfter(value0, value1);
			}
		}

		/// <summary>
		/// The base class takes its event source from here, so subscribers attach to OnBefore and
		/// OnAfter on the command itself.
		/// </summary>
		protected override ITriggerEventSource commandTrigger()
		{
			return this;
		}

		/// <summary>
		/// Parsed on every read but always yields the same constant identifier.
		/// </summary>
		public virtual Guid GlobalId
		{
			get
			{
				return Guid.Parse("461de2b6-7ecf-4dba-bfa0-960d86663a71");
			}
		}

		/// <summary>
		/// Demands are read from attributes on the IfcBatchExport type, and a new provider is built
		/// on each access.
		/// </summary>
		protected override IRevEnvironmentDemandProvider environmentDemands
		{
			get
			{
				return new CRevAttributeEnvDemandProvider(typeof(IfcBatchExport));
			}
		}

		private EventHandler<Document> m_onBefore;

		private EventHandler<Document> m_onAfter;
	}
}

namespace Welvidor.BelviLix
{
	[Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
	[Autodesk.Revit.Attributes.Journaling(JournalingMode.NoCommandData)]
	public partial class CommandNotImplemented : IExternalCommand
	{
	}
}

namespace Welvidor.BelviLix
{
	[Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
	[ARevValidViewType(new ViewType[] { ViewType.FloorPlan })]
	[ARevDatasetDemand(false)]
	[Autodesk.Revit.Attributes.Journaling(JournalingMode.NoCommandData)]
	[Welvidor.BelviLix.Command.Batch.BatchableCommand("b8f3284b-1166-4e01-8e6f-8767be16be17", CommandId.AddBendSymbol, OptionsRequired = false)]
	[CommandId(CommandId.AddBendSymbol)]
	public partial class CExtAddBendSymbols : CExtBaseCommand, IBatchFeature, IBatchCommand
	{
		// Bundles this command, a default log location named "Add Bend Symbol", and the command's
		// environment demands. The class attributes limit it to floor plans and mark it batchable
		// without options.
		public virtual Welvidor.BelviLix.Command.Batch.BatchCommandContext GetBatchExecutionContext()
		{
			return new Welvidor.BelviLix.Command.Batch.BatchCommandContext(this, Welvidor.BelviLix.Command.Batch.BatchUtils.DefaultLogFileLocation("Add Bend Symbol"), this.environmentDemands);
		}
	}
}

namespace Welvidor.BelviLix
{
	/// <summary>
	/// The class body is empty: the attributes supply the command id, manual transactions and a
	/// dataset demand of true, and CExtBaseCommand supplies everything else.
	/// </summary>
	[Autodesk.Revit.Attributes.Transaction(TransactionMode.Manual)]
	[Autodesk.Revit.Attributes.Journaling(JournalingMode.NoCommandData)]
	[CommandId(CommandId.AddFireHydrantsToAreas)]
	[ARevDatasetDemand(true)]
	public class CExtAddFireHydrantToDesignAreas : CExtBaseCommand
	{
	}
}
