/*
 * Runs an interactive Revit wire-drawing tool as a state machine: executeTask dispatches on
 * m_state to pick a start and end point, a reference wire, a tag or a box. Picked points are
 * snapped to nearby devices, conduits, wires or cable packets, or else to angle and grid
 * increments by normalizePosition. Between picks, updatePreview turns the cursor into model
 * coordinates and redraws temporary preview wires, a hover highlight and optional temporary
 * dimensions, each in its own short transaction. Toolbar handlers write into the static sm_options
 * that every instance shares, set m_optionsChanged and send Escape to Revit, so a pending pick
 * returns and the options are read again. initOptions and saveOptions load and store these options
 * in the user's dialog configuration.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Geometry;
using Welvidor.RevitAPI.Electrical;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.ViewModels;
using Welvidor.BelviLix.Common.Application;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.GUI.Interfaces;
using System.Linq;
using Autodesk.Revit.UI.Selection;
using MagiQpdSrv;
using System.Timers;

namespace Welvidor.BelviLix
{
	//------------------------------------------------------------
	public partial class CRevDrawWire : IRevInstallationOptionProvider, IDisposable
	{
		#region
		/// <summary>
		/// Id of the first base-point button. refreshToolBar and onBasePointChange find a
		/// base-point button by adding the CRevWireBasePoint value to this id.
		/// </summary>
		const int autoBaseButton = 0;

		/// <summary>
		/// The int values serve as the keys of the options dialog's name list and as the values
		/// held in m_tickMarksSelection.
		/// </summary>
		public enum TickMarksOptions
		{
			automatic = 0,
			off = 1,
		}

		/// <summary>
		/// Fixed ids for single-purpose toolbar buttons. They lie at 95 to 99, away from the
		/// base-point ids, which onBasePointChange reads from the range 0 to 4.
		/// </summary>
		const int createSimilar = 98;
		const int wireOptions = 99;

		const int snapGrid = 97;
		const int snapAngle = 96;

		const int dimensionsEnabled = 95;

		#region static options

		/// <summary>
		/// Static fields keep their values for the life of the process, so these toggles and
		/// spacings carry over from one run of the tool to the next. initOptions may overwrite the
		/// snapping, dimension, spacing and tick settings from user configuration.
		/// </summary>
		private static string m_selectTagVmId = Guid.NewGuid().ToString();
		private static bool m_angularSnapEnabled = true;
		private static bool m_dimensionsEnabled = false;
		/// <summary>
		/// Step for angular snapping, in degrees. getSpecialAngleList builds its candidate angles
		/// as multiples of this value.
		/// </summary>
		private static double m_angleSpacing_degree = 15;
		/// <summary>
		/// Step for grid snapping when angular snap is off. It is stored in millimetres and
		/// converted to feet in normalizePosition.
		/// </summary>
		private static double m_gridSpacing_mm = 100;
		private static int m_tickMarksSelection = (int)TickMarksOptions.automatic;

		#endregion
		#endregion

		#region static attributes
		/// <summary>
		/// One route-options object shared by every instance. Toolbar handlers, the options dialog,
		/// reference selection, the preview and the final routing all read or write it.
		/// </summary>
		static CRevWireRouteOptions sm_options;
		#endregion

		#region attributes
		List<int>                       m_allowedPartClasses;
		List<BuiltInCategory>           m_allowedCategories;
		bool                            m_installOneInstance;
		bool                            m_isSystemSelectionAllowed;
		CRevWireBasePoint               m_currentBasePoint;
		/// <summary>
		/// Step of the state machine: 0 start point, 1 end point, 2 reference wire, 3 tag, 4 box.
		/// selectRoute sets 5 once a route is complete, and executeTask returns false for that
		/// state.
		/// </summary>
		int m_state;
		CRevElement m_firstElement;
		CRevElement m_secondElement;
		XYZ m_firstPoint;
		XYZ m_secondPoint;
		ToolWindow m_toolWnd;
		IntPtr m_toolWndHandle;
		CRevDrawWireToolBarVM m_toolVm;
		/// <summary>
		/// Toolbar handlers set this to true before they send Escape, so a pick cancelled by the
		/// toolbar makes the select methods return true. Each select method clears it at the start,
		/// and onUserClose also clears it.
		/// </summary>
		bool m_optionsChanged;
		List<CRevWire> m_wireList;
		Action<bool> m_tagToolEnabler;
		/// <summary>
		/// Wire of the segment drawn before. drawWirePreview clones it into the preview when it is
		/// still valid and compatible, so the new segment continues from it.
		/// </summary>
		CRevWire m_previousWire;
		int m_currentTask;
		/// <summary>
		/// Boxed System.Drawing.Point from Cursor.Position, recorded on the last updatePreview
		/// call.
		/// </summary>
		ValueType m_previewPosition;
		/// <summary>
		/// onTimedEvent sets this to true on each timer tick. The select methods lower it while
		/// they resolve the element under a picked point.
		/// </summary>
		bool m_updatePreview;
		MagiThreadHook m_threadHook;
		System.Timers.Timer m_timer;
		/// <summary>
		/// Elements created only to preview the route. deleteWirePreview removes them from the
		/// document and empties the list.
		/// </summary>
		List<CRevWire> m_previewWires;
		PreviewControl m_tagPreviewControl;
		IRevUserControlHost m_tagPreviewHost;
		Document m_currentTagPreviewDocument;
		CRevDrawWireGeomCache m_geomCache;

		Document m_document;
		CRevDocument m_rDocument;
		UIDocument m_uiDocument;

		/// <summary>
		/// Halftone override on the hovered element. HighlightAnotherElement compares only its
		/// first applied element, and ResetHighlightElement disposes it.
		/// </summary>
		ElementsTemporaryGraphicOverride elementColorOverride = null;

		/// <summary>
		/// Temporary dimensions, each with the DirectShape whose line geometry supplies its
		/// references. Null means the item is absent, and deleteTemporaryDimensions removes all six
		/// together.
		/// </summary>
		Dimension m_xLinearDimension = null;
		DirectShape m_xDimensionReference = null;
		Dimension m_yLinearDimension = null;
		DirectShape m_yDimensionReference = null;
		Dimension m_angularDimension = null;
		DirectShape m_angularDimensionReference = null;

		/// <summary>
		/// Base ids of the toolbar button groups. A button id is the base plus the enum value, so
		/// routing-type value 2 maps to RoutingTypeButtonIdBase + 2.
		/// </summary>
		int WiringTypeButtonIdBase;
		int RoutingTypeButtonIdBase;
		int RouteOptionsButtonIdBase;
		int CablePacketButtonIdBase;

		#endregion


		#region ... -- methods
		/// <summary>
		/// Binds three shared-parameter definitions from the module's definition table to the Wire
		/// category of m_document, so m_document must already be set.
		/// </summary>
		public void addParameterBindings()
		{
			Welvidor.RevitCommonUtils.CSharedParamDef definition = null;
			
			definition = GalbeFenModule.paramDefinitions.definition(CSharedParamId.QuarterWiring);
			definition.bindToCategory(m_document, BuiltInCategory.OST_Wire);
			
			definition = GalbeFenModule.paramDefinitions.definition(CSharedParamId.QuarterCablePacket);
			definition.bindToCategory(m_document, BuiltInCategory.OST_Wire);
			
			definition = GalbeFenModule.paramDefinitions.definition(CSharedParamId.QuarterCableRoute);
			definition.bindToCategory(m_document, BuiltInCategory.OST_Wire);

			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// Checks if user selected element is acceptable. Use for validating first, second and snabbed electric device.
		/// </summary>
		private static CRevElement checkSelectedElement(Element element, CRevElement otherSelection, bool isPreview)
		{
			// Returns null when a pick is rejected. A repeat of otherSelection is rejected. A
			// cable packet inside an assembly resolves to a device of that assembly, and a conduit
			// becomes a curve element. Elements with an electrical connector and wires pass
			// through unchanged. Anything else gives null, and so does a cable packet outside any
			// assembly, because that branch falls through to the final return.
			CRevElement selectedElement = null;

			// otherSelection is tested through CRevElement's bool conversion before its id is
			// compared with the new element.
			if ((bool)otherSelection && (otherSelection.ElemID == element.Id))
			{
				// Same element was already selected.
				return null;
			}
			else
			{
				selectedElement = new CRevElement(element);
			}

			// Cable packets cannot be chosen directly
			if (selectedElement.PartTypeQpd == 509)
			{
				// Check if element (cable packet) is member of assembly

				//Do not allow preview feature to choose packet from assembly.
				if ((element.AssemblyInstanceId != null) && !element.AssemblyInstanceId.Equals(ElementId.InvalidElementId))
				{
					// In preview the packet itself is returned, so hovering never opens the
					// device-choice dialog below.
					if (isPreview)
					{
						return selectedElement;
					}

					//Element was member of assembly
					AssemblyInstance assembly = element.Document.GetElement(element.AssemblyInstanceId) as AssemblyInstance;
					// If the assembly id does not resolve to an AssemblyInstance, the pick is
					// rejected.
					if (assembly != null)
					{
						List<ElementId> similarPackets = new List<ElementId>();
						List<Element> devices = new List<Element>();

						//Look for device from assembly and package's assembly
						foreach (ElementId id in assembly.GetMemberIds())
						{
							// The picked packet is itself a member of the assembly and is skipped.
							if (id == selectedElement.ElemID)
							{
								continue;
							}
							//If element is already selected, no need to present dialog to user.
							if ((bool)otherSelection && (otherSelection.ElemID == id))
							{
								// If the other end was already picked from this same assembly, the
								// pick is rejected without a dialog.
								return null;
							}

							CRevElement memberElement = new CRevElement(element.Document.GetElement(id));
							// Only electrical and data devices are offered as choices. Each
							// device's electrical systems are compared with those of
							// otherSelection, and a shared system id marks the device as the
							// preferred choice.
							if(memberElement.isElectricalDevice() || memberElement.isDataDevice())
							{
								devices.Add(memberElement.element);

								var memberSystems = Welvidor.RevitAPI.Electrical.ElectricalUtils.GetAllElectricalSystems(memberElement.famInstance.MEPModel);

								// otherModel stays null when there is no other selection or it has
								// no family instance or MEP model. The null check on otherSystems
								// below covers that case.
								MEPModel otherModel = null;
								if ((otherSelection != null) && (otherSelection.famInstance != null) && (otherSelection.famInstance.MEPModel != null))
								{
									otherModel = otherSelection.famInstance.MEPModel;
								}
								var otherSystems = Welvidor.RevitAPI.Electrical.ElectricalUtils.GetAllElectricalSystems(otherModel);

								if ((memberSystems != null) && (otherSystems!=null))
								{
									foreach (Autodesk.Revit.DB.Electrical.ElectricalSystem assemblySystem in memberSystems)
									{
										foreach (Autodesk.Revit.DB.Electrical.ElectricalSystem deviceSystem in otherSystems)
										{
											if (assemblySystem.Id == deviceSystem.Id)
											{
												similarPackets.Add(memberElement.ElemID);
											}
										}
									}
								}
							}
						}

						// With no device in the assembly the pick is rejected. With exactly one
						// device, that device is returned without asking the user.
						if (devices.Count == 0)
						{
							return null;
						}

						if (devices.Count == 1)
						{
							return new CRevElement(devices[0]);
						}

						// With several devices the user chooses one from a list dialog.
						List<CRevElementItemBaseVM> itemVMs = CRevElementItemBaseVM.fromElements(devices);
						CRevElementListVM<CRevElementItemBaseVM> vm = new CRevElementListVM<CRevElementItemBaseVM>(itemVMs);
						ElementListWindow win = new ElementListWindow();

						if (similarPackets.Count > 0)
						{
							// Only the first listed device that shares a system with the other end
							// is preselected, because the loop breaks after marking it.
							foreach (CRevElementItemBaseVM item in itemVMs)
							{
								if (similarPackets.Contains(item.element.ElemID))
								{
									item.IsSelected = true;
									break;
								}
							}
						}

						// A cancelled dialog gives null. Otherwise the element for the chosen
						// item's id is looked up in the packet's own document.
						var dialogResult = WindowManager.Instance.ShowWindow(win, vm, "CRevDrawWire::checkSelectedElement", false);
						if (dialogResult)
						{
							CRevElementItemBaseVM itemVM = vm.SelectedElem;
							return new CRevElement(element.Document.GetElement(ElemId.Create(itemVM.Id)));
						}
						return null;
					}
					return null;
				}
			}
			else if (ElemId.GetCategoryValue(element.Category.Id) == BuiltInCategory.OST_Conduit)
			{
				// CRevCurveElement is returned where a CRevElement is expected, so it derives from
				// CRevElement.
				return new CRevCurveElement(element);
			}
			else if ((bool)selectedElement.electricalConnector)
			{
				return selectedElement;
			}
			else if (selectedElement.isWire())
			{
				return selectedElement;
			}

			return null;
		}

		/// <summary>
		/// Check if previous selected device is suitable. Use for validating first and second snapped device. 
		/// Dialogue window will pop up if a selected cable packet belongs to an assembly with several devices.
		/// </summary>
		public static CRevElement checkSelectedElement(Element element)
		{
			// Public entry point with no other selection and outside preview, so a packet in an
			// assembly may open the device dialog.
			CRevElement selectedElement = checkSelectedElement(element, null, false); 
			return selectedElement;
		}
		#endregion

		#region
		/// <summary>
		/// Returns 1 after handling Space, which cycles the alternative route and redraws the
		/// preview, and 0 for any other key. Keys are left alone while the toolbar is under the
		/// mouse or has an open popup, so typing into the toolbar is not taken as a route change.
		/// </summary>
		public int keyboardEventHandler_Hook(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (toolbarHasFocus())
			{
				return 0;
			}
			else if (e.KeyCode == System.Windows.Forms.Keys.Space)
			{
				setNextAlternativeRoute();
				updatePreview();

				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Only raises the preview flag. System.Timers.Timer raises Elapsed on a thread-pool thread
		/// unless a SynchronizingObject is set, and nothing here touches the document.
		/// </summary>
		public void onTimedEvent(Object source, ElapsedEventArgs e)
		{
			m_updatePreview = true;
		}
		#endregion
		#region ... -- properties
		public virtual  List<int>                       allowedPartClasses
		{
			get { return m_allowedPartClasses; }
			set { m_allowedPartClasses = value; }
		}

		public virtual  List<BuiltInCategory>           allowedCategories
		{
			get { return m_allowedCategories; }
			set { m_allowedCategories = value; }
		}

		public virtual  bool                            installOneInstance
		{
			get { return m_installOneInstance; }
			set { m_installOneInstance = value; }
		}

		public virtual  bool                            isSystemSelectionAllowed
		{
			get { return m_isSystemSelectionAllowed; }
			set { m_isSystemSelectionAllowed = value; }
		}

		/// <summary>
		/// Base-point mode from the toolbar. It is copied into sm_options.startBasePoint at state
		/// 0, and onBasePointChange and initOptions also write it into sm_options.
		/// </summary>
		CRevWireBasePoint currentBasePoint
		{
			get {
				return m_currentBasePoint;
			}
			set { m_currentBasePoint = value; }
		}
		#endregion



		/// <summary>
		/// Runs one step of the state machine and returns the result of the chosen select method.
		/// Any other state, including 5, returns false. At state 0 the toolbar base point first
		/// becomes the start base point of the route.
		/// </summary>
		bool executeTask()
		{
			if (m_state == 0)
			{
				sm_options.startBasePoint = currentBasePoint;
			}
			m_updatePreview = true;

			if ((m_state == 0) || (m_state == 1))
			{
				return selectRoute();
			}
			else if (m_state == 2)
			{
				return selectReference();
			}
			else if (m_state == 3)
			{
				return selectTag();
			}
			else if (m_state == 4)
			{
				return selectBox();
			}
			return false;
		}

		/// <summary>
		/// When exactly one wire is pre-selected, its route options are adopted into sm_options and
		/// the selection is kept. An empty selection, several elements or a single non-wire are
		/// cleared.
		/// </summary>
		private void checkPreSelection()
		{
			Element selectedElement = null;

			selectedElement = null;
			var selectedElementList = m_uiDocument.Selection.SelectionElements(m_document);
			if (selectedElementList.Count == 1)
			{
				selectedElement = selectedElementList[0];
				if (ElementBase.CategoryOf64(selectedElement) == (long)BuiltInCategory.OST_Wire)
				{
					getReferenceOptions(selectedElement, ref sm_options);
					return;
				}
			}

			m_uiDocument.Selection.ClearSelection();
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// Returns false on cancel and leaves every option unchanged. On OK it copies packet angle,
		/// packet offset, corner radius, angle spacing and grid spacing, and the window
		/// configuration restores the dialog's last saved state.
		/// </summary>
		bool showOptionsDialog()
		{
			CRevWireDrawOptionsVM vm = null;
			Dictionary<int, string> tickMarksList = null;

			// List of options for ticks
			tickMarksList = new Dictionary<int, string>();
			// Keys are the enum ints and values are the localized display names. The same names
			// let initOptions map a stored option back to its key.
			tickMarksList.Add((int)TickMarksOptions.automatic, getTickMarkOptName((int)TickMarksOptions.automatic));
			tickMarksList.Add((int)TickMarksOptions.off, getTickMarkOptName((int)TickMarksOptions.off));

			vm = new CRevWireDrawOptionsVM(tickMarksList);
			WireDrawOptionsWindow win = new WireDrawOptionsWindow();
			WindowConfiguration winConfig = null;
			winConfig = WindowConfiguration.Create(vm, UserConfigIds.WireDrawOptions, WindowConfigurationFLags.Standard);
			winConfig.RestoreState = true;

			var result = WindowManager.Instance.ShowWindow(win, winConfig);
			if (!result)
			{
				System.GC.KeepAlive(this);
				return false;
			}
			sm_options.packetAngle = vm.PacketAngle.Value;
			sm_options.packetDistance_mm = vm.PacketOffset.Value;
			sm_options.cornerRadius_mm = vm.CornerRadius.Value;
			m_angleSpacing_degree = vm.AngleSpacing.Value;
			m_gridSpacing_mm = vm.GridSpacing.Value;

			// The view model reports the tick option as display text, so it is mapped back to its
			// key by string comparison. If no name matches, the previous selection stays.
			foreach (var opt in tickMarksList)
			{
				if ( opt.Value.CompareTo(vm.selectedTickMarksOption) == 0 )
				{
					m_tickMarksSelection = opt.Key;
					break;
				}
			}

			System.GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// Enables or disables the whole tool window. Re-enabling also resynchronises the buttons
		/// with sm_options. Without a window nothing happens.
		/// </summary>
		void toolBarEnabled(bool status)
		{
			if (m_toolWnd != null)
			{
				m_toolWnd.IsEnabled = status;
				if (status)
				{
					refreshToolBar();
				}
			}
		}

		/// <summary>
		/// Returns true when a pick completes, when both ends hit the same element, or in Circuit
		/// mode. A cancelled pick returns m_optionsChanged, which is true only if a toolbar handler
		/// interrupted it. A missing wire type returns that same flag after showing a message.
		/// </summary>
		bool selectRoute()
		{
			bool returnValue;

			m_optionsChanged = false;

			// No Revit object snaps are used. Snapping comes from getSelectedElement,
			// getBasePointFromElement and normalizePosition.
			ObjectSnapTypes selectionSnap = ObjectSnapTypes.None;
			using (var selection = new CRevSelection(m_uiDocument))
			{

				// Only state 0 asks for a start point. At state 1 this block is skipped, so a run
				// after a cancelled end pick keeps the start point and asks for the end again.
				if (m_state == 0)
				{
					var point = CRevSelection.selectPoint(m_uiDocument, selectionSnap, CRevString.localStr(10716, "Select wire start point"));
					if (point == null)
					{
						return m_optionsChanged;
					}
					// Z is forced to 0, and all preview and route points in this class lie on that
					// plane.
					m_firstPoint = new XYZ(point.X, point.Y, 0);

					// The wire type is checked only after the start point is picked. The state
					// stays 0, so the next run asks for the start again.
					if (sm_options.wireTypeId == null)
					{
						// Cannot draw wire without wire type.
						var message = CRevString.localStr(65734, "Cannot draw wire due to missing wire types.");
						message += System.Environment.NewLine;
						message += CRevString.localStr(65736, "Add wire types from wire type management and try again.");
						System.Windows.Forms.MessageBox.Show(message, "BelviLix", System.Windows.Forms.MessageBoxButtons.OK);
						System.GC.KeepAlive(this);
						return m_optionsChanged;
					}

					m_updatePreview = false;

					m_firstElement = getSelectedElement(m_firstPoint, false);

					// The start point snaps to a base point of the element unless the mode is Free
					// or Circuit. m_firstPoint is overwritten only when a base point is found.
					if ((bool)m_firstElement && (currentBasePoint != CRevWireBasePoint.Free) && (currentBasePoint != CRevWireBasePoint.Circuit))
					{
						getBasePointFromElement(m_firstElement, point, sm_options.startBasePoint, ref m_firstPoint);
					}

					m_updatePreview = true;

					// Circuit mode needs one pick. A found element moves the state to 5, a miss
					// leaves it at 0, and both cases return true.
					if (currentBasePoint == CRevWireBasePoint.Circuit)
					{
						if ((bool)m_firstElement)
						{
							m_state = 5;
						}

						return true;
					}

					m_state = 1;
				}
				var p = CRevSelection.selectPoint(m_uiDocument, selectionSnap, CRevString.localStr(10718, "Select wire end point"));
				if (p == null)
				{
					System.GC.KeepAlive(this);
					return m_optionsChanged;
				}

				m_secondPoint = new XYZ(p.X, p.Y, 0);

				m_updatePreview = false;
				m_secondElement = getSelectedElement(m_secondPoint, false);

				// The end point follows the same snap rule. With no element under it, the end
				// point is snapped by angle or grid relative to the start.
				if ((bool)m_secondElement && (currentBasePoint != CRevWireBasePoint.Free) && (currentBasePoint != CRevWireBasePoint.Circuit))
				{
					getBasePointFromElement(m_secondElement, p, sm_options.endBasePoint, ref m_secondPoint);
				}
				else if (m_secondElement == null)
				{
					m_secondPoint = normalizePosition(m_firstPoint, m_secondPoint);
				}

				m_updatePreview = true;

				// If both ends hit the same element, the second element is dropped and the state
				// stays 1. The call returns true, so the next run asks only for the end point.
				if ((bool)m_secondElement)
				{
					if ((bool)m_firstElement)
					{
						if (m_firstElement.ElemID == m_secondElement.ElemID)
						{
							m_secondElement = null;
							return true;
						}
					}
				}

				m_state = 5;
				returnValue = true;
			}
			return returnValue;
		}

		/// <summary>
		/// Copies a picked wire's options into sm_options, then refreshes the toolbar and calls
		/// reset. Returns false if the options cannot be read, and m_optionsChanged if the pick is
		/// cancelled.
		/// </summary>
		bool selectReference()
		{
			bool returnValue;
			m_optionsChanged = false;
			m_updatePreview = false;

			using (var selection = new CRevSelection(m_uiDocument))
			{
				selection.filter.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_Wire));
				var selectedElement = selection.selectElement(false, CRevString.localStr(10740, "Select wire"));
				if (selectedElement == null)
				{
					System.GC.KeepAlive(this);
					return m_optionsChanged;
				}

				if (!getReferenceOptions(selectedElement, ref sm_options))
				{
					return false;
				}

				refreshToolBar();
				reset();
				returnValue = true;
			}
			return returnValue;
		}

		/// <summary>
		/// Maps the screen cursor to model coordinates in the active view, flattens Z to 0 and
		/// highlights the element under the cursor. A preview is drawn only at state 1 or in
		/// Circuit mode. In every other case the preview wires and dimensions are removed.
		/// </summary>
		void updatePreview()
		{
			bool hasElements = true;

			CRevView revView = null;
			ValueType cursorPosition = (ValueType)System.Windows.Forms.Cursor.Position;

			using (var viewObj = new CRevView(m_uiDocument.ActiveView))
			{
				revView = viewObj;
				XYZ mousePosition = revView.toModelCoordinatesInAllViews(m_uiDocument, cursorPosition);
				mousePosition = new XYZ(mousePosition.X, mousePosition.Y, 0);

				m_previewPosition = cursorPosition;

				CRevElement tempFirstElement = m_firstElement;
				CRevElement tempSecondElement = null;
				CRevElement tempPreviewElement = getSelectedElement(mousePosition, true);

				HighlightAnotherElement(tempPreviewElement, true);

				// In Circuit mode the hovered element is the circuit source and no dimensions are
				// shown. At state 1 the hovered element becomes the end, and the cursor is snapped
				// to its base point or, with no element, by angle or grid.
				if ((m_state == 1) || (currentBasePoint == CRevWireBasePoint.Circuit))
				{
					if (currentBasePoint == CRevWireBasePoint.Circuit)
					{
						deleteTemporaryDimensions();
						tempFirstElement = tempPreviewElement;
					}
					else
					{
						tempSecondElement = tempPreviewElement;

						if (tempPreviewElement == null)
						{
							mousePosition = normalizePosition(m_firstPoint, mousePosition);
						}
						else
						{
							XYZ tempPoint = null;
							// The cursor is replaced only when a base point is found. Otherwise
							// the raw cursor position is used, without angle or grid snapping.
							if (getBasePointFromElement(tempPreviewElement, mousePosition, sm_options.endBasePoint, ref tempPoint) == hasElements)
							{
								mousePosition = tempPoint;
							}
						}

						// Dimensions follow the toolbar toggle. When the toggle is off, any
						// existing temporary dimensions are removed.
						if (m_dimensionsEnabled)
						{
							addDimensionsForWirePreview(m_firstPoint, mousePosition);
						}
						else
						{
							deleteTemporaryDimensions();
						}
					}
					drawWirePreview(mousePosition, tempFirstElement, tempSecondElement);
					return;
				}

				deleteWirePreview();

				deleteTemporaryDimensions();
			}
		}

		/// <summary>
		/// Replaces earlier preview wires with new ones. Circuit mode draws every wire of the
		/// hovered element's circuit into m_previewWires. Otherwise it draws an optional clone of
		/// the previous wire plus the new segment in one transaction.
		/// </summary>
		bool drawWirePreview(XYZ mousePosition, CRevElement firstElement, CRevElement secondElement)
		{
 			Transaction transaction = null;
			CRevWire tempWire = null;

			deleteWirePreview();
			CRevWireRoute tempRoute = new CRevWireRoute(m_document, sm_options);

			//All wires of circuit
			if (currentBasePoint == CRevWireBasePoint.Circuit)
			{
				if ((bool)firstElement)
				{
					drawWiresOfCircuit(tempRoute, firstElement, false, ref m_previewWires);
				}

				System.GC.KeepAlive(this);
				return true;
			}

			// When getFreeEnd returns a connector, its owner replaces the given first element as
			// the start of the new segment.
			CRevConnector freeEnd = getFreeEnd();
			if (freeEnd!=null)
			{
				firstElement = new CRevElement(freeEnd.owner);
			}

			bool previousWireLinked = false;

			// The previous wire is reused only while it is still valid in the document. Its Revit
			// wiring type must match the current options, and its start element must not be a
			// cable route.
			if ((bool)m_previousWire && m_previousWire.ApiElement.IsValidObject)
			{
				//Previous wire is valid - must be used.
				if (m_previousWire.wire.WiringType != tempRoute.options.revitWiringType)
				{
					//Wire type doesn't match previous wire
					previousWireLinked = false;
				}
				else if ((bool)m_previousWire.startElement && m_previousWire.startElement.isCableRoute())
				{
					previousWireLinked = false;
				}
				else
				{
					previousWireLinked = true;
				}
			}

			using (var transactionObj = new Transaction(m_document, "Draw preview wire"))
			{
				transaction = transactionObj;
				transaction.Start();

				if (previousWireLinked)
				{
					//First element comes from previous wire. Clone it.
					tempWire = null;
					// The clone is routed with the previous wire's original routing type. It falls
					// back to the current routing type when that type is Undefined.
					CRevWireRoutingType routingType = m_previousWire.originalRoutingType;
					if (routingType == CRevWireRoutingType.Undefined)
					{
						routingType = sm_options.routingType;
					}
					tempRoute.options.routingType = routingType;
					if (drawWire(ref tempRoute, m_previousWire.startElement, m_previousWire.endElement, m_previousWire.startPoint, m_previousWire.endPoint, null, false, ref tempWire) == WireStatus.Success)
					{
						
						// Each vertex of the previous wire that is valid on the clone overwrites
						// the clone's vertex at the same index, or is appended past the clone's
						// vertex count. For example, with 2 clone vertices and 4 previous ones,
						// indices 0 and 1 are set and 2 and 3 are appended.
						int numberOfPreviousVertices = tempWire.wire.NumberOfVertices;
						for (int i = 0; i < m_previousWire.wire.NumberOfVertices; i++)
						{
							//If point is valid, add it as a vertex to that wire
							if (tempWire.wire.IsVertexPointValid(m_previousWire.wire.GetVertex(i)))
							{
								//Some vertices of previous might be reconstructed as startPoint (0) or endPoint (last)
								if (i < numberOfPreviousVertices)
								{
									tempWire.wire.SetVertex(i, m_previousWire.wire.GetVertex(i));
								}
								else
								{
									tempWire.wire.AppendVertex(m_previousWire.wire.GetVertex(i));
								}
							}
						}
						// The new segment then starts from the cloned wire element instead of the
						// original first element.
						firstElement = new CRevElement(tempWire.ApiElement);
						m_previewWires.Add(tempWire);
					}
					else
					{
						System.GC.KeepAlive(this);
						return false;
					}
				}

				// The highlight runs inside this already-open transaction, so it is told not to
				// start its own.
				HighlightAnotherElement(secondElement, false);
				//Add wire from previous to this.
				tempWire = null;
				tempRoute.options.routingType = sm_options.routingType;
				// This is the only commit, so the clone and the new segment are committed
				// together. On failure the method returns without Commit, and disposing an
				// uncommitted Revit Transaction rolls it back.
				if (drawWire(ref tempRoute, firstElement, secondElement, m_firstPoint, mousePosition, null, false, ref tempWire) == WireStatus.Success)
				{
					transaction.Commit();

					m_previewWires.Add(tempWire);
					System.GC.KeepAlive(this);
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Deletes only preview elements that are still valid, then clears the list after the
		/// commit. A null or empty list opens no transaction.
		/// </summary>
		void deleteWirePreview()
		{
			Transaction transaction = null;
			CRevWire wire = null;

			if (m_previewWires != null)
			{
				if (m_previewWires.Count > 0)
				{
					using (var transactionObj = new Transaction(m_document, "Delete wire preview"))
					{
						transaction = transactionObj;
						transaction.Start();

						foreach (CRevWire wireObj in m_previewWires)
						{
							if ((wireObj.ApiElement != null) && wireObj.ApiElement.IsValidObject)
							{
								m_document.Delete(wireObj.ElemID);
							}
						}

						transaction.Commit();
						m_previewWires.Clear();
					}
				}
			}
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// Snaps a cursor point to angle or grid candidates around startPoint. Within 3 mm it
		/// returns the cursor unchanged and removes the dimensions. A null argument throws.
		/// </summary>
		XYZ normalizePosition(XYZ startPoint, XYZ mousePosition)
		{
			double angleDegree;
			XYZ returnValue;

			if ( (startPoint == null) || (mousePosition == null) )
			{
				throw new NullReferenceException("point is null");
			}

			if (mousePosition.DistanceTo(startPoint) < 3.0 / 304.8) // 3mm
			{
				deleteTemporaryDimensions();
				return mousePosition;
			}

			// With angular snap the distance step is 1 mm, otherwise the grid spacing in mm. The
			// factor converts mm to feet, so 100 mm becomes about 0.328 ft.
			double gridSpacing_feet;
			if (m_angularSnapEnabled)
			{
				gridSpacing_feet = 1;
			}
			else
			{
				gridSpacing_feet = m_gridSpacing_mm;
			}
			gridSpacing_feet = gridSpacing_feet * 0.0032808399;

			XYZ xDirection = mousePosition.Subtract(startPoint);
			XYZ orthogonalDirection = xDirection.Normalize();
			
			Autodesk.Revit.DB.View activeView = m_document.ActiveView;
			XYZ g_XDirection = activeView.RightDirection;
			XYZ g_YDirection = activeView.UpDirection;

			// xOrthogonalPoint lies on the view-horizontal line through the start, level with the
			// cursor's X offset. Its distance to the cursor is the Y offset, so
			// specialYDistanceList holds steps around that offset. The X list is built the same
			// way from the vertical line.
			double xDistance = xDirection.DotProduct(g_XDirection);
			XYZ xOrthogonalPoint = startPoint + g_XDirection * xDistance;
			List<double> specialYDistanceList = getSpecialDistanceList(mousePosition, gridSpacing_feet, xOrthogonalPoint);

			double yDistance = xDirection.DotProduct(g_YDirection);
			XYZ yOrthogonalPoint = startPoint + g_YDirection * yDistance;
			List<double> specialXDistanceList = getSpecialDistanceList(mousePosition, gridSpacing_feet, yOrthogonalPoint);

			// Angle from the view's right direction to the drag direction, measured about Z, from
			// 0 to 360 degrees.
			double tempAngle = g_XDirection.AngleOnPlaneTo(orthogonalDirection, XYZ.BasisZ);
			angleDegree = tempAngle * 180 / Math.PI;

			double angleInterval = m_angleSpacing_degree;

			List<double> specialAngleList = new List<double>();
			// Angles in [0,90] or above 270 are folded to 0..90 and listed from 0. The rest are
			// folded to 90..180 and listed from 90. For example, 300 becomes 60 and 200 becomes
			// 160.
			if (!(angleDegree > 90 && angleDegree <= 270))
			{
				double tempAngle2 = angleDegree;
				if (angleDegree > 270)
				{
					tempAngle2 = 360 - angleDegree;
				}
				specialAngleList = getSpecialAngleList(tempAngle2, angleInterval, 0);
			}
			else
			{
				double tempAngle1 = angleDegree;
				if (angleDegree > 180)
				{
					tempAngle1 = 360 - angleDegree;
				}
				specialAngleList = getSpecialAngleList(tempAngle1, angleInterval, 90);
			}

			XYZ tempPoint = null;

			// Grid snapping adds 0 to both lists so the axis lines are candidates. The quadrant is
			// 1 up to 90 degrees, 2 up to 180, 3 up to 270, and 4 otherwise.
			if (!m_angularSnapEnabled)
			{
				//Atleast  4 points will be evaluated before branch selection
				specialXDistanceList.Add(0);
				specialYDistanceList.Add(0);

				//point machts with special distance
				if (angleDegree <= 90)
				{
					tempPoint = calculateNormalizedPositionByXSpacingAndYSpacing(startPoint, mousePosition, specialXDistanceList, specialYDistanceList, 1);
				}
				else if (angleDegree <= 180)
				{
					tempPoint = calculateNormalizedPositionByXSpacingAndYSpacing(startPoint, mousePosition, specialXDistanceList, specialYDistanceList, 2);
				}
				else if (angleDegree <= 270)
				{
					tempPoint = calculateNormalizedPositionByXSpacingAndYSpacing(startPoint, mousePosition, specialXDistanceList, specialYDistanceList, 3);
				}
				else
				{
					tempPoint = calculateNormalizedPositionByXSpacingAndYSpacing(startPoint, mousePosition, specialXDistanceList, specialYDistanceList, 4);
				}
			}
			else if (Math.Abs(mousePosition.X - startPoint.X) < Math.Abs(mousePosition.Y - startPoint.Y))
			{
				//Atleast  4 points will be evaluated before branch selection
				specialAngleList.Add(90);

				// A drag more vertical than horizontal in model X and Y pairs candidate angles,
				// plus 90 for straight vertical, with Y distances.
				if (angleDegree <= 90)
				{
					tempPoint = calculateNormalizedPositionByAngleAndYSpacing(startPoint, mousePosition, specialYDistanceList, specialAngleList, 1);
				}
				else if (angleDegree <= 180)
				{
					tempPoint = calculateNormalizedPositionByAngleAndYSpacing(startPoint, mousePosition, specialYDistanceList, specialAngleList, 2);
				}
				else if (angleDegree <= 270)
				{
					tempPoint = calculateNormalizedPositionByAngleAndYSpacing(startPoint, mousePosition, specialYDistanceList, specialAngleList, 3);
				}
				else
				{
					tempPoint = calculateNormalizedPositionByAngleAndYSpacing(startPoint, mousePosition, specialYDistanceList, specialAngleList, 4);
				}
			}
			else
			{
				//Atleast  4 points will be evaluated before branch selection
				specialAngleList.Add(0);

				// A horizontal or diagonal drag pairs candidate angles, plus 0 for straight
				// horizontal, with X distances.
				if (angleDegree <= 90)
				{
					tempPoint = calculateNormalizedPositionByAngleAndXSpacing(startPoint, mousePosition, specialXDistanceList, specialAngleList, 1);
				}
				else if (angleDegree <= 180)
				{
					tempPoint = calculateNormalizedPositionByAngleAndXSpacing(startPoint, mousePosition, specialXDistanceList, specialAngleList, 2);
				}
				else if (angleDegree <= 270)
				{
					tempPoint = calculateNormalizedPositionByAngleAndXSpacing(startPoint, mousePosition, specialXDistanceList, specialAngleList, 3);
				}
				else
				{
					tempPoint = calculateNormalizedPositionByAngleAndXSpacing(startPoint, mousePosition, specialXDistanceList, specialAngleList, 4);
				}
			}

			// If the chosen method yields no point, the raw cursor position is used.
			if (tempPoint != null)
			{
				returnValue = tempPoint;
			}
			else
			{
				returnValue = mousePosition;
			}

			return returnValue;
		}

		/// <summary>
		/// Returns up to three multiples of the interval above the angle and up to three at or
		/// below it, shifted by extraAngle. For 40, 15 and 0, i reaches 2 and the list is 75, 60,
		/// 45, 30, 15. The upper three are kept only while (i+n)*interval is below 90, a test that
		/// ignores extraAngle.
		/// </summary>
		List<double> getSpecialAngleList(double currentDegreeAngle, double angleInterval, double extraAngle)
		{
			List<double> specialAngleList = null;

			specialAngleList = new List<double>();
			int i = 0;
			// i counts the whole intervals that fit above extraAngle. For 120, 15 and 90, i is 1,
			// giving 150, 135, 120 and 105.
			while (currentDegreeAngle > angleInterval + extraAngle)
			{
				currentDegreeAngle -= angleInterval;
				i += 1;
			}
			if ((i + 3) * angleInterval < 90)
			{
				specialAngleList.Add((i + 3) * angleInterval + extraAngle);
			}
			if ((i + 2) * angleInterval < 90)
			{
				specialAngleList.Add((i + 2) * angleInterval + extraAngle);
			}
			if ((i + 1) * angleInterval < 90)
			{
				specialAngleList.Add((i + 1) * angleInterval + extraAngle);
			}

			for (int k = i; k > 0; k--)
			{
				specialAngleList.Add(k * angleInterval + extraAngle);
				if (i - k >= 2)
				{
					break;
				}
			}
			System.GC.KeepAlive(this);
			return specialAngleList;
		}

		/// <summary>
		/// Returns three steps above the distance and up to three at or below it. For 0.35 ft and
		/// 0.1 ft, i is 3 and the list is 0.6, 0.5, 0.4, 0.3, 0.2, 0.1. A distance within one step
		/// gives only three entries.
		/// </summary>
		List<double> getSpecialDistanceList(XYZ mousePosition, double distanceInterval, XYZ orthogonalPoint)
		{
			List<double> specialDistanceList = null;

			double distance = mousePosition.DistanceTo(orthogonalPoint);
			int i = 0;
			while (distance > distanceInterval)
			{
				distance -= distanceInterval;
				i += 1;
			}

			specialDistanceList = new List<double>();
			specialDistanceList.Add((i + 3) * distanceInterval);
			specialDistanceList.Add((i + 2) * distanceInterval);
			specialDistanceList.Add((i + 1) * distanceInterval);

			for (int k = i; k > 0; k--)
			{
				specialDistanceList.Add(k * distanceInterval);
				if (i - k >= 2)
				{
					break;
				}
			}
			System.GC.KeepAlive(this);
			return specialDistanceList;
		}

		/// <summary>
		/// Each Y distance d and angle a give the candidate x = d / tan(a). Quadrants 3 and 4 make
		/// y negative, and the sign of x comes from tan of the folded angle. The search starts from
		/// the horizontal projection point and switches only to a strictly closer candidate. An
		/// angle of 90 gives x near 0, a straight vertical.
		/// </summary>
		XYZ calculateNormalizedPositionByAngleAndYSpacing(XYZ startPoint, XYZ mousePosition, List<double> specialYDistanceList, List<double> specialAngleList, int quadrantIndex)
		{
			Autodesk.Revit.DB.View activeView = null;

			XYZ g_XDirection = null;
			double tempY, tempVal, tempVal1;
			double distanceZU;
			double minDistance;
			XYZ g_YDirection = null;


			XYZ point = null;
			XYZ offsetPointX = null;
			XYZ orthogonalPoint = null;

			activeView = m_document.ActiveView;
			g_XDirection = activeView.RightDirection;
			g_YDirection = activeView.UpDirection;

			point = mousePosition.Subtract(startPoint);
			double xValue = point.DotProduct(g_XDirection);

			orthogonalPoint = startPoint + g_XDirection * xValue;

			minDistance = orthogonalPoint.DistanceTo(mousePosition);

			foreach (double d1 in specialYDistanceList)
			{
				foreach (double num in specialAngleList)
				{
					tempVal1 = num * Math.PI / 180;

					tempY = d1;
					if ((quadrantIndex == 3) || (quadrantIndex == 4))
					{
						tempY = -d1;
					}
					tempVal = d1 / Math.Tan(tempVal1);
					offsetPointX = startPoint + tempVal * g_XDirection + tempY * g_YDirection;
					distanceZU = offsetPointX.DistanceTo(mousePosition);
					if (minDistance > distanceZU)
					{
						minDistance = distanceZU;
						orthogonalPoint = offsetPointX;
					}
				}
			}
			System.GC.KeepAlive(this);
			return orthogonalPoint;
		}

		/// <summary>
		/// Each X distance d and angle a give y = d * tan(a), with signs set by quadrant. For
		/// example, quadrant 3 makes x = -d and y = d * tan(a), which is negative for a folded
		/// angle between 90 and 180. The search starts from the vertical projection point, and an
		/// angle of 0 gives y = 0, a straight horizontal.
		/// </summary>
		XYZ calculateNormalizedPositionByAngleAndXSpacing(XYZ startPoint, XYZ mousePosition, List<double> specialXDistanceList, List<double> specialAngleList, int quadrantIndex)
		{
			Autodesk.Revit.DB.View activeView = null;

			double tempX, tempY, tempVal1;
			double distanceZU;
			XYZ g_YDirection = null;
			XYZ g_XDirection = null;

			XYZ point = null;
			XYZ offsetPointX = null;
			XYZ orthogonalPoint = null;
			double minDistance;

			activeView = m_document.ActiveView;
			g_XDirection = activeView.RightDirection;
			g_YDirection = activeView.UpDirection;

			point = mousePosition.Subtract(startPoint);
			double xValue = point.DotProduct(g_YDirection);

			orthogonalPoint = startPoint + g_YDirection * xValue;
			minDistance = orthogonalPoint.DistanceTo(mousePosition);

			foreach (double d2 in specialXDistanceList)
			{
				foreach (double d1 in specialAngleList)
				{
					tempVal1 = d1 * Math.PI / 180;

					tempX = d2;
					tempY = tempX * Math.Tan(tempVal1);

					if (quadrantIndex == 2)
					{
						tempX = -tempX;
						tempY = tempX * Math.Tan(tempVal1);
					}
					else if (quadrantIndex == 3)
					{
						tempX = -tempX;
						tempY = -tempX * Math.Tan(tempVal1);
					}
					else if (quadrantIndex == 4)
					{
						tempY = -tempX * Math.Tan(tempVal1);
					}

					offsetPointX = startPoint + tempX * g_XDirection + tempY * g_YDirection;
					distanceZU = offsetPointX.DistanceTo(mousePosition);
					if (minDistance > distanceZU)
					{
						minDistance = distanceZU;
						orthogonalPoint = offsetPointX;
					}
				}
			}
			System.GC.KeepAlive(this);
			return orthogonalPoint;
		}

		/// <summary>
		/// The minimum starts at MaxValue, so the first candidate is always taken and the result is
		/// null only when a list is empty. Quadrant 2 flips x, quadrant 3 flips both, and quadrant
		/// 4 flips y.
		/// </summary>
		XYZ calculateNormalizedPositionByXSpacingAndYSpacing(XYZ startPoint, XYZ mousePosition, List<double> specialXDistanceList, List<double> specialYDistanceList, int quadrantIndex)
		{
			Autodesk.Revit.DB.View activeView = null;

			double tempX, tempY;
			double tempDist;
			XYZ g_XDirection = null;
			XYZ g_YDirection = null;
			XYZ result = null;
			XYZ tempPoint = null;
			XYZ prevBestPoint = null;

			activeView = m_document.ActiveView;
			g_XDirection = activeView.RightDirection;
			g_YDirection = activeView.UpDirection;
			prevBestPoint = null;

			double minDistance = double.MaxValue;

			foreach (double xDist in specialXDistanceList)
			{
				foreach (double yDist in specialYDistanceList)
				{
					tempX = xDist;
					tempY = yDist;
					if (quadrantIndex == 2)
					{
						tempX = -tempX;
					}
					else if (quadrantIndex == 3)
					{
						tempX = -tempX;
						tempY = -tempY;
					}
					else if (quadrantIndex == 4)
					{
						tempY = -tempY;
					}
					tempPoint = startPoint + tempX * g_XDirection + tempY * g_YDirection;
					tempDist = tempPoint.DistanceTo(mousePosition);
					if (minDistance > tempDist)
					{
						minDistance = tempDist;
						prevBestPoint = tempPoint;
					}
				}
			}

			System.GC.KeepAlive(this);
			result = prevBestPoint;
			return result;
		}

		/// <summary>
		/// Acts only at state 1. Below 3 mm it removes the dimensions and returns false. Otherwise
		/// it creates or updates every dimension and its reference shapes in one transaction.
		/// </summary>
		bool addDimensionsForWirePreview(XYZ startPoint, XYZ mousePosition)
		{
			if (m_state == 1)
			{
				if (mousePosition.DistanceTo(startPoint) < 3.0 / 304.8)
				{
					deleteTemporaryDimensions();
					return false;
				}
				Transaction transaction = null;

				using (var transactionObj = new Transaction(m_document, "Draw dimensions for preview wire"))
				{
					transaction = transactionObj;
					transaction.Start();

					// Dimension types are found or created by fixed names. If either is null, the
					// method returns inside the using without Commit, so the transaction rolls
					// back.
					DimensionType linearDimensionType = DimensionTypeUtils.GetOrCreateDimensionType(m_document, DimensionStyleType.Linear, "LinearDimensionType_WireDrawTool", "LinearDimensionArrowType_WireDrawTool");
					DimensionType angularDimensionType = DimensionTypeUtils.GetOrCreateDimensionType(m_document, DimensionStyleType.Angular, "AngularDimensionType_WireDrawTool", "AngularDimensionArrowType_WireDrawTool");

					if ((linearDimensionType == null) || (angularDimensionType == null))
					{
						System.GC.KeepAlive(this);
						return false;
					}

					// On every call both types are scaled by 3 and given the same fixed colour
					// value.
					double dimensionScale = 3;
					int dimensionColour = 0xBD3B00;
					linearDimensionType.Scale(dimensionScale);
					linearDimensionType.SetColor(dimensionColour);
					angularDimensionType.Scale(dimensionScale);
					angularDimensionType.SetColor(dimensionColour);

					XYZ firstPointT = new XYZ(startPoint.X, startPoint.Y, startPoint.Z);
					XYZ secondPointT = new XYZ(mousePosition.X, mousePosition.Y, mousePosition.Z);
					// In floor plans, ceiling plans and sections, both points are raised by half
					// of the view's top offset minus its bottom offset, converted from mm. The end
					// point takes the start's Z. Other view types keep the original points.
					switch (m_document.ActiveView.ViewType)
					{
						case ViewType.FloorPlan:
						case ViewType.CeilingPlan:
						case ViewType.Section:
							CRevView view = new CRevView(m_document.ActiveView);
							double offsetBottom = view.bottomOffset_mm(startPoint);
							double offsetTop = view.topOffset_mm(startPoint);

							double zOffset = (offsetTop - offsetBottom) / 2;
							double zOffsetT = UnitUtils.ConvertToInternalUnits(zOffset, UnitTypeId.Millimeters);

							firstPointT = new XYZ(startPoint.X, startPoint.Y, startPoint.Z + zOffsetT);
							secondPointT = new XYZ(mousePosition.X, mousePosition.Y, startPoint.Z + zOffsetT);
							break;
					}

					Autodesk.Revit.DB.View activeView = m_document.ActiveView;
					XYZ g_XDirection = activeView.RightDirection;
					XYZ g_YDirection = activeView.UpDirection;

					Line orthogonalLine = Line.CreateBound(firstPointT, secondPointT);
					Line xLine = null;
					Line yLine = null;

					XYZ wireVector = secondPointT.Subtract(firstPointT);
					XYZ wireDirection = wireVector.Normalize();
					// Within a tolerance of 0.1, a near-horizontal wire uses the whole line as the
					// X leg and a near-vertical wire uses it as the Y leg. Any other wire is split
					// at orthogonalPoint into an X leg and a Y leg.
					bool isHorizontal = CRevGeomUtils.isParallel(wireDirection, g_XDirection, 0.1);
					bool isVertical = CRevGeomUtils.isParallel(wireDirection, g_YDirection, 0.1);

					if (isHorizontal)
					{
						xLine = orthogonalLine;
					}
					else if (isVertical)
					{
						yLine = orthogonalLine;
					}
					else
					{
						double distance = wireVector.DotProduct(g_XDirection);
						XYZ orthogonalPoint = firstPointT + g_XDirection * distance;
						// Legs shorter than 3 mm are left null, which removes their dimension
						// below.
						if (firstPointT.DistanceTo(orthogonalPoint) >= 3.0 / 304.8)
						{
							xLine = Line.CreateBound(firstPointT, orthogonalPoint);
						}
						if (orthogonalPoint.DistanceTo(secondPointT) >= 3.0 / 304.8)
						{
							yLine = Line.CreateBound(orthogonalPoint, secondPointT);
						}
					}

					// Reference shapes are created once in the Electrical Fixtures category,
					// labelled by application ids, and reused on later calls by replacing their
					// shape.
					if (m_xDimensionReference == null)
					{
						m_xDimensionReference = DirectShape.CreateElement(m_document, new ElementId(BuiltInCategory.OST_ElectricalFixtures));
						m_xDimensionReference.ApplicationId = "x Linear Dimension Reference";
						m_xDimensionReference.ApplicationDataId = "x Linear Dimension Reference id";
					}

					if (m_yDimensionReference == null)
					{
						m_yDimensionReference = DirectShape.CreateElement(m_document, new ElementId(BuiltInCategory.OST_ElectricalFixtures));
						m_yDimensionReference.ApplicationId = "y Linear Dimension Reference";
						m_yDimensionReference.ApplicationDataId = "y Linear Dimension Reference id";
					}

					// A missing leg deletes its dimension and its shape and clears both fields, so
					// a later call recreates them.
					if (xLine == null)
					{
						if (m_xLinearDimension != null)
						{
							m_document.Delete(m_xLinearDimension.Id);
						}
						if (m_xDimensionReference != null)
						{
							m_document.Delete(m_xDimensionReference.Id);
						}
						m_xLinearDimension = null;
						m_xDimensionReference = null;
					}
					else
					{
						List<GeometryObject> xLineList = new List<GeometryObject>();
						xLineList.Add(xLine);
						m_xDimensionReference.SetShape(xLineList);
					}

					if (yLine == null)
					{
						if (m_yLinearDimension != null)
						{
							m_document.Delete(m_yLinearDimension.Id);
						}
						if (m_yDimensionReference != null)
						{
							m_document.Delete(m_yDimensionReference.Id);
						}
						m_yLinearDimension = null;
						m_yDimensionReference = null;
					}
					else
					{
						List<GeometryObject> yLineList = new List<GeometryObject>();
						yLineList.Add(yLine);
						m_yDimensionReference.SetShape(yLineList);
					}

					// Regeneration makes the new line geometry available with references before
					// the dimensions are created from it.
					m_document.Regenerate();

					// Existing dimensions are kept and only missing ones are created. The
					// reference shapes above are reshaped on every call.
					if (m_xLinearDimension == null)
					{
						m_xLinearDimension = createLinearDimension(m_xDimensionReference, linearDimensionType);
					}
					if (m_yLinearDimension == null)
					{
						m_yLinearDimension = createLinearDimension(m_yDimensionReference, linearDimensionType);
					}

					// 3 * 500 mm gives a 1500 mm arm, about 4.92 ft, for the angular dimension.
					double angularLength = (dimensionScale * 500) / 304.8; 
					bool angularDimResult = createAngularDimension(firstPointT, isHorizontal, wireDirection, angularLength, angularDimensionType);

					transaction.Commit();
					System.GC.KeepAlive(this);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Removes every temporary dimension and reference shape in one transaction. The fields are
		/// nulled only after the commit, and when all six are null no transaction is opened.
		/// </summary>
		void deleteTemporaryDimensions()
		{
			Transaction transaction = null;

			if ((m_xLinearDimension != null) || (m_xDimensionReference != null) || (m_yLinearDimension != null) || (m_yDimensionReference != null) || (m_angularDimension != null) || (m_angularDimensionReference != null))
			{
				using (var transactionObj = new Transaction(m_document, "Delete temporary dimensions"))
				{
					transaction = transactionObj;
					transaction.Start();
					if (m_xLinearDimension != null)
					{
						m_document.Delete(m_xLinearDimension.Id);
					}
					if (m_xDimensionReference != null)
					{
						m_document.Delete(m_xDimensionReference.Id);
					}
					if (m_yLinearDimension != null)
					{
						m_document.Delete(m_yLinearDimension.Id);
					}
					if (m_yDimensionReference != null)
					{
						m_document.Delete(m_yDimensionReference.Id);
					}
					if (m_angularDimension != null)
					{
						m_document.Delete(m_angularDimension.Id);
					}
					if (m_angularDimensionReference != null)
					{
						m_document.Delete(m_angularDimensionReference.Id);
					}
					transaction.Commit();
					m_xLinearDimension = null;
					m_xDimensionReference = null;
					m_yLinearDimension = null;
					m_yDimensionReference = null;
					m_angularDimension = null;
					m_angularDimensionReference = null;
				}
			}
		}
	
		/// <summary>
		/// Reads the shape's geometry with ComputeReferences so end-point references exist. It
		/// takes both end references of the first Line and dimensions along that same line in the
		/// active view, returning null when no line is found.
		/// </summary>
		Dimension createLinearDimension(DirectShape dimensionReference, DimensionType linearDimensionType)
		{
			if (dimensionReference == null || linearDimensionType == null)
			{
				return null;
			}

			Options linearDimensionOption = new Options();
			linearDimensionOption.ComputeReferences = true;
			linearDimensionOption.DetailLevel = ViewDetailLevel.Fine;
			linearDimensionOption.IncludeNonVisibleObjects = true;

			GeometryElement geometryElement = dimensionReference.get_Geometry(linearDimensionOption);
			if (geometryElement == null)
			{
				System.GC.KeepAlive(this);
				return null;
			}

			ReferenceArray references = new ReferenceArray();

			Line referenceLine = null;

			foreach (GeometryObject obj in geometryElement)
			{
				referenceLine = obj as Line;
				if (referenceLine != null)
				{
					references.Append(referenceLine.GetEndPointReference(0));
					references.Append(referenceLine.GetEndPointReference(1));
					break;
				}
			}

			if (references.Size != 0)
			{
				if (referenceLine != null)
				{
					Dimension dimension = m_document.Create.NewDimension(m_document.ActiveView, referenceLine, references, linearDimensionType);
					System.GC.KeepAlive(this);
					return dimension;
				}
			}

			System.GC.KeepAlive(this);
			return null;
		}

		/// <summary>
		/// A horizontal wire has no angle to show, so any angular dimension and its shape are
		/// removed. Otherwise the arc runs at angularLength from the tip of the view-right arm to
		/// the tip of the wire arm.
		/// </summary>
		bool createAngularDimension(XYZ startPoint, bool isHorizontal, XYZ wireDirection, double angularLength, DimensionType angularDimensionType)
		{
			if (isHorizontal)
			{
				if (m_angularDimension != null)
				{
					m_document.Delete(m_angularDimension.Id);
				}
				if (m_angularDimensionReference != null)
				{
					m_document.Delete(m_angularDimensionReference.Id);
				}
				m_angularDimension = null;
				m_angularDimensionReference = null;
				System.GC.KeepAlive(this);
				return true;
			}

			var xDirection = m_document.ActiveView.RightDirection;
			var xPoint = startPoint + xDirection * angularLength;
			var wPoint = startPoint + wireDirection * angularLength;
			// The midpoint of the two arm tips gives the bisector direction. oPoint lies on the
			// bisector at the same radius, a point on the arc between the tips, as Arc.Create
			// needs.
			var cPoint = (xPoint + wPoint) / 2;
			var oDirection = cPoint.Subtract(startPoint);
			oDirection = oDirection.Normalize();
			var oPoint = startPoint + oDirection * angularLength;
			var arcGeometry = Arc.Create(xPoint, wPoint, oPoint);

			if (m_angularDimensionReference == null)
			{
				m_angularDimensionReference = DirectShape.CreateElement(m_document, new ElementId(BuiltInCategory.OST_ElectricalFixtures));
				m_angularDimensionReference.ApplicationId = "angular Dimension Reference";
				m_angularDimensionReference.ApplicationDataId = "angular Dimension Reference id";
			}

			// The reference shape gets two arm lines on every call, and their references define
			// the measured angle.
			List<GeometryObject> angleObjects = new List<GeometryObject>();
			angleObjects.Add(Line.CreateBound(startPoint, xPoint));
			angleObjects.Add(Line.CreateBound(startPoint, wPoint));

			m_angularDimensionReference.SetShape(angleObjects);
			m_document.Regenerate();
			// The angular dimension is created once. Later calls only reshape its reference.
			if (m_angularDimension == null)
			{
				Options angularOption = new Options();
				angularOption.ComputeReferences = true;
				angularOption.DetailLevel = ViewDetailLevel.Fine;
				angularOption.IncludeNonVisibleObjects = true;

				GeometryElement geometryElement = m_angularDimensionReference.get_Geometry(angularOption);
				if (geometryElement == null)
				{
					System.GC.KeepAlive(this);
					return false;
				}
				List<Reference> references = new List<Reference>();

				Line line = null;
				foreach (GeometryObject obj in geometryElement)
				{
					line = obj as Line;
					if (line != null)
					{
						references.Add(line.Reference);
					}
				}
				if (references.Count != 0)
				{
					m_angularDimension = AngularDimension.Create(m_document, m_document.ActiveView, arcGeometry, references, angularDimensionType);
				}
			}

			System.GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// With setOwnTransaction false the caller must already have a transaction open. When
		/// nothing is highlighted, nothing happens.
		/// </summary>
		void ResetHighlightElement(bool setOwnTransaction)
		{
			Transaction transaction = null;
			if (elementColorOverride != null)
			{
				if (setOwnTransaction)
				{
					using (var transactionObj = new Transaction(m_document, "highlight element"))
					{
						transaction = transactionObj;
						transaction.Start();
						elementColorOverride?.Dispose();
						elementColorOverride = null;
						transaction.Commit();
					}

				}
				else
				{
					elementColorOverride?.Dispose();
					elementColorOverride = null;
				}
			}
		}

		/// <summary>
		/// A null element clears the highlight. Hovering over the element already highlighted does
		/// nothing, so no transaction opens on each call. A new element clears the old highlight,
		/// and the halftone override is applied only when both the element and the active view are
		/// editable.
		/// </summary>
		void HighlightAnotherElement(CRevElement anotherElement, bool setOwnTransaction)
		{
			Transaction transaction;
			Color color = null;
			ElementId oldElementId = ElementId.InvalidElementId;

			if (anotherElement == null)
			{
				ResetHighlightElement(setOwnTransaction);
				System.GC.KeepAlive(this);
				return;
			}

			if (elementColorOverride != null)
			{
				oldElementId = elementColorOverride.AppliedElements().FirstOrDefault();
			}

			if (anotherElement.ApiElement.Id != oldElementId)
			{
				ResetHighlightElement(setOwnTransaction);

				if (anotherElement.PermissionToEdit && m_document.PermissionToEditElement(m_document.ActiveView.Id))
				{
					color = new Color(76, 117, 209);
					if (setOwnTransaction)
					{
						using (var transactionObj = new Transaction(m_document, "highlight element"))
						{
							transaction = transactionObj;
							transaction.Start();
							elementColorOverride = new ElementsTemporaryGraphicOverride(OverrideType.Halftone, color, m_document.ActiveView, anotherElement.ApiElement);
							transaction.Commit();
						}
					}
					else
					{
						elementColorOverride = new ElementsTemporaryGraphicOverride(OverrideType.Halftone, color, m_document.ActiveView, anotherElement.ApiElement);
					}
				}
			}
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// Ortho toggles the ortho side, and routing types other than the two ortho types toggle
		/// the offset side. OrthoSideOffset steps through all four (ortho, offset) pairs:
		/// (left,left), (left,right), (right,left), (right,right), then back to the first.
		/// </summary>
		private void setNextAlternativeRoute()
		{
			bool hasElements = true;
			if (sm_options.routingType == CRevWireRoutingType.Ortho)
			{
				sm_options.orthoSideLeft = !sm_options.orthoSideLeft;
			}
			else if (sm_options.routingType == CRevWireRoutingType.OrthoSideOffset)
			{
				if (sm_options.orthoSideLeft == hasElements)
				{
					if (!sm_options.offsetSideLeft)
					{
						sm_options.orthoSideLeft = false;
					}
				}
				else
				{
					if (!sm_options.offsetSideLeft)
					{
						sm_options.orthoSideLeft = true;
					}
				}
				sm_options.offsetSideLeft = !sm_options.offsetSideLeft;
			}
			else
			{
				sm_options.offsetSideLeft = !sm_options.offsetSideLeft;
			}
			System.GC.KeepAlive(this);
		}

		#region event handlers

		/// <summary>
		/// Opens the tag type's family document and keeps only one open, closing any earlier one
		/// without saving. It takes the first element found under OST_Sheets as the preview view,
		/// hides OST_CLines in it, and shrinks text elements whose type value read into
		/// borderThickness is 0. The preview control is then replaced.
		/// </summary>
		void updateTagImage(SimpleItemVM item)
		{
			Transaction transaction = null;
			Autodesk.Revit.DB.View previewView = null;
			TextElement previewElement = null;
			List<Element> elements = null;
			List<Type> types = null;
			Category tagCategory = null;
			List<Element> genericTags = null;
			FamilySymbol tagType = null;

			// Inactive items and ids that are not family symbols are ignored.
			if (item.IsActive == false)
			{
				System.GC.KeepAlive(this);
				return;
			}

			tagType = m_document.GetElement(ElemId.Create(item.Id)) as FamilySymbol;
			if (tagType == null)
			{
				System.GC.KeepAlive(this);
				return;
			}
			if (m_currentTagPreviewDocument != null)
			{
				m_currentTagPreviewDocument.Close(false);
				m_currentTagPreviewDocument = null;
			}
			m_currentTagPreviewDocument = m_document.EditFamily(tagType.Family);

			genericTags = ElementIter.ElementInstances(m_currentTagPreviewDocument, BuiltInCategory.OST_Sheets);
			// With nothing found under OST_Sheets the method returns, and the family document
			// stays open in the field.
			if (genericTags.Count == 0)
			{
				System.GC.KeepAlive(this);
				return;
			}

			previewView = genericTags[0] as Autodesk.Revit.DB.View;
			tagCategory = m_currentTagPreviewDocument.Settings.Categories.get_Item(BuiltInCategory.OST_CLines);
			if (tagCategory != null)
			{
				using (var transactionObj = new Transaction(m_currentTagPreviewDocument, "temp"))
				{
					transaction = transactionObj;
					transaction.Start();
					previewView.SetCategoryHidden(tagCategory.Id, true);
					transaction.Commit();
				}
			}

			types = new List<Type>();
			types.Add(typeof(TextElement));
			elements = ElementIter.ElementInstances(m_currentTagPreviewDocument, previewView.Id, types);
			if (elements.Count != 0)
			{
				using (var transactionObj = new Transaction(m_currentTagPreviewDocument, "temp"))
				{
					transaction = transactionObj;
					transaction.Start();
					foreach (Element element in elements)
					{
						previewElement = element as TextElement;
						int borderThickness = -1;
						CElementParameters ep = CElementParameters.typeParameters(previewElement);
						if (ep.tryGetValue((BuiltInParameter)(-1150213), ref borderThickness) && borderThickness == 0)
						{
							previewElement.Width = previewElement.GetMinimumAllowedWidth();
						}
					}
					transaction.Commit();
				}
			}
			//Dispose old control
			if (m_tagPreviewControl != null)
			{
				// The old control is disposed before the new one is created on the new document.
				m_tagPreviewControl?.Dispose();
				m_tagPreviewControl = null;
			}

			m_tagPreviewControl = new PreviewControl(m_currentTagPreviewDocument, previewView.Id);
			//Set the "behind" control as our Revit preview
			m_tagPreviewHost.SetUserControl(m_tagPreviewControl);
			//subscribe to control's Loaded event to change Revit zoom level
			m_tagPreviewControl.Loaded += onTagPreviewLoaded;
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// Zooms the preview to fit once, then unsubscribes so later Loaded events do nothing.
		/// </summary>
		void onTagPreviewLoaded(object sender, RoutedEventArgs e)
		{
			if (m_tagPreviewControl != null)
			{
				if (m_tagPreviewControl.UIView != null)
				{
					m_tagPreviewControl.UIView.ZoomToFit();
				}
			}

			m_tagPreviewControl.Loaded -= onTagPreviewLoaded;
			System.GC.KeepAlive(this);
		}
		/// <summary>
		/// Pushes sm_options into the toolbar. Wire types are matched by id, and codes and statuses
		/// by their first text. A value with no matching item leaves the current selection.
		/// </summary>
		void refreshToolBar()
		{
			if (m_toolVm != null)
			{
				//Disable view model to prevent change events
				m_toolVm.InUse = false;

				//Global wire type from default options
				foreach (SimpleItemVM item in m_toolVm.WireTypes)
				{
					if (item.Id == ElemId.GetValue(sm_options.wireTypeId))
					{
						m_toolVm.SelectedWireType = item;
						break;
					}
				}

				//Installation code from default options
				foreach (SimpleItemVM item in m_toolVm.InstallationCodes)
				{
					if (item.Text1.Equals(sm_options.installationCode))
					{
						m_toolVm.SelectedInstallationCode = item;
						break;
					}
				}

				//Object status from default options
				foreach (SimpleItemVM item in m_toolVm.ObjectStatuses)
				{
					if (item.Text1.Equals(sm_options.objectStatus))
					{
						m_toolVm.SelectedObjectStatus = item;
						break;
					}
				}

				if (sm_options.routingType == CRevWireRoutingType.SideOffset ||
					sm_options.routingType == CRevWireRoutingType.OrthoSideOffset)
				{
					// Offset and angle are written only for the side-offset routing types, as
					// magnitudes. The angle is skipped for Arc wiring with plain SideOffset.
					m_toolVm.Offset.Value = Math.Abs(sm_options.offset_mm);
					if (sm_options.wiringType != CRevWiringType.Arc ||
						sm_options.routingType != CRevWireRoutingType.SideOffset)
					{
						m_toolVm.Angle.Value = Math.Abs(sm_options.angle);
					}
				}

				//Update toolbar buttons to match options
				m_toolVm.ButtonById(autoBaseButton + (int)currentBasePoint).StaticState = false;
				// Each group's current button is set false and then true, so it ends selected even
				// if it already was.
				m_toolVm.ButtonById(autoBaseButton + (int)currentBasePoint).StaticState = true;

				m_toolVm.ButtonById(WiringTypeButtonIdBase + (int)sm_options.wiringType).StaticState = false;
				m_toolVm.ButtonById(WiringTypeButtonIdBase + (int)sm_options.wiringType).StaticState = true;

				m_toolVm.ButtonById(RoutingTypeButtonIdBase + (int)sm_options.routingType).StaticState = false;
				m_toolVm.ButtonById(RoutingTypeButtonIdBase + (int)sm_options.routingType).StaticState = true;

				//Activate view model
				m_toolVm.InUse = true;
			}
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// Copies toolbar values back into sm_options and redraws the preview.
		/// </summary>
		void onOptionsChange()
		{
			//Offset
			sm_options.offset_mm = m_toolVm.Offset.Value;
			//HCS angle
			sm_options.angle = m_toolVm.Angle.Value;

			//Global wire type
			if (m_toolVm.SelectedWireType != null)
			{
				sm_options.wireTypeId = ElemId.Create(m_toolVm.SelectedWireType.Id);
			}
			//Installation code
			if (m_toolVm.SelectedInstallationCode != null)
			{
				// The " -" entry means no installation code. The code is cleared, and its
				// description is left unchanged.
				if (m_toolVm.SelectedInstallationCode.Text1.Equals(" -"))
				{
					sm_options.installationCode = "";
				}
				else
				{
					sm_options.installationCode = m_toolVm.SelectedInstallationCode.Text1;
					sm_options.installationCodeDescription = m_toolVm.SelectedInstallationCode.Text2;
				}
			}
			//Object status
			if (m_toolVm.SelectedObjectStatus != null)
			{
				if (m_toolVm.SelectedObjectStatus.Text1.Equals(""))
				{
					sm_options.objectStatus = "";
				}
				else
				{
					sm_options.objectStatus = m_toolVm.SelectedObjectStatus.Text1;
					sm_options.objectStatusDescription = m_toolVm.SelectedObjectStatus.Text2;
				}
			}

			//Refresh preview
			updatePreview();
		}
		/// <summary>
		/// The flag is cleared first, so the pick that the Escape keys interrupt returns false from
		/// the select methods. Escape is sent twice.
		/// </summary>
		void onUserClose(object param)
		{
			m_optionsChanged = false;
			CRevUtil.sendEscToRevit();
			CRevUtil.sendEscToRevit();
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// The dialog result is not used. Either way the options button is released, automatic
		/// preview resumes and the preview is redrawn.
		/// </summary>
		void onSettingChange(object param)
		{
			//Disable automatic preview to prevent delay from dialog being opened.
			m_updatePreview = false;
			showOptionsDialog();
			m_toolVm.ButtonById(wireOptions).StaticState = false;
			m_updatePreview = true;
			updatePreview();
			CRevUtil.setFocusToRevit();
			System.GC.KeepAlive(this);
		}

		void onSnapChange(object param)
		{
			// Returns whichever of the two snap buttons, ids 96 and 97, is selected.
			int selectedButtonId = m_toolVm.SelectedButtonId(snapAngle, snapGrid);

			if (selectedButtonId == snapAngle)
			{
				m_angularSnapEnabled = true;
			}
			else
			{
				m_angularSnapEnabled = false;
			}

			updatePreview();
			CRevUtil.setFocusToRevit();
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// Toggles the static flag and mirrors it on the button.
		/// </summary>
		void onDimensionsEnabled(object param)
		{
			m_dimensionsEnabled = !m_dimensionsEnabled;
			m_toolVm.ButtonById(dimensionsEnabled).StaticState = m_dimensionsEnabled;

			updatePreview();
			CRevUtil.setFocusToRevit();
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// Sets state 2 and interrupts the current pick with Escape, so the next executeTask runs
		/// selectReference.
		/// </summary>
		void onCreateSimilar(object param)
		{
			m_optionsChanged = true;
			m_toolVm.ButtonById(createSimilar).StaticState = false;
			m_state = 2;
			CRevUtil.sendEscToRevit();
			CRevUtil.setFocusToRevit();
			System.GC.KeepAlive(this);
		}

		void onBasePointChange(object param)
		{
			m_optionsChanged = true;
			// Because autoBaseButton is 0, button ids 0 to 4 convert directly to base-point
			// values.
			currentBasePoint = (CRevWireBasePoint)m_toolVm.SelectedButtonId(0, 4);

			//No need to select first snap point for "Circuit - All wires of circuit" option
			if (currentBasePoint == CRevWireBasePoint.Circuit)
			{
				reset();
			}

			// During state 1 only the end base point changes, so the start keeps the mode it was
			// picked with.
			if (m_state == 1)
			{
				sm_options.endBasePoint = currentBasePoint;

			}
			else
			{
				sm_options.startBasePoint = currentBasePoint;
				sm_options.endBasePoint = currentBasePoint;
			}
			
			CRevUtil.sendEscToRevit();
			CRevUtil.setFocusToRevit();
			System.GC.KeepAlive(this);
		}

		void onWiringTypeChange(object param)
		{
			m_optionsChanged = true;
			// Three wiring-type buttons give values 0 to 2 after the base id is subtracted.
			int newWiringType = m_toolVm.SelectedButtonId(WiringTypeButtonIdBase, WiringTypeButtonIdBase + 2);
			sm_options.wiringType = (CRevWiringType)(newWiringType - WiringTypeButtonIdBase);
			CRevUtil.sendEscToRevit();
			CRevUtil.setFocusToRevit();
			System.GC.KeepAlive(this);
		}

		void onRoutingTypeChange(object param)
		{
			m_optionsChanged = true;
			// Four routing-type buttons give values 0 to 3 after the base id is subtracted.
			int newWiringType = m_toolVm.SelectedButtonId(RoutingTypeButtonIdBase, RoutingTypeButtonIdBase + 3);
			sm_options.routingType = (CRevWireRoutingType)(newWiringType - RoutingTypeButtonIdBase);
			CRevUtil.sendEscToRevit();
			CRevUtil.setFocusToRevit();
			System.GC.KeepAlive(this);
		}

		void onRouteOptionChange(object param)
		{
			// The route-option button works as a momentary button and is released at once.
			int newOption = RouteOptionsButtonIdBase + 1;

			m_toolVm.ButtonById(newOption).StaticState = false;

			//Refresh preview
			setNextAlternativeRoute();
			updatePreview();
			CRevUtil.setFocusToRevit();
			System.GC.KeepAlive(this);
		}

		void onCablePacketFreeRoutingChange(object param)
		{
			// The button shows pressed when free routing is off.
			sm_options.packetFreeRouting = !sm_options.packetFreeRouting;
			m_toolVm.ButtonById(CablePacketButtonIdBase + 1).StaticState = !sm_options.packetFreeRouting;

			updatePreview();
			CRevUtil.setFocusToRevit();
			System.GC.KeepAlive(this);
		}

		void onSelectTag(object param)
		{
			m_optionsChanged = true;
			// Button ids from base+2 to base+4 become m_currentTask values 2 to 4. The button is
			// released, and state 3 runs selectTag next.
			int currentTask = m_toolVm.SelectedButtonId(CablePacketButtonIdBase + 2, CablePacketButtonIdBase + 4);
			m_state = 3;
			m_currentTask = currentTask - CablePacketButtonIdBase;

			m_toolVm.ButtonById(currentTask).StaticState = false;
			CRevUtil.sendEscToRevit();
			CRevUtil.setFocusToRevit();
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// Disabled while the toolbar view model is inactive, and enabled for a null parameter. It
		/// is disabled when there is no free end. Title tags, at id base+4, need nothing more, and
		/// other tags need the previous wire to have an MEP system.
		/// </summary>
		bool canSelectTagExecute(object dmy)
		{
			if (m_toolVm.InUse == false)
			{
				System.GC.KeepAlive(this);
				return false;
			}
			if (dmy == null)
			{
				return true;
			}

			//Disable Add tag for snabbed control
			if (getFreeEnd() == null)
			{
				return false;
			}

			//Title tags are available without previous segment
			int tagType = (int)dmy;
			if (tagType == CablePacketButtonIdBase + 4)
			{
				return true;
			}

			//Enable tag buttons if previous segment is selected
			if (m_previousWire.wire.MEPSystem == null)
			{
				System.GC.KeepAlive(this);
				return false;
			}
			return true;
		}

		void onSelectBox(object param)
		{
			m_optionsChanged = true;
			m_state = 4;
			CRevUtil.sendEscToRevit();
			CRevUtil.setFocusToRevit();
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// Same rules as the tag check, without the previous-wire check.
		/// </summary>
		bool canSelectBoxExecute(object dmy)
		{
			if (m_toolVm.InUse == false)
			{
				System.GC.KeepAlive(this);
				return false;
			}
			if (dmy == null)
			{
				return true;
			}

			//Disable Add tag for snabbed control
			if (getFreeEnd() == null)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// When "Create box/tag/title.." -button is pressed, this set ticks settings for each created wire, as selected from Routing settings.
		/// </summary>
		bool setTickMarks()
		{
			// Applies the tick choice to each still-valid wire in m_wireList in one transaction.
			// Automatic calls setTickMarks(true), and Off writes 2 to a built-in parameter given
			// by raw id. Without a list no transaction opens, and the method still returns true.
			Transaction transaction = null;

			if (m_wireList != null)
			{
				using (var transactionObj = new Transaction(m_document, "Set ticks"))
				{
					transaction = transactionObj;
					transaction.Start();
					foreach (CRevWire singleWire in m_wireList)
					{
						if (singleWire.wire.IsValidObject)
						{
							if (m_tickMarksSelection == (int)TickMarksOptions.automatic)
							{
								singleWire.setTickMarks(true);
							}
							else
							{
								singleWire.Parameters.setValue((BuiltInParameter)(-1140106), 2);
							}
						}
					}
					transaction.Commit();
				}
			}

			System.GC.KeepAlive(this);
			return true;
		}
		#endregion

		/// <summary>
		/// Free mode never snaps and returns null. Only floor and ceiling plans are searched: first
		/// for a nearby electrical device or conduit, then for wires under the point, and only the
		/// first wire is checked.
		/// </summary>
		CRevElement getSelectedElement(XYZ selectPoint, bool isPreview)
		{
			bool hasElements = true;
			Autodesk.Revit.DB.View activeView = null;
			Element element = null;
			List<BuiltInCategory> categories = null;
			List<Element> wires = null;

			if (currentBasePoint == CRevWireBasePoint.Free)
			{
				return null;
			}

			activeView = m_uiDocument.ActiveView;
			if ((activeView.ViewType == ViewType.FloorPlan) ||
				(activeView.ViewType == ViewType.CeilingPlan))
			{
				// The searched categories are the electrical-device group plus conduits.
				categories = CRevCategoryGroupUtils.allElectricalDevices;
				categories.Add(BuiltInCategory.OST_Conduit);

				element = null;

				int getElementsOnly;
				// The flag passed to the search is true for real picks and false in preview.
				if (isPreview == false)
				{
					getElementsOnly = 1;
				}
				else
				{
					getElementsOnly = 0;
				}

				if (searchNearbyElement(selectPoint, categories, m_firstElement, (getElementsOnly!=0), ref element) == hasElements)
				{
					if (element != null)
					{
						CRevElement tempElement = checkSelectedElement(element, m_firstElement, isPreview);

						System.GC.KeepAlive(this);
						return tempElement;
					}
				}
				wires = new List<Element>();

				if (m_geomCache.getIntersectedElements(selectPoint, ref wires) == hasElements)
				{
					// Hitting the previous wire returns null rather than snapping back onto it.
					if ((bool)m_previousWire && (m_previousWire.ElemID == wires[0].Id))
					{
						//Wire route function will ignore this element and point too
						//but currently it's best to return null here.
						System.GC.KeepAlive(this);
						return null;
					}
					CRevElement tempElement = checkSelectedElement(wires[0], m_firstElement, isPreview);
					System.GC.KeepAlive(this);
					return tempElement;
				}
			}
			return null;
		}

		/// <summary>
		/// A non-wire element with a cached 2D symbol delegates to the route helper. For a wire,
		/// the cache reports whether the point hits its start or end. Only an unconnected end
		/// snaps, with the start checked first. Otherwise false is returned and basePoint is left
		/// unchanged.
		/// </summary>
		bool getBasePointFromElement(CRevElement element, XYZ point, CRevWireBasePoint basePointOption, ref XYZ basePoint)
		{
			bool hasElements = true;
			CRevWire wire = null;

			if (element.isWire() == false)
			{
				List<Curve> symbol2dCurves = null;
				if (m_geomCache.get2DSymbol(element.ElemID, ref symbol2dCurves) == hasElements)
				{
					bool tempPointFound = CRevWireRoute.getBasePointFromElement(element, symbol2dCurves, point, sm_options.endBasePoint, ref basePoint);
					System.GC.KeepAlive(this);
					return tempPointFound;
				}
			}

			bool isStart = false;
			bool isEnd = false;
			if (m_geomCache.checkWireIntersections(point, element.ElemID, ref isStart, ref isEnd) == hasElements)
			{
				wire = new CRevWire(element.ApiElement);
				if (isStart == hasElements)
				{
					if (wire.startConnector.connector.IsConnected == false)
					{
						basePoint = wire.startPoint;
						System.GC.KeepAlive(this);
						return true;
					}
				}

				if (isEnd == hasElements)
				{
					if (wire.endConnector.connector.IsConnected == false)
					{
						basePoint = wire.endPoint;
						System.GC.KeepAlive(this);
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Determines whether the toolbar is under the mouse or has an open popup.
		/// </summary>
		bool toolbarHasFocus()
		{
			// True when the mouse is over the tool window or any popup in its visual tree is open,
			// as with an expanded drop-down.
			List<Popup> openPopups = null;

			//"Hack" to detect properly focus of toolbars 'out of /under' tag drop-down menus 
			if (m_toolWnd.IsMouseOver)
			{
				System.GC.KeepAlive(this);
				return true;
			}

			openPopups = new List<Popup>(StaticDialogUtils.FindVisualChildren<Popup>(m_toolWnd));
			if ((openPopups != null) && (openPopups.Count > 0))
			{
				foreach (Popup popup in openPopups)
				{
					if (popup.IsOpen)
					{
						System.GC.KeepAlive(this);
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Handlers are attached before Start, and disableHooks stops the hook before detaching
		/// them, so no event arrives unhandled.
		/// </summary>
		void enableHooks()
		{
			if (m_threadHook != null)
			{
				m_threadHook.OnMouseMove += mouseMoveEventHandler_Hook;
				m_threadHook.KeyPressDownMC += keyboardEventHandler_Hook;
				m_threadHook.Start();
			}
			System.GC.KeepAlive(this);
		}

		void disableHooks()
		{
			if (m_threadHook != null)
			{
				m_threadHook.Stop();
				m_threadHook.OnMouseMove -= mouseMoveEventHandler_Hook;
				m_threadHook.KeyPressDownMC -= keyboardEventHandler_Hook;
			}
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// sm_options.init supplies defaults first. Values from the toolbar and options
		/// configurations then override them, and a key that is missing keeps its current value. A
		/// stored base point sets both the start and end base points.
		/// </summary>
		void initOptions(Document document)
		{
			bool hasValue = true;
			DialogConfig tempCfg = null;
			double dbl;
			bool bv;
			int iv;
			double dv;
			string selectedTickOpt = null;

			sm_options.init(m_document);

			tempCfg = null;
			if (UserConfigManager.Instance.GetDialogConfig(UserConfigIds.WireDrawToolbar, out tempCfg) == hasValue)
			{
				iv = (int)CRevWiringType.Arc;
				dv = 0;
				bv = false;
				if (tempCfg.TryGetValue<int>("WiringType", out iv) == hasValue)
				{
					sm_options.wiringType = (CRevWiringType)iv;
				}
				if (tempCfg.TryGetValue<int>("RoutingType", out iv) == hasValue)
				{
					sm_options.routingType = (CRevWireRoutingType)iv;
				}
				if (tempCfg.TryGetValue<int>("BasePoint", out iv) == hasValue)
				{
					currentBasePoint = (CRevWireBasePoint)iv;
					sm_options.startBasePoint = currentBasePoint;
					sm_options.endBasePoint = currentBasePoint;
				}
				if (tempCfg.TryGetValue<double>("Offset", out dv) == hasValue)
				{
					sm_options.offset_mm = dv;
				}
				if (tempCfg.TryGetValue<double>("Angle", out dv) == hasValue)
				{
					sm_options.angle = dv;
				}
				if (tempCfg.TryGetValue<bool>("PacketRouting", out bv) == hasValue)
				{
					sm_options.packetFreeRouting = bv;
				}
				if (tempCfg.TryGetValue<bool>("AngularSnapEnabled", out bv) == hasValue)
				{
					m_angularSnapEnabled = bv;
				}
				if (tempCfg.TryGetValue<bool>("DimensionsEnabled", out bv) == hasValue)
				{
					m_dimensionsEnabled = bv;
				}
			}

			tempCfg = null;
			if (UserConfigManager.Instance.GetDialogConfig(UserConfigIds.WireDrawOptions, out tempCfg) == hasValue)
			{
				dbl = 0.0;
				if (tempCfg.TryGetValue<double>("CornerRadius", out dbl) == hasValue)
				{
					sm_options.cornerRadius_mm = dbl;
				}
				if (tempCfg.TryGetValue<double>("PacketOffset", out dbl) == hasValue)
				{
					sm_options.packetDistance_mm = dbl;
				}
				if (tempCfg.TryGetValue<double>("PacketAngle", out dbl) == hasValue)
				{
					sm_options.packetAngle = dbl;
				}

				if (tempCfg.TryGetValue<double>("AngleSpacing", out dbl) == hasValue)
				{
					m_angleSpacing_degree = dbl;
				}
				if (tempCfg.TryGetValue<double>("GridSpacing", out dbl) == hasValue)
				{
					m_gridSpacing_mm = dbl;
				}

				selectedTickOpt = null;
				// The tick option is stored as display text. Only text equal to the localized
				// Automatic name selects automatic, and any other stored text selects Off.
				if (tempCfg.TryGetValue<string>("selectedTickMarksOption", out selectedTickOpt) == hasValue)
				{
					if (getTickMarkOptName(((int)TickMarksOptions.automatic)).CompareTo(selectedTickOpt) == 0)
					{
						m_tickMarksSelection = (int)TickMarksOptions.automatic;
					}
					else
					{
						m_tickMarksSelection = (int)TickMarksOptions.off;
					}
				}
			}
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// Saves only the toolbar configuration, creating it under its id when none exists.
		/// BasePoint is written from endBasePoint, which initOptions later applies to both ends.
		/// </summary>
		void saveOptions()
		{
			DialogConfig uiConfig = null;

			uiConfig = null;
			if (UserConfigManager.Instance.GetDialogConfig(UserConfigIds.WireDrawToolbar, out uiConfig) == false)
			{
				uiConfig = new DialogConfig(UserConfigIds.WireDrawToolbar, "211");
			}

			uiConfig.SetValue("WiringType", (int)sm_options.wiringType);
			uiConfig.SetValue("RoutingType", (int)sm_options.routingType);
			uiConfig.SetValue("BasePoint", (int)sm_options.endBasePoint);
			uiConfig.SetValue("Offset", sm_options.offset_mm);
			uiConfig.SetValue("Angle", sm_options.angle);
			uiConfig.SetValue("PacketRouting", sm_options.packetFreeRouting);
			uiConfig.SetValue("AngularSnapEnabled", m_angularSnapEnabled);
			uiConfig.SetValue("DimensionsEnabled", m_dimensionsEnabled);

			UserConfigManager.Instance.SaveDialogConfig(uiConfig);
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// Unknown option values give an empty name, which matches no entry in the dialog's name
		/// mapping.
		/// </summary>
		private string getTickMarkOptName(int option)
		{
			switch (option)
			{
				case (int)TickMarksOptions.automatic:
					string autoMessage = CRevString.localStr(49003, "Automatic");
					System.GC.KeepAlive(this);
					return autoMessage;

				case (int)TickMarksOptions.off:
					string offMessage = CRevString.localStr(73834, "Off");
					System.GC.KeepAlive(this);
					return offMessage;
			}
			return String.Empty;
		}

		/// <summary>
		/// releaseResources runs only on explicit disposal, not from a finalizer path.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				releaseResources();
			}
		}

		/// <summary>
		/// Standard dispose pattern. SuppressFinalize stops a finalizer from running after explicit
		/// disposal.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
			System.GC.KeepAlive(this);
		}
	}
}
