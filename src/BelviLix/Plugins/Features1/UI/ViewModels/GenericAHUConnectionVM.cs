/*
 * Backs a WPF dialog that edits one air-handling-unit duct connection: its rectangular or round
 * size, flow, pressure value, optional section texts and the cell on one AHU face where it
 * attaches. Most properties read and write straight through to the connection data object, while
 * flow is stored in internal units and converted to the AHU's chosen unit on each read and write.
 * Each AHU face gets a cached grid of check-box rows, built the first time that face is selected;
 * side faces use 3 rows by 5 columns and top and bottom faces use 5 rows by 3 columns. Whenever
 * the size, shape or face changes, UpdateGenericAHUSideEnable re-marks which cells fit on the face
 * without overlapping the AHU's other active connections, then re-picks a checked cell. Row check
 * events feed back through updateAHUSidePos, which stores the checked row and column in the
 * connection data and raises UpdateEvent for the host.
 */
#region
using SelvaLin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Forms;
using System.Collections.ObjectModel;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;

using NorroVan;
using Welvidor.WPFAPI.Utils;
#endregion

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
	  /// <summary>
	  /// Writes go directly into the connection and AHU data objects passed to the constructor;
	  /// this class has no separate copy or commit step.
	  /// </summary>
	  class GenericAHUConnectionVM : CBaseViewModel
	  {
			//数据不是GAHUData内部的，是GAHU树节点中选择的数据
			GenericAHUConnectionData m_genericAHUConnectionData;
			/// <summary>
			/// Owning AHU data: it supplies the box length, width and height for the face bounds,
			/// the flow unit, and the other connections whose positions block cells.
			/// </summary>
			GenericAHUData m_genericAHUData;
			/// <summary>
			/// Hidden while the user picks a duct in the model, then shown again modally.
			/// </summary>
			Window m_hostWindow;
			/// <summary>
			/// Its Document provides the duct size lists and is passed to the duct-pick helper.
			/// </summary>
			UIDocument m_uiDoc;

			/// <summary>
			/// Invoked with no arguments after changes to size, shape, face or checked cell; it is
			/// not raised for flow, pressure or the text fields.
			/// </summary>
			public UpdateEventHandler UpdateEvent;
			/// <summary>
			/// The order matters: the size lists need m_uiDoc, and the first grid is built with the
			/// saved row and column before SwitchCurAHUSideDataGrid finds it in the cache,
			/// recomputes the enabled cells and writes the checked cell back into the data.
			/// </summary>
			public GenericAHUConnectionVM(GenericAHUConnectionData genericAHUConnectionData, GenericAHUData genericAHUData, UIDocument uiDoc, Window hostWindow)
			{
				  m_genericAHUConnectionData = genericAHUConnectionData;
				  m_genericAHUData = genericAHUData;
				  m_hostWindow = hostWindow;
				  m_uiDoc = uiDoc;
				  // The command ignores its parameter.
				  _onCommandPickDuct = new RelayCommand((param) =>
				  {
						OnBtnPickDuct();
				  });

				  InitComboxSizeList();

				  // Seeding the cache for the saved face first means the saved cell, not the first
				  // free one, is checked when the dialog opens.
				  CreateSingleAHUSidePosArray(m_genericAHUConnectionData.AHUSide, m_genericAHUConnectionData.AHUSideRow, m_genericAHUConnectionData.AHUSideColumn);
				  SwitchCurAHUSideDataGrid();
			}

			private readonly RelayCommand _onCommandPickDuct;
			public ICommand OnCommandPickDuct
			{
				  get { return _onCommandPickDuct; }
			}
			/// <summary>
			/// Lets the user pick an existing duct and copies its shape and size into this
			/// connection, plus its velocity and flow when those are non-zero.
			/// </summary>
			private void OnBtnPickDuct()
			{
				  // Locked connections show a message and return before the window is hidden, so
				  // the dialog stays open as it was.
				  if (!m_genericAHUConnectionData.IfCanModified)
				  {
						System.Windows.Forms.MessageBox.Show(NorroVanRes.UI_CannotPickDuct, "BelviLix");
						return;
				  }

				  // The dialog is hidden so the model can be clicked; it is reopened with
				  // ShowDialog at the end whether or not a duct was picked.
				  m_hostWindow.Hide();
				  //选择风管
				  string strReferToPick = NorroVanRes.UI_PickDuctForGAHU;
				  bool ifRect = false;
				  double width_diameter = 0;
				  double height = 0;
				  double velocity = 0;
				  double flowCount = 0;
				  // Outdoor and supply air both pick from supply ducts, extract air from return
				  // ducts and exhaust air from exhaust ducts; any other system leaves the filter
				  // undefined.
				  DuctSystemType targetSystemType = DuctSystemType.UndefinedSystemType;
				  if (m_genericAHUConnectionData.SystemEnum == AHUSystemEnum.OutdoorAir || m_genericAHUConnectionData.SystemEnum == AHUSystemEnum.SupplyAir)
				  {
						targetSystemType = DuctSystemType.SupplyAir;
				  }
				  else if (m_genericAHUConnectionData.SystemEnum == AHUSystemEnum.ExtractAir)
				  {
						targetSystemType = DuctSystemType.ReturnAir;
				  }
				  else if (m_genericAHUConnectionData.SystemEnum == AHUSystemEnum.ExhaustAir)
				  {
						targetSystemType = DuctSystemType.ExhaustAir;
				  }

				  // On a false result none of the ref values are used and the connection is left
				  // unchanged.
				  if (GAHUUtility.PickDuctForGAHU(m_uiDoc, strReferToPick, targetSystemType,
						ref ifRect,
						ref width_diameter,
						ref height,
						ref velocity,
						ref flowCount))
				  {
						// The shape is set first so the size setters that follow recompute the
						// face grid for the new shape; each setter also raises UpdateEvent, so the
						// host is notified several times for one pick.
						IsRectangular = ifRect;
						if (ifRect)
						{
							  RectWidth = width_diameter;
							  RectHeight = height;
						}
						else
						{
							  // For round ducts the helper returns the diameter in the same slot
							  // that holds the width for rectangular ducts.
							  RoundDiameter = width_diameter;
						}

						// Values within 0.001 of zero are treated as missing and keep the previous
						// value; kept values are rounded to four decimals, so 2.345678 becomes
						// 2.3457.
						if (Math.Abs(velocity) > 0.001)
						{
							  Pressuedrop = Math.Round(velocity, 4);
						}

						if (Math.Abs(flowCount) > 0.001)
						{
							  // The picked flow is converted to the display unit here because the
							  // Flow setter converts from the display unit back to internal units.
							  flowCount = GAHUUtility.FlowConvertFromInternalUnits(flowCount, m_genericAHUData.FlowUnit);
							  Flow = Math.Round(flowCount, 4);
						}

						// Both names are raised because the IsRectangular setter notifies only its
						// own name, so anything bound to IsRound would otherwise not refresh.
						OnPropertyChanged("IsRectangular");
						OnPropertyChanged("IsRound");
				  }

				  m_hostWindow.ShowDialog();
			}

			/// <summary>
			/// The setter stores nothing and only re-raises the change notification; the value
			/// always comes from the connection data.
			/// </summary>
			public bool IfCanModifed
			{
				  get
				  {
						return m_genericAHUConnectionData.IfCanModified;
				  }
				  set
				  {
						OnPropertyChanged("IfCanModifed");
				  }
			}

			/// <summary>
			/// Loads every rectangular and round duct size from the document and adds the
			/// connection's current sizes so a combo box bound to the list can show the stored
			/// value. Only the list for the current shape is extended. Matching uses exact double
			/// equality, so 300.0001 would be added beside 300. The extended list is then sorted in
			/// ascending order.
			/// </summary>
			void InitComboxSizeList()
			{
				  //矩形风管 System.Windows.Combox 选择列表
				  m_RectSizeList = RevitCommon.GetAllRectDuctSizes(m_uiDoc.Document);
				  m_RoundSizeList = RevitCommon.GetAllRoundDuctSizes(m_uiDoc.Document);
				  if (m_genericAHUConnectionData.IsRectangular)
				  {
						if (!m_RectSizeList.Contains(m_genericAHUConnectionData.Width))
						{
							  m_RectSizeList.Add(m_genericAHUConnectionData.Width);
						}
						if (!m_RectSizeList.Contains(m_genericAHUConnectionData.Height))
						{
							  m_RectSizeList.Add(m_genericAHUConnectionData.Height);
						}

						m_RectSizeList.Sort();
				  }
				  else
				  {
						if (!m_RoundSizeList.Contains(m_genericAHUConnectionData.Diameter))
						{
							  m_RoundSizeList.Add(m_genericAHUConnectionData.Diameter);
						}

						m_RoundSizeList.Sort();
				  }

			}
			/// <summary>
			/// Sizes offered for rectangular width and height.
			/// </summary>
			List<double> m_RectSizeList;
			public List<double> RectSizeList
			{
				  get
				  {
						return m_RectSizeList;
				  }
			}
			//圆形风管 System.Windows.Combox 选择列表
			List<double> m_RoundSizeList;
			public List<double> RoundSizeList
			{
				  get
				  {
						return m_RoundSizeList;
				  }
			}

			/// <summary>
			/// Any size or shape change re-runs the fit and overlap checks, because cells that fit
			/// a small duct may not fit a larger one.
			/// </summary>
			public double RectWidth
			{
				  get
				  {
						return m_genericAHUConnectionData.Width;
				  }
				  set
				  {
						m_genericAHUConnectionData.Width = value;
						OnPropertyChanged("RectWidth");
						UpdateGenericAHUSideEnable();

						if (UpdateEvent != null)
						{
							  UpdateEvent();
						}
				  }
			}
			public double RectHeight
			{
				  get
				  {
						return m_genericAHUConnectionData.Height;
				  }
				  set
				  {
						m_genericAHUConnectionData.Height = value;
						OnPropertyChanged("RectHeight");
						UpdateGenericAHUSideEnable();

						if (UpdateEvent != null)
						{
							  UpdateEvent();
						}
				  }
			}
			/// <summary>
			/// Round connections use the diameter for both extents in the fit check.
			/// </summary>
			public double RoundDiameter
			{
				  get
				  {
						return m_genericAHUConnectionData.Diameter;
				  }
				  set
				  {
						m_genericAHUConnectionData.Diameter = value;
						OnPropertyChanged("RoundDiameter");
						UpdateGenericAHUSideEnable();

						if (UpdateEvent != null)
						{
							  UpdateEvent();
						}
				  }
			}
			public bool IsRectangular
			{
				  get
				  {
						return m_genericAHUConnectionData.IsRectangular;
				  }
				  set
				  {
						m_genericAHUConnectionData.IsRectangular = value;
						OnPropertyChanged("IsRectangular");
						UpdateGenericAHUSideEnable();

						if (UpdateEvent != null)
						{
							  UpdateEvent();
						}
				  }
			}
			/// <summary>
			/// Mirror of IsRectangular: true means round, and setting it stores the negation.
			/// </summary>
			public bool IsRound
			{
				  get
				  {
						return !m_genericAHUConnectionData.IsRectangular;
				  }
				  set
				  {
						bool ifRect = value;
						m_genericAHUConnectionData.IsRectangular = (!ifRect);
						OnPropertyChanged("IsRound");
						UpdateGenericAHUSideEnable();

						if (UpdateEvent != null)
						{
							  UpdateEvent();
						}
				  }
			}

			/// <summary>
			/// Changing the face switches to that face's grid, building it if needed, and raises
			/// both visibility flags so only one grid panel shows.
			/// </summary>
			public AHUSideEnum AHUSide
			{
				  get
				  {
						return m_genericAHUConnectionData.AHUSide;
				  }
				  set
				  {
						m_genericAHUConnectionData.AHUSide = value;
						OnPropertyChanged("AHUSide");
						SwitchCurAHUSideDataGrid();

						OnPropertyChanged("IfShowSide35");
						OnPropertyChanged("IfShowSide53");

						if (UpdateEvent != null)
						{
							  UpdateEvent();
						}
				  }
			}

			/// <summary>
			/// Unlike the size properties, changes here do not re-run the fit check or raise
			/// UpdateEvent.
			/// </summary>
			public double Pressuedrop
			{
				  get
				  {
						return m_genericAHUConnectionData.Pressuedrop;
				  }
				  set
				  {
						m_genericAHUConnectionData.Pressuedrop = value;
						OnPropertyChanged("Pressuedrop");
				  }
			}
			/// <summary>
			/// Stored in internal units and converted on every access with the AHU's flow unit; a
			/// value typed in m3/h is converted to internal units on set and back to m3/h on get.
			/// </summary>
			public double Flow
			{
				  get
				  {
						double flow = GAHUUtility.FlowConvertFromInternalUnits(m_genericAHUConnectionData.Flow, m_genericAHUData.FlowUnit);
						return flow;
				  }
				  set
				  {
						m_genericAHUConnectionData.Flow = GAHUUtility.FlowConvertToInternalUnits(value, m_genericAHUData.FlowUnit);
						OnPropertyChanged("Flow");
				  }
			}
			/// <summary>
			/// A new dictionary is built on each read; the keys are the two supported units and the
			/// values are their display labels.
			/// </summary>
			public IDictionary<FlowUnitEnum, string> FlowUnitArrayValue
			{
				  get
				  {
						return new Dictionary<FlowUnitEnum, string>
						{
							{FlowUnitEnum.LitersPerSecond, "L/s"},
							{FlowUnitEnum.M3H, "m3/h"},
						};
				  }
			}
			/// <summary>
			/// The unit belongs to the whole AHU rather than this connection; raising Flow makes
			/// the view reread the same stored flow in the new unit.
			/// </summary>
			public FlowUnitEnum FlowUnitType
			{
				  get
				  {
						return m_genericAHUData.FlowUnit;
				  }
				  set
				  {
						m_genericAHUData.FlowUnit = value;
						OnPropertyChanged("FlowUnitType");
						OnPropertyChanged("Flow");
				  }
			}

			/// <summary>
			/// Each section flag and text below passes straight through to the connection data with
			/// a change notification and has no other effect.
			/// </summary>
			public bool IfZoneHeader
			{
				  get
				  {
						return m_genericAHUConnectionData.IfZoneHeader;
				  }
				  set
				  {
						m_genericAHUConnectionData.IfZoneHeader = value;
						OnPropertyChanged("IfZoneHeader");
				  }
			}
			public string ZoneHeader
			{
				  get
				  {
						return m_genericAHUConnectionData.ZoneHeader;
				  }
				  set
				  {
						m_genericAHUConnectionData.ZoneHeader = value;
						OnPropertyChanged("ZoneHeader");
				  }
			}

			public bool IfFilterSection
			{
				  get
				  {
						return m_genericAHUConnectionData.IfFilterSection;
				  }
				  set
				  {
						m_genericAHUConnectionData.IfFilterSection = value;
						OnPropertyChanged("IfFilterSection");
				  }
			}
			public string FilterSection
			{
				  get
				  {
						return m_genericAHUConnectionData.FilterSection;
				  }
				  set
				  {
						m_genericAHUConnectionData.FilterSection = value;
						OnPropertyChanged("FilterSection");
				  }
			}

			public bool IfSilencer
			{
				  get
				  {
						return m_genericAHUConnectionData.IfSilencer;
				  }
				  set
				  {
						m_genericAHUConnectionData.IfSilencer = value;
						OnPropertyChanged("IfSilencer");
				  }
			}
			public string Silencer
			{
				  get
				  {
						return m_genericAHUConnectionData.Silencer;
				  }
				  set
				  {
						m_genericAHUConnectionData.Silencer = value;
						OnPropertyChanged("Silencer");
				  }
			}

			public bool IfDamper
			{
				  get
				  {
						return m_genericAHUConnectionData.IfDamper;
				  }
				  set
				  {
						m_genericAHUConnectionData.IfDamper = value;
						OnPropertyChanged("IfDamper");
				  }
			}
			public string Damper
			{
				  get
				  {
						return m_genericAHUConnectionData.Damper;
				  }
				  set
				  {
						m_genericAHUConnectionData.Damper = value;
						OnPropertyChanged("Damper");
				  }
			}

			public bool IfOther
			{
				  get
				  {
						return m_genericAHUConnectionData.IfOther;
				  }
				  set
				  {
						m_genericAHUConnectionData.IfOther = value;
						OnPropertyChanged("IfOther");
				  }
			}
			public string Other
			{
				  get
				  {
						return m_genericAHUConnectionData.Other;
				  }
				  set
				  {
						m_genericAHUConnectionData.Other = value;
						OnPropertyChanged("Other");
				  }
			}

			/// <summary>
			/// Chooses a header resource by system type and returns an empty string for any system
			/// not listed.
			/// </summary>
			public string EquiptmentHeader
			{
				  get
				  {
						if (m_genericAHUConnectionData.SystemEnum == AHUSystemEnum.SupplyAir)
						{
							  return NorroVanRes.UI_EquipmentSupplyAirHeader;
						}
						else if (m_genericAHUConnectionData.SystemEnum == AHUSystemEnum.OutdoorAir)
						{
							  return NorroVanRes.UI_EquipmentOutdoorAirHeader;
						}
						else if (m_genericAHUConnectionData.SystemEnum == AHUSystemEnum.ExtractAir)
						{
							  return NorroVanRes.UI_EquipmentExtractAirHeader;
						}
						else if (m_genericAHUConnectionData.SystemEnum == AHUSystemEnum.ExhaustAir)
						{
							  return NorroVanRes.UI_EquipmentExhaustAirHeader;
						}
						return "";
				  }
			}

			/// <summary>
			/// Grids for the face currently shown; a failed cache lookup leaves the field null.
			/// </summary>
			ObservableCollection<AHUSidePosRow> m_AHUSidePos35Array;
			ObservableCollection<AHUSidePosRow> m_AHUSidePos53Array;
			/// <summary>
			/// Cache of one grid per face. Side faces go in the 35 cache and top and bottom faces
			/// in the 53 cache, so the two caches never share a key.
			/// </summary>
			Dictionary<AHUSideEnum, ObservableCollection<AHUSidePosRow>> m_allAHUSidePos35Array = new Dictionary<AHUSideEnum, ObservableCollection<AHUSidePosRow>>();
			Dictionary<AHUSideEnum, ObservableCollection<AHUSidePosRow>> m_allAHUSidePos53Array = new Dictionary<AHUSideEnum, ObservableCollection<AHUSidePosRow>>();
			/// <summary>
			/// Builds and caches the grid for one face and checks the cell at the given row and
			/// column. When that cell is out of range it falls back to the first enabled cell in
			/// row-major order. Dictionary.Add throws if the face is already cached, so callers
			/// reach this only after a failed lookup or once from the constructor.
			/// </summary>
			void CreateSingleAHUSidePosArray(AHUSideEnum sideEnum, int AHUSideRow, int AHUSideColumn)
			{
				  if (sideEnum == AHUSideEnum.LeftSide || sideEnum == AHUSideEnum.RightSide || sideEnum == AHUSideEnum.FrontSide || sideEnum == AHUSideEnum.BackSide)
				  {
						ObservableCollection<AHUSidePosRow> dataCollection = new ObservableCollection<AHUSidePosRow>();
						for (int i = 0; i < 3; i++)
						{
							  AHUSidePosRow newData = new AHUSidePosRow();
							  // Every row forwards its check event to updateAHUSidePos, so clicks
							  // are written back to the connection data.
							  newData.CheckEvent += new CheckEventHandler(updateAHUSidePos);
							  dataCollection.Add(newData);
						}
						m_allAHUSidePos35Array.Add(sideEnum, dataCollection);

						// Enabled flags are computed first so the fallback below can choose an
						// enabled cell. Unlike UpdateGenericAHUCheckState, this method checks the
						// saved cell without looking at its enabled flag.
						UpdateGenericAHUSideEnable();
						bool ifFindCurVal = false;
						for (int m = 0; m < dataCollection.Count; m++)
						{
							  dataCollection[m].IfCheckedColum1 = false;
							  dataCollection[m].IfCheckedColum2 = false;
							  dataCollection[m].IfCheckedColum3 = false;
							  dataCollection[m].IfCheckedColum4 = false;
							  dataCollection[m].IfCheckedColum5 = false;

							  // Row 1, column 3 checks the fourth box of the second row; a row or
							  // column of -1, as passed by SwitchCurAHUSideDataGrid, matches
							  // nothing and goes to the fallback.
							  if (m == AHUSideRow)
							  {
									if (AHUSideColumn == 0)
									{
										  dataCollection[m].IfCheckedColum1 = true;
										  ifFindCurVal = true;
									}
									else if (AHUSideColumn == 1)
									{
										  dataCollection[m].IfCheckedColum2 = true;
										  ifFindCurVal = true;
									}
									else if (AHUSideColumn == 2)
									{
										  dataCollection[m].IfCheckedColum3 = true;
										  ifFindCurVal = true;
									}
									else if (AHUSideColumn == 3)
									{
										  dataCollection[m].IfCheckedColum4 = true;
										  ifFindCurVal = true;
									}
									else if (AHUSideColumn == 4)
									{
										  dataCollection[m].IfCheckedColum5 = true;
										  ifFindCurVal = true;
									}
							  }
						}

						// Fallback scan: the first row with any enabled box gets its leftmost
						// enabled box checked; if no cell is enabled, nothing is checked.
						if (!ifFindCurVal)
						{
							  for (int i = 0; i < dataCollection.Count; i++)
							  {
									if (dataCollection[i].IfCheckedColum1Enabled)
									{
										  dataCollection[i].IfCheckedColum1 = true;
										  ifFindCurVal = true;
									}
									else if (dataCollection[i].IfCheckedColum2Enabled)
									{
										  dataCollection[i].IfCheckedColum2 = true;
										  ifFindCurVal = true;
									}
									else if (dataCollection[i].IfCheckedColum3Enabled)
									{
										  dataCollection[i].IfCheckedColum3 = true;
										  ifFindCurVal = true;
									}
									else if (dataCollection[i].IfCheckedColum4Enabled)
									{
										  dataCollection[i].IfCheckedColum4 = true;
										  ifFindCurVal = true;
									}
									else if (dataCollection[i].IfCheckedColum5Enabled)
									{
										  dataCollection[i].IfCheckedColum5 = true;
										  ifFindCurVal = true;
									}

									if (ifFindCurVal)
									{
										  break;
									}
							  }
						}
				  }

				  // Top and bottom grids have five rows of three boxes, so only columns 0 to 2 are
				  // honoured here and a saved column of 3 or 4 falls through to the fallback.
				  if (sideEnum == AHUSideEnum.Top || sideEnum == AHUSideEnum.Bottom)
				  {
						ObservableCollection<AHUSidePosRow> dataCollection = new ObservableCollection<AHUSidePosRow>();
						for (int i = 0; i < 5; i++)
						{
							  AHUSidePosRow newData = new AHUSidePosRow();
							  newData.CheckEvent += new CheckEventHandler(updateAHUSidePos);
							  dataCollection.Add(newData);
						}
						m_allAHUSidePos53Array.Add(sideEnum, dataCollection);

						UpdateGenericAHUSideEnable();
						bool ifFindCurVal = false;
						for (int m = 0; m < dataCollection.Count; m++)
						{
							  dataCollection[m].IfCheckedColum1 = false;
							  dataCollection[m].IfCheckedColum2 = false;
							  dataCollection[m].IfCheckedColum3 = false;
							  dataCollection[m].IfCheckedColum4 = false;
							  dataCollection[m].IfCheckedColum5 = false;

							  if (m == AHUSideRow)
							  {
									if (AHUSideColumn == 0)
									{
										  dataCollection[m].IfCheckedColum1 = true;
										  ifFindCurVal = true;
									}
									else if (AHUSideColumn == 1)
									{
										  dataCollection[m].IfCheckedColum2 = true;
										  ifFindCurVal = true;
									}
									else if (AHUSideColumn == 2)
									{
										  dataCollection[m].IfCheckedColum3 = true;
										  ifFindCurVal = true;
									}
							  }
						}

						if (!ifFindCurVal)
						{
							  for (int i = 0; i < dataCollection.Count; i++)
							  {
									if (dataCollection[i].IfCheckedColum1Enabled)
									{
										  dataCollection[i].IfCheckedColum1 = true;
										  ifFindCurVal = true;
									}
									else if (dataCollection[i].IfCheckedColum2Enabled)
									{
										  dataCollection[i].IfCheckedColum2 = true;
										  ifFindCurVal = true;
									}
									else if (dataCollection[i].IfCheckedColum3Enabled)
									{
										  dataCollection[i].IfCheckedColum3 = true;
										  ifFindCurVal = true;
									}

									if (ifFindCurVal)
									{
										  break;
									}
							  }
						}
				  }
			}

			/// <summary>
			/// Exactly one of the two visibility flags is true for each of the six listed faces,
			/// and both are false for any other face value. The setters store nothing and only
			/// raise the notification.
			/// </summary>
			public bool IfShowSide35
			{
				  get
				  {
						return m_genericAHUConnectionData.AHUSide == AHUSideEnum.LeftSide ||
							  m_genericAHUConnectionData.AHUSide == AHUSideEnum.RightSide ||
							  m_genericAHUConnectionData.AHUSide == AHUSideEnum.FrontSide ||
							  m_genericAHUConnectionData.AHUSide == AHUSideEnum.BackSide;
				  }
				  set
				  {
						OnPropertyChanged("IfShowSide35");
				  }
			}
			public bool IfShowSide53
			{
				  get
				  {
						return m_genericAHUConnectionData.AHUSide == AHUSideEnum.Top ||
							  m_genericAHUConnectionData.AHUSide == AHUSideEnum.Bottom;
				  }
				  set
				  {
						OnPropertyChanged("IfShowSide53");
				  }
			}
			public ObservableCollection<AHUSidePosRow> AHUSidePos35Array
			{
				  get
				  {
						return m_AHUSidePos35Array;
				  }
				  set
				  {
						m_AHUSidePos35Array = value;
						OnPropertyChanged("AHUSidePos35Array");
				  }
			}
			public ObservableCollection<AHUSidePosRow> AHUSidePos53Array
			{
				  get
				  {
						return m_AHUSidePos53Array;
				  }
				  set
				  {
						m_AHUSidePos53Array = value;
						OnPropertyChanged("AHUSidePos53Array");
				  }
			}

			/// <summary>
			/// Points the shown grid at the cached grid for the current face, building it with no
			/// saved cell on first use, then refreshes the enabled cells and writes the checked
			/// cell back to the data. If the face is still not cached after building, it returns
			/// without notifying.
			/// </summary>
			void SwitchCurAHUSideDataGrid()
			{
				  if (IfShowSide35)
				  {
						// TryGetValue writes the out field even when it fails, so the field is
						// null until the build and the second lookup.
						if (!m_allAHUSidePos35Array.TryGetValue(m_genericAHUConnectionData.AHUSide, out m_AHUSidePos35Array))
						{
							  CreateSingleAHUSidePosArray(m_genericAHUConnectionData.AHUSide, -1, -1);
							  if (!m_allAHUSidePos35Array.TryGetValue(m_genericAHUConnectionData.AHUSide, out m_AHUSidePos35Array))
							  {
									return;
							  }
						}
						UpdateGenericAHUSideEnable();
						updateAHUSidePos();
						OnPropertyChanged("AHUSidePos35Array");
				  }

				  if (IfShowSide53)
				  {
						if (!m_allAHUSidePos53Array.TryGetValue(m_genericAHUConnectionData.AHUSide, out m_AHUSidePos53Array))
						{
							  CreateSingleAHUSidePosArray(m_genericAHUConnectionData.AHUSide, -1, -1);
							  if (!m_allAHUSidePos53Array.TryGetValue(m_genericAHUConnectionData.AHUSide, out m_AHUSidePos53Array))
							  {
									return;
							  }
						}
						UpdateGenericAHUSideEnable();
						updateAHUSidePos();
						OnPropertyChanged("AHUSidePos53Array");
				  }
			}
			/// <summary>
			/// Sets or clears one box in the current face's grid, where posX is the row and posY is
			/// the column; out-of-range positions change nothing.
			/// </summary>
			void setCheckStateAHUSide(int posX, int posY, bool bCheck)
			{
				  if (IfShowSide35)
				  {
						for (int i = 0; i < m_AHUSidePos35Array.Count; i++)
						{
							  if (posX == i)
							  {
									if (posY == 0)
									{
										  m_AHUSidePos35Array[i].IfCheckedColum1 = bCheck;
									}
									if (posY == 1)
									{
										  m_AHUSidePos35Array[i].IfCheckedColum2 = bCheck;
									}
									if (posY == 2)
									{
										  m_AHUSidePos35Array[i].IfCheckedColum3 = bCheck;
									}
									if (posY == 3)
									{
										  m_AHUSidePos35Array[i].IfCheckedColum4 = bCheck;
									}
									if (posY == 4)
									{
										  m_AHUSidePos35Array[i].IfCheckedColum5 = bCheck;
									}
							  }
						}
				  }

				  if (IfShowSide53)
				  {
						for (int i = 0; i < m_AHUSidePos53Array.Count; i++)
						{
							  if (posX == i)
							  {
									if (posY == 0)
									{
										  m_AHUSidePos53Array[i].IfCheckedColum1 = bCheck;
									}
									if (posY == 1)
									{
										  m_AHUSidePos53Array[i].IfCheckedColum2 = bCheck;
									}
									if (posY == 2)
									{
										  m_AHUSidePos53Array[i].IfCheckedColum3 = bCheck;
									}
							  }
						}
				  }
			}
			/// <summary>
			/// Scans the shown grid and returns the checked cell as a row and column, or -1 and -1
			/// when no box is checked. If several boxes are checked, the last in row-major order
			/// wins, so checks at (0,1) and (2,0) give (2,0). When both grid fields are null, the
			/// ref values are left as they were.
			/// </summary>
			void getCheckPosInAHUSide(ref int posX, ref int posY)
			{
				  if (m_AHUSidePos35Array == null && m_AHUSidePos53Array == null)
				  {
						return;
				  }
				  posX = -1;
				  posY = -1;

				  if (IfShowSide35 && m_AHUSidePos35Array != null)
				  {
						for (int i = 0; i < m_AHUSidePos35Array.Count; i++)
						{
							  if (m_AHUSidePos35Array[i].IfCheckedColum1)
							  {
									posX = i;
									posY = 0;
							  }
							  if (m_AHUSidePos35Array[i].IfCheckedColum2)
							  {
									posX = i;
									posY = 1;
							  }
							  if (m_AHUSidePos35Array[i].IfCheckedColum3)
							  {
									posX = i;
									posY = 2;
							  }
							  if (m_AHUSidePos35Array[i].IfCheckedColum4)
							  {
									posX = i;
									posY = 3;
							  }
							  if (m_AHUSidePos35Array[i].IfCheckedColum5)
							  {
									posX = i;
									posY = 4;
							  }
						}
				  }

				  if (IfShowSide53 && m_AHUSidePos53Array != null)
				  {
						for (int i = 0; i < m_AHUSidePos53Array.Count; i++)
						{
							  if (m_AHUSidePos53Array[i].IfCheckedColum1)
							  {
									posX = i;
									posY = 0;
							  }
							  if (m_AHUSidePos53Array[i].IfCheckedColum2)
							  {
									posX = i;
									posY = 1;
							  }
							  if (m_AHUSidePos53Array[i].IfCheckedColum3)
							  {
									posX = i;
									posY = 2;
							  }
						}
				  }
			}
			/// <summary>
			/// Passing the data's row and column fields by ref makes the scan write straight into
			/// the connection data before the host is notified.
			/// </summary>
			public void updateAHUSidePos()
			{
				  getCheckPosInAHUSide(ref m_genericAHUConnectionData.AHUSideRow, ref m_genericAHUConnectionData.AHUSideColumn);

				  if (UpdateEvent != null)
				  {
						UpdateEvent();
				  }
			}

			/// <summary>
			/// Recomputes which cells can hold this connection, for the grid of the connection's
			/// current face only, then re-applies the checked cell. A cell is enabled when the
			/// connection, centred on it, stays within the face plus a margin and does not overlap
			/// any other active connection placed on the same face.
			/// </summary>
			public void UpdateGenericAHUSideEnable(bool updateCheckState = true)
			{
				  //内外距离小于FilterRange
				  double FilterRange = 1.0;

				  double genericAHUConnectW = m_genericAHUConnectionData.Width;
				  double genericAHUConnectH = m_genericAHUConnectionData.Height;
				  // Round connections are checked as a square whose sides equal the diameter.
				  if (!m_genericAHUConnectionData.IsRectangular)
				  {
						genericAHUConnectW = m_genericAHUConnectionData.Diameter;
						genericAHUConnectH = m_genericAHUConnectionData.Diameter;
				  }

				  //Side和Grid
				  Dictionary<AHUSideEnum, ObservableCollection<AHUSidePosRow>> allSideCollection = new Dictionary<AHUSideEnum, ObservableCollection<AHUSidePosRow>>();
				  foreach (KeyValuePair<AHUSideEnum, ObservableCollection<AHUSidePosRow>> posKV in m_allAHUSidePos35Array)
				  {
						if (!allSideCollection.ContainsKey(posKV.Key))
						{
							  allSideCollection.Add(posKV.Key, posKV.Value);
						}
				  }
				  foreach (KeyValuePair<AHUSideEnum, ObservableCollection<AHUSidePosRow>> posKV in m_allAHUSidePos53Array)
				  {
						if (!allSideCollection.ContainsKey(posKV.Key))
						{
							  allSideCollection.Add(posKV.Key, posKV.Value);
						}
				  }

				  // Occupied cells per face, built from the AHU's other active connections; the
				  // connection being edited is left out so it never blocks itself.
				  Dictionary<AHUSideEnum, List<GenericAHUExistPositionData>> usedSidePosCollection = new Dictionary<AHUSideEnum, List<GenericAHUExistPositionData>>();
				  {
						//获取所有已使用的面
						List<GenericAHUConnectionData> needJumpAHUConnections = new List<GenericAHUConnectionData>();
						{
							  // Each other system type is added only if the AHU has it switched on
							  // and it is not the system being edited.
							  if (m_genericAHUData.IfExhaustAir && m_genericAHUConnectionData.SystemEnum != AHUSystemEnum.ExhaustAir)
							  {
									needJumpAHUConnections.Add(m_genericAHUData.ExhaustAirConnection);
							  }
							  if (m_genericAHUData.IfExtractAir && m_genericAHUConnectionData.SystemEnum != AHUSystemEnum.ExtractAir)
							  {
									needJumpAHUConnections.Add(m_genericAHUData.ExtractAirConnection);
							  }
							  if (m_genericAHUData.IfSupplyAir && m_genericAHUConnectionData.SystemEnum != AHUSystemEnum.SupplyAir)
							  {
									needJumpAHUConnections.Add(m_genericAHUData.SupplyAirConnection);
							  }
							  if (m_genericAHUData.IfOutdoorAir && m_genericAHUConnectionData.SystemEnum != AHUSystemEnum.OutdoorAir)
							  {
									needJumpAHUConnections.Add(m_genericAHUData.OutdoorAirConnection);
							  }
						}

						foreach (GenericAHUConnectionData AHUConnectData in needJumpAHUConnections)
						{
							  // Connections without a placed cell, with a row or column below
							  // zero, block nothing.
							  if (AHUConnectData.AHUSideRow >= 0 && AHUConnectData.AHUSideColumn >= 0)
							  {
									{
										  if (!usedSidePosCollection.ContainsKey(AHUConnectData.AHUSide))
										  {
												usedSidePosCollection.Add(AHUConnectData.AHUSide, new List<GenericAHUExistPositionData>());
										  }

										  GenericAHUExistPositionData newData = new GenericAHUExistPositionData();
										  // Row and column are packed as row*10+column, so row 2,
										  // column 3 gives 23. The value decodes back with /10 and
										  // %10 further down, which works because no grid has more
										  // than five columns.
										  int existPosition = AHUConnectData.AHUSideRow * 10 + AHUConnectData.AHUSideColumn;
										  newData.Position = existPosition;
										  newData.Width = AHUConnectData.Width;
										  newData.Height = AHUConnectData.Height;
										  if (!AHUConnectData.IsRectangular)
										  {
												//圆形
												newData.Width = AHUConnectData.Diameter;
												newData.Height = AHUConnectData.Diameter;
										  }
										  usedSidePosCollection[AHUConnectData.AHUSide].Add(newData);
									}
							  }
						}
				  }

				  // Starting values for the face size and grid shape; they are overwritten per
				  // face below.
				  double genericAHUW = m_genericAHUData.Width;
				  double genericAHUH = m_genericAHUData.Height;
				  int side35Row = 3, side35Col = 5;

				  foreach (KeyValuePair<AHUSideEnum, ObservableCollection<AHUSidePosRow>> posKV in allSideCollection)
				  {
						AHUSideEnum curSide = posKV.Key;

						{
							  if (m_genericAHUConnectionData.AHUSide == curSide)
							  {
									ObservableCollection<AHUSidePosRow> dataCollection = posKV.Value;
									// Top and bottom faces are bounded by AHU width and height on
									// a 5 by 3 grid. Right and back faces use length and width,
									// and left and front faces use length and height, both on 3 by
									// 5 grids.
									if (curSide == AHUSideEnum.Top || curSide == AHUSideEnum.Bottom)
									{
										  side35Row = 5;
										  side35Col = 3;
										  genericAHUW = m_genericAHUData.Width;
										  genericAHUH = m_genericAHUData.Height;
									}
									else if (curSide == AHUSideEnum.RightSide || curSide == AHUSideEnum.BackSide)
									{
										  side35Row = 3;
										  side35Col = 5;
										  genericAHUW = m_genericAHUData.Length;
										  genericAHUH = m_genericAHUData.Width;
									}
									else if (curSide == AHUSideEnum.LeftSide || curSide == AHUSideEnum.FrontSide)
									{
										  side35Row = 3;
										  side35Col = 5;
										  genericAHUW = m_genericAHUData.Length;
										  genericAHUH = m_genericAHUData.Height;
									}

									bool ifCanChoise = false;
									for (int i = 0; i < side35Row; i++)
									{
										  for (int j = 0; j < side35Col; j++)
										  {
												XYZ connectPos = null;
												XYZ connectNormal = null;
												XYZ connectX = null;
												XYZ AHUPos = null;
												//正在检查的坐标	
												GAHUUtility.GetGenericAHUSidePosition(curSide, i, j, m_genericAHUData.Length, m_genericAHUData.Width, m_genericAHUData.Height,
													 ref connectPos, ref connectNormal, ref connectX, ref AHUPos);

												// The helper fills in the cell centre, the face
												// normal, the face X axis and the box reference
												// point; the face Y axis is then built from X and
												// the normal.
												connectNormal = connectNormal.Normalize();
												connectX = connectX.Normalize();
												XYZ connectY = connectX.CrossProduct(connectNormal);


												//连接件的[上下，左右]边界
												double checkZMax = (connectPos + (genericAHUConnectH / 2) * connectNormal - AHUPos).DotProduct(connectNormal);
												double checkZMin = (connectPos - (genericAHUConnectH / 2) * connectNormal - AHUPos).DotProduct(connectNormal);
												double checkYMax = (connectPos + (genericAHUConnectW / 2) * connectY - AHUPos).DotProduct(connectY);
												double checkYMin = (connectPos - (genericAHUConnectW / 2) * connectY - AHUPos).DotProduct(connectY);

												// The four bounds above are the connection's edges
												// measured from the box reference point, with height
												// along the normal and width along the face Y axis.
												// The cell is disabled if any edge lies farther from
												// that point than half the face size plus
												// FilterRange; with a face height of 4 the limit is
												// 3, so an edge at 3.2 disables the cell.
												bool curV = true;
												if (Math.Abs(checkZMax) > (genericAHUH / 2 + FilterRange) ||
													 Math.Abs(checkZMin) > (genericAHUH / 2 + FilterRange) ||
													 Math.Abs(checkYMax) > (genericAHUW / 2 + FilterRange) ||
													 Math.Abs(checkYMin) > (genericAHUW / 2 + FilterRange))
												{
													  curV = false;
												}

												// Overlap checks run only for cells that already fit
												// on a face that has occupied cells.
												if (usedSidePosCollection.ContainsKey(curSide) && curV)
												{
													  List<GenericAHUExistPositionData> curAHUUsedPos = usedSidePosCollection[curSide];
													  foreach (GenericAHUExistPositionData savePos in curAHUUsedPos)
													  {
															// An exact match with an occupied cell disables this
															// cell at once.
															int tempPos = savePos.Position;
															//当前i,j是否和 tempPos 重叠
															if (tempPos == i * 10 + j)
															{
																  //过滤
																  curV = false;
																  break;
															}

															//内外判断是否重复
															double tempW = savePos.Width, tempH = savePos.Height;
															// The other connection's edges are computed the same
															// way, at its own cell and with its own size; the
															// cell variables are reused because this cell's
															// bounds were already captured above.
															int i1 = tempPos / 10;
															int j1 = tempPos % 10;
															//正在检查的坐标	
															GAHUUtility.GetGenericAHUSidePosition(curSide, i1, j1, m_genericAHUData.Length, m_genericAHUData.Width, m_genericAHUData.Height,
																 ref connectPos, ref connectNormal, ref connectX, ref AHUPos);

															connectNormal = connectNormal.Normalize();
															connectX = connectX.Normalize();
															connectY = connectX.CrossProduct(connectNormal);
															double tempCheckZMax = (connectPos + (tempH / 2) * connectNormal - AHUPos).DotProduct(connectNormal);
															double tempCheckZMin = (connectPos - (tempH / 2) * connectNormal - AHUPos).DotProduct(connectNormal);
															double tempCheckYMax = (connectPos + ((tempW) / 2) * connectY - AHUPos).DotProduct(connectY);
															double tempCheckYMin = (connectPos - ((tempW) / 2) * connectY - AHUPos).DotProduct(connectY);

															// Two rectangles overlap unless one lies wholly past
															// the other on either axis. The comparisons are
															// strict, so edges that only touch count as
															// overlapping and disable the cell.
															if (!(checkZMax < tempCheckZMin) &&
																 !(checkZMin > tempCheckZMax) &&
																 !(checkYMax < tempCheckYMin) &&
																 !(checkYMin > tempCheckYMax))
															{
																  curV = false;
																  break;
															}
													  }
												}

												// Skips cells whose row index is beyond the grid's
												// row count.
												if (i < dataCollection.Count)
												{
													  if (j == 0) dataCollection[i].IfCheckedColum1Enabled = curV;
													  else if (j == 1) dataCollection[i].IfCheckedColum2Enabled = curV;
													  else if (j == 2) dataCollection[i].IfCheckedColum3Enabled = curV;
													  else if (j == 3) dataCollection[i].IfCheckedColum4Enabled = curV;
													  else if (j == 4) dataCollection[i].IfCheckedColum5Enabled = curV;
												}

												if (curV)
												{
													  ifCanChoise = true;
												}
										  }
									}

									// When no cell on the face can take the connection, the saved
									// position is cleared to -1, -1.
									if (!ifCanChoise)
									{
										  m_genericAHUConnectionData.AHUSideRow = -1;
										  m_genericAHUConnectionData.AHUSideColumn = -1;
									}

									// Every call in this class uses the default value of true.
									if (updateCheckState)
									{
										  UpdateGenericAHUCheckState(dataCollection, curSide, m_genericAHUConnectionData.AHUSideRow, m_genericAHUConnectionData.AHUSideColumn);
									}
							  }
						}
				  }

				  // Re-reads the shown grid from the cache so the bound property points at the
				  // current face's grid.
				  if (IfShowSide35)
				  {
						m_allAHUSidePos35Array.TryGetValue(m_genericAHUConnectionData.AHUSide, out m_AHUSidePos35Array);
				  }
				  if (IfShowSide53)
				  {
						m_allAHUSidePos53Array.TryGetValue(m_genericAHUConnectionData.AHUSide, out m_AHUSidePos53Array);
				  }

				  OnPropertyChanged("AHUSidePos35Array");
				  OnPropertyChanged("AHUSidePos53Array");
			}
			/// <summary>
			/// Clears every box in the grid and re-checks the saved cell only if that box is
			/// enabled; otherwise it checks the first enabled box in row-major order. If the saved
			/// cell is row 1, column 2 and that box is disabled while row 0, column 0 is enabled,
			/// only row 0, column 0 ends up checked. This method only sets check flags; the stored
			/// row and column change when updateAHUSidePos next runs.
			/// </summary>
			public void UpdateGenericAHUCheckState(ObservableCollection<AHUSidePosRow> grid, AHUSideEnum sideEnum, int AHUSideRow, int AHUSideColumn)
			{
				  bool ifFindCurVal = false;

				  if (sideEnum == AHUSideEnum.LeftSide || sideEnum == AHUSideEnum.RightSide || sideEnum == AHUSideEnum.FrontSide || sideEnum == AHUSideEnum.BackSide)
				  {
						for (int m = 0; m < grid.Count; m++)
						{
							  grid[m].IfCheckedColum1 = false;
							  grid[m].IfCheckedColum2 = false;
							  grid[m].IfCheckedColum3 = false;
							  grid[m].IfCheckedColum4 = false;
							  grid[m].IfCheckedColum5 = false;

							  if (m == AHUSideRow)
							  {
									if (AHUSideColumn == 0 && grid[m].IfCheckedColum1Enabled)
									{
										  grid[m].IfCheckedColum1 = true;
										  ifFindCurVal = true;
									}
									else if (AHUSideColumn == 1 && grid[m].IfCheckedColum2Enabled)
									{
										  grid[m].IfCheckedColum2 = true;
										  ifFindCurVal = true;
									}
									else if (AHUSideColumn == 2 && grid[m].IfCheckedColum3Enabled)
									{
										  grid[m].IfCheckedColum3 = true;
										  ifFindCurVal = true;
									}
									else if (AHUSideColumn == 3 && grid[m].IfCheckedColum4Enabled)
									{
										  grid[m].IfCheckedColum4 = true;
										  ifFindCurVal = true;
									}
									else if (AHUSideColumn == 4 && grid[m].IfCheckedColum5Enabled)
									{
										  grid[m].IfCheckedColum5 = true;
										  ifFindCurVal = true;
									}
							  }
						}

						if (!ifFindCurVal)
						{
							  for (int i = 0; i < grid.Count; i++)
							  {
									if (grid[i].IfCheckedColum1Enabled)
									{
										  grid[i].IfCheckedColum1 = true;
										  ifFindCurVal = true;
									}
									else if (grid[i].IfCheckedColum2Enabled)
									{
										  grid[i].IfCheckedColum2 = true;
										  ifFindCurVal = true;
									}
									else if (grid[i].IfCheckedColum3Enabled)
									{
										  grid[i].IfCheckedColum3 = true;
										  ifFindCurVal = true;
									}
									else if (grid[i].IfCheckedColum4Enabled)
									{
										  grid[i].IfCheckedColum4 = true;
										  ifFindCurVal = true;
									}
									else if (grid[i].IfCheckedColum5Enabled)
									{
										  grid[i].IfCheckedColum5 = true;
										  ifFindCurVal = true;
									}

									if (ifFindCurVal)
									{
										  break;
									}
							  }
						}
				  }

				  // Top and bottom grids use only three columns, so saved columns 3 and 4 always
				  // fall back to the first enabled box.
				  if (sideEnum == AHUSideEnum.Top || sideEnum == AHUSideEnum.Bottom)
				  {
						for (int m = 0; m < grid.Count; m++)
						{
							  grid[m].IfCheckedColum1 = false;
							  grid[m].IfCheckedColum2 = false;
							  grid[m].IfCheckedColum3 = false;
							  grid[m].IfCheckedColum4 = false;
							  grid[m].IfCheckedColum5 = false;

							  if (m == AHUSideRow)
							  {
									if (AHUSideColumn == 0 && grid[m].IfCheckedColum1Enabled)
									{
										  grid[m].IfCheckedColum1 = true;
										  ifFindCurVal = true;
									}
									else if (AHUSideColumn == 1 && grid[m].IfCheckedColum2Enabled)
									{
										  grid[m].IfCheckedColum2 = true;
										  ifFindCurVal = true;
									}
									else if (AHUSideColumn == 2 && grid[m].IfCheckedColum3Enabled)
									{
										  grid[m].IfCheckedColum3 = true;
										  ifFindCurVal = true;
									}
							  }
						}

						if (!ifFindCurVal)
						{
							  for (int i = 0; i < grid.Count; i++)
							  {
									if (grid[i].IfCheckedColum1Enabled)
									{
										  grid[i].IfCheckedColum1 = true;
										  ifFindCurVal = true;
									}
									else if (grid[i].IfCheckedColum2Enabled)
									{
										  grid[i].IfCheckedColum2 = true;
										  ifFindCurVal = true;
									}
									else if (grid[i].IfCheckedColum3Enabled)
									{
										  grid[i].IfCheckedColum3 = true;
										  ifFindCurVal = true;
									}

									if (ifFindCurVal)
									{
										  break;
									}
							  }
						}
				  }
			}
	  }
}
