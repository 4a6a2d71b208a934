using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;

using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;


namespace Welvidor.BelviLix
{
	/// <summary>
	/// Class for drawing BelviLix network as Revit curves.   
	/// </summary>
	public partial class CRevCurveNetworkDrawer
	{
		#region Fields

		/// <summary>
		/// Part type number of union fittings that are removed together with transitions.
		/// </summary>
		private const int UnionFittingPartType = 32;

		/// <summary>
		/// Part type number of fittings that are handled like an elbow when a branch is added.
		/// </summary>
		private const int ElbowLikePartType = 34;

		/// <summary>
		/// Part type number of fittings that are handled like a tee when a branch is added.
		/// </summary>
		private const int TeeLikePartType = 30;

		/// <summary>
		/// Part type number of perpendicular spud fittings.
		/// </summary>
		private const int SpudPerpendicularPartType = 21;

		/// <summary>
		/// Part type number of adjustable spud fittings.
		/// </summary>
		private const int SpudAdjustablePartType = 22;

		/// <summary>
		/// Bend radius parameter of conduit fittings.
		/// </summary>
		private const BuiltInParameter ConduitBendRadiusParameter = (BuiltInParameter)(-1140116);

		/// <summary>
		/// Bend radius parameter of cable tray fittings.
		/// </summary>
		private const BuiltInParameter CableTrayBendRadiusParameter = (BuiltInParameter)(-1140115);
		
		/// <summary>
		/// LevelID.
		/// </summary>
		private Autodesk.Revit.DB.Level m_refLevel = null;
		
		/// <summary>
		/// CurveNetwork that is about to be drawn.
		/// </summary>
		unsafe private CMrvPwpNetwork* m_curveNetwork = null;
		
		/// <summary>
		/// CurveType of the curves to be drawn.
		/// </summary>
		private CRevCurveType m_curveType = null;
		
		/// <summary>
		/// Category of the curves to be drawn.
		/// </summary>
		private BuiltInCategory m_curveCategory;

		/// <summary>
		/// Document where the curves are to be created into.
		/// </summary>
		private Document m_document;

		/// <summary>
		/// First created curve when creating the network.
		/// </summary>
		private CRevCurveElement m_firstCreatedCurve = null;
		
		/// <summary>
		/// Last creted curve when creating the network.
		/// </summary>
		private CRevCurveElement m_lastCreatedCurve = null;

		/// <summary>
		/// When operation fails due an internal error, this will have an error code.
		/// </summary>
		private CRevErrorCode m_errorCode = CRevErrorCode.success;
		
		/// <summary>
		/// A list of created curve elements.
		/// </summary>
		private List<Autodesk.Revit.DB.Element> m_createdElements = null;

		/// <summary>
		/// Instance of an element that parameters are to be copied or system type is to be copied from.
		/// </summary>
		private CRevCurveElement m_inheritedElem = null;

		/// <summary>
		/// True if the last elbow should inherit the size of the end curve.
		/// </summary>
		private bool inheritLastElbowSize_ = false;
		

		/// <summary>
		/// System type for the created elements.
		/// </summary>
		private ElementId m_systemTypeId = ElementId.InvalidElementId;

		/// <summary>
		/// List of resized revit elements.
		/// </summary>
		private List<Autodesk.Revit.DB.Element> m_resizedElements = null;

		/// <summary>
		/// End state of created curve.
		/// </summary>
		private CRevCurveElement endCurve_ = null;

		/// <summary>
		/// True if rectangular curves inherit their normal direction.
		/// </summary>
		private bool inheritRectCurveNormalDirection_ = false;

		/// <summary>
		/// True if the normal direction is inherited from the devices.
		/// </summary>
		private bool inheritDeviceNormalDirection_ = false;

		/// <summary>
		/// True if rectangular curves are rotated 90 degrees around their normal direction.
		/// </summary>
		private bool rotateRectCurveNormal_ = false;

		/// <summary>
		/// Device connectors used when connecting curves with devices.
		/// </summary>
		private List<CRevConnector> m_deviceConnectors = null;

		/// <summary>
		/// Bend radius of cable tray elbows in millimetres.
		/// </summary>
		private double cableTrayBendRadius_mm_ = 0;

		/// <summary>
		/// Bend radius of conduit elbows in millimetres.
		/// </summary>
		private double conduitBendRadius_mm_ = 0;

		/// <summary>
		/// Parameters to set to elements.
		/// </summary>
		private Dictionary<Welvidor.BelviLix.Common.Data.Parameters.IntegerParameterIdentifier, string> parametersValueMapping_ = null;

		/// <summary>
		/// True if level is to be set for the created elements.
		/// </summary>
		private bool setElementLevel_ = false;

		#endregion

		#region Properties

		/// <summary>
		/// Reference level for Revit elements.
		/// </summary>
		public Autodesk.Revit.DB.Level refLevel
		{
			get { return m_refLevel; }
			set 
			{
				m_refLevel = value;
			}
		}

		/// <summary>
		/// Determines if the reducer element(s) to be created later should inherit  
		/// its parameters / system type from the optional CRevCurveElement object.
		/// </summary>
		public CRevCurveElement inheritedElem
		{
			get { return m_inheritedElem; }
			set { m_inheritedElem = value; }
		}
		
		/// <summary>
		/// CurveType which is used when drawing the specified network.
		/// </summary>
		public CRevCurveType curveType
		{
			get { return m_curveType; }
			set { m_curveType = value; }
		}

		/// <summary>
		/// If true, rectangular curves inherit their normal direction.
		/// </summary>
		public bool inheritRectCurveNormalDirection
		{
			get { return inheritRectCurveNormalDirection_; }
			set { inheritRectCurveNormalDirection_ = value; }
		}

		/// <summary>
		/// If true, the normal direction is inherited from the devices.
		/// </summary>
		public bool inheritDeviceNormalDirection
		{
			get { return inheritDeviceNormalDirection_; }
			set { inheritDeviceNormalDirection_ = value; }
		}

		/// <summary>
		/// If true, will rotate all rectangular curves 90 degress normal direction.
		/// </summary>
		public bool rotateRectCurveNormal
		{
			get { return rotateRectCurveNormal_; }
			set { rotateRectCurveNormal_ = value; }
		}

		/// <summary>
		/// Device connectors are used in connection curves with devices.
		/// </summary>
		public List<CRevConnector> deviceConnectors 
		{
			get { return m_deviceConnectors; }
			set { m_deviceConnectors = value; }
		}

		/// <summary>
		/// If assigned with positive value, will set bend radius of cable tray elbow item to specified value.
		/// </summary>
		public double cableTrayBendRadius_mm
		{
			get { return cableTrayBendRadius_mm_; }
			set { cableTrayBendRadius_mm_ = value; }
		}

		/// <summary>
		/// If assigned with positive value, will set bend radius of conduit elbow item to specified value.
		/// </summary>
		public double conduitBendRadius_mm
		{
			get { return conduitBendRadius_mm_; }
			set { conduitBendRadius_mm_ = value; }
		}

		/// <summary>
		/// Parameter to set to elements. Integer Parameter id, value string to set.
		/// </summary>
		public Dictionary<Welvidor.BelviLix.Common.Data.Parameters.IntegerParameterIdentifier,string> parametersValueMapping
		{
			get { return parametersValueMapping_; }
			set { parametersValueMapping_ = value; }
		}

		/// <summary>
		/// If true, tries to set level for the created elements using given level.
		/// </summary>
		public bool setElementLevel
		{
			get { return setElementLevel_; }
			set { setElementLevel_ = value; }
		}

		/// <summary>
		/// First created curve in the network.
		/// </summary>
		public CRevCurveElement firstCreatedCurve
		{
			get { return m_firstCreatedCurve; }
		}

		/// <summary>
		/// Last created curve in the network.
		/// </summary>
		public CRevCurveElement lastCreatedCurve
		{
			get { return m_lastCreatedCurve; }
		}

		/// <summary>
		/// If true, the last elbow inherits the size of the end curve.
		/// </summary>
		public bool inheritLastElbowSize
		{
			get { return inheritLastElbowSize_; }
			set { inheritLastElbowSize_ = value; }
		}

		/// <summary>
		/// Curve at the end of the network whose size the last elbow inherits.
		/// </summary>
		public CRevCurveElement endCurve
		{
			get { return endCurve_; }
			set { endCurve_ = value; }
		}

		/// <summary>
		/// Updates the created elements properties reference.
		/// Use case: if the documennt graph visibility has changed, the existing element is retrieved through invadid object to the properies
		/// </summary>
		public void updateCreatedElements()
		{
			Element elem = null;
			CRevElement revElem = null;
			foreach (Element e in createdElements())
			{
				elem = e;
				if (elem.IsValidObject)
				{
					revElem = new CRevElement(elem);
					revElem.updateParameters();
				}
			}

			// KeepAlive keeps this object reachable until the Revit calls above have finished.
			GC.KeepAlive(this);
		}

		#endregion

		#region constructor

		/// <summary>
		/// C# wrapper for native BelviLix Network.
		/// Draws native BelviLix network as Revit elements. 
		/// </summary>
		/// <param name="network">BelviLix Network</param>
		/// <param name="curveType">Curvetype to be used when drawing the network</param>
		/// <param name="level">Reference level.</param>
		/// <param name="systemTypeId">ElementId of the system type to be used when drawing.</param>
		unsafe public CRevCurveNetworkDrawer(CMrvPwpNetwork* network, CRevCurveType curveType, Autodesk.Revit.DB.Level level, ElementId systemTypeId)
		{
			m_curveCategory = curveType.category;
			m_document = curveType.curveType.Document;
			m_refLevel = level;
			m_systemTypeId = systemTypeId;

			this.curveType = curveType;
			init(network);
		}

		
		#endregion

		
		/// <summary>
		/// Initializes the CurveNetworkDrawer and assigns it the network.
		/// </summary>
		/// <param name="network">MagiClad network to draw.</param>
		unsafe public void init(CMrvPwpNetwork* network)
		{
			m_firstCreatedCurve = null;
			m_lastCreatedCurve = null;
			m_errorCode = CRevErrorCode.success;
			m_curveNetwork = network;
			m_createdElements = new List<Autodesk.Revit.DB.Element>();
			m_inheritedElem = null;
			m_resizedElements = new List<Autodesk.Revit.DB.Element>();
			inheritLastElbowSize = false;
			endCurve = null;
			rotateRectCurveNormal = false;
			parametersValueMapping = new Dictionary<Welvidor.BelviLix.Common.Data.Parameters.IntegerParameterIdentifier, string>();
			cableTrayBendRadius_mm = 0;
			conduitBendRadius_mm = 0;
			setElementLevel = false;
		}

		/// <summary>
		/// Failure code on the latest error.
		/// </summary>
		/// <returns> Error code (see CRevErrorCode enumeration).CRevErrorCode.success if there were no previous errors. </returns>
		public CRevErrorCode errorCode()
		{
			return m_errorCode;
		}

		/// <summary>
		/// Returns valid created elements.
		/// </summary>
		/// <returns></returns>
		public List<Element> createdElements()
		{
			List<Element> validElements = null;
			validElements = new List<Element>();

			foreach (Element elem in m_createdElements)
			{
				if (!elem.IsValidObject)
					continue;
				
				validElements.Add(elem);
			}

			GC.KeepAlive(this);
			return validElements;
		}


		/// <summary>
		/// Returns all parts of the drawn network.
		/// </summary>
		/// <returns> List of MEPCurves(Pipes, Dicts etc). </returns>
		public List<Element> resizedElements()
		{
			return m_resizedElements;
		}

		/// <summary>
		/// Adds as new element to created elements.
		/// </summary>
		/// <param name="elem"> Element to add </param>
		public void addCreatedElement(Element elem)
		{
			if (elem != null)
			{
				if (elem.IsValidObject)
					m_createdElements.Add(elem);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Inherit the settings for empty reducers.
		/// </summary>
		public void inheritUnhandledReducers()
		{
			CRevDetailedElement elem = null;

			CRevElement revElem = null;
			List<Element> neighbourElements = null;

			foreach (Element e in m_createdElements)
			{
				if (!e.IsValidObject)
					continue;

				revElem = new CRevElement(e);
				neighbourElements = revElem.neighbourElements(0);

				foreach (Element realElement in neighbourElements)
				{
					elem = CRevElementFactory.instance.createDetailedElement(realElement);

					// If partType is transition we handle it here
					if (elem.partType == (int)PartType.Transition)
						elem.inheritParameters(m_inheritedElem);
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Inherit the settings for empty reducers.
		/// </summary>
		public void inheritUnhandledReducers(CRevConnector firstConn, CRevConnector lastdConn)
		{
			CRevDetailedElement elem = null;
			int safeCount = 0;
			CRevElement firstRevElem = null;
			List<Element> neighbours = null;
			long previousElementId = 0;
			elem = null;

			if (m_inheritedElem == null)
				return;

			// Find the first element and get info from neighbours as long as the created elements are not reached.
			
			safeCount = 0;
			firstRevElem = firstConn.neighbourElement();

			if (firstRevElem == null)
			{
				GC.KeepAlive(this);
				return;
			}

			elem = CRevElementFactory.instance.createDetailedElement( firstRevElem.element );
			previousElementId = firstConn.ownerId64;
			// The walk is capped at 1000 steps so that a looped chain of neighbours cannot run
			// forever.
			while (safeCount < 1000)
			{
				if (elem.partType == (int)PartType.Transition)
					elem.inheritParameters(m_inheritedElem);
				
				// Passing the previous id makes the walk step away from where it came from. It
				// stops at a dead end or on reaching lastdConn's owner.
				neighbours = elem.neighbourElements( previousElementId );
				if( neighbours != null && neighbours.Count > 0 )
				{
					previousElementId = elem.Id64;
					elem = CRevElementFactory.instance.createDetailedElement(neighbours[0]);
					if (elem.Id64 == lastdConn.ownerId64)
						break;
				}
				else
					break;
						
				safeCount++;
			}

			GC.KeepAlive(this);
			return;
		}

		/// <summary>
		/// Connect branchable fitting "fittingElem" with the chosen "connectingCurve".
		/// Takes in account only the main connectors of the fitting.
		/// </summary>
		/// <param name="fittingElem">Fitting to be connected.</param>
		/// <param name="connectingCurve">Curve to be connected into the fitting.</param>
		/// <param name="mainSpace_m">Minimum length of the main space.</param>
		/// <param name="branchSpace_m">Minimum length of the branch space.</param>
		public void connectNewBranch(CRevProductElement fittingElem, CRevCurveElement connectingCurve, double mainSpace_m, double branchSpace_m)
		{
			#region Fields

			CRevConnector firstOpenConn = null;
			CRevConnector otherConn = null;
			double tempDist = 999999999;
			double currDist;

			#endregion

			#region fittings with 2 main connectors variables
			List<PartType> acceptablePartTypes = null;
			CRevConnector neighbourConn = default;
			CRevConnector tapMain = default;
			CRevConnector tapLeft = default;
			CRevConnector tapConn = null;
			Welvidor.RevitAPI.Common.DimensionData size = null;
			#endregion

			#region fittings with 3 main connectors variables
			List<PartType> acceptablePartTypes3 = null;
			CRevCurveElement newMainCurve = null;
			CRevConnectorSet mainConnectors = null;
			CRevConnectorSet branchConnectors = null;
			CRevConnector mainLeft = default;
			CRevConnector mainRight = default;
			CRevConnector mainBack = default;
			#endregion

			CRevCurveElement oldRepresentationOfMainCurve = null;
			CRevCurveElement oldRepresentationOfBranchCurve2 = null;
			List<CRevProductElement> neighbours = null;

			List<CRevProductElement> opposite = null;
			CRevCurveElement neighbourCurve = null;

			CRevProductElement retval = null;

			#region open connectors

			// When the fitting still has a free end, the closest pair of unconnected connectors is
			// joined. A transition is added only when the sizes differ, and the method ends
			// without rebuilding the fitting.
			if (fittingElem.endConnectors.hasOpenConnector())
			{
				firstOpenConn = null;
				otherConn = null;
				tempDist = 999999999;
				foreach (CRevConnector conn1 in fittingElem.endConnectors.connectorsByConnectionState(CRevConnectionState.UnConnected))
				{
					foreach (CRevConnector conn2 in connectingCurve.endConnectors.connectorsByConnectionState(CRevConnectionState.UnConnected))
					{
						currDist = conn2.connector.Origin.DistanceTo(conn1.connector.Origin);
						// The firstOpenConn == null test makes the first pair win even though
						// tempDist starts at a large sentinel.
						if (firstOpenConn == null || currDist < tempDist)
						{
							firstOpenConn = conn1;
							otherConn = conn2;
							tempDist = currDist;
						}
					}
				}

				if ((otherConn != null) && (firstOpenConn != null))
				{
					if (otherConn.isReducerNeededWith(firstOpenConn))
					{
						retval = CRevCurveElement.connectWithTransition(otherConn, firstOpenConn);
						if (retval != null)
						{
							m_createdElements.Add(retval.element);
						}
					}
					else
					{
						otherConn.connector.ConnectTo(firstOpenConn.connector);
						// The curve end is snapped onto the fitting connector after connecting, so
						// a small gap does not remain.
						otherConn.connector.Origin = firstOpenConn.connector.Origin;
					}
				}

				GC.KeepAlive(this);
				return;
			}

			#endregion

			#region fittings without open connectors

			// An elbow is replaced by a tee: its two neighbouring curves become the main run and
			// the new curve becomes the branch.
			if (fittingElem.partType == (int)PartType.Elbow || fittingElem.partType == ElbowLikePartType)
			{
				tapMain = fittingElem.endConnectors.connectorAt(0).neighbour(CRevNeighbourFlags.onlyMepCurve);
				tapLeft = fittingElem.endConnectors.connectorAt(1).neighbour(CRevNeighbourFlags.onlyMepCurve);
				tapConn = connectingCurve.endConnectors.nearestConnector(fittingElem.endConnectors[0].Origin);

				if (tapMain != null && tapLeft != null && tapConn != null)
				{
					mainLeft = null;
					mainRight = null;
					// The main connector facing against the new curve becomes the left side of the
					// tee, and the other side becomes the right.
					if (tapMain.isOppositeDirection(tapConn.direction))
					{
						mainLeft = tapMain;
						mainRight = tapLeft;
					}
					else
					{
						mainLeft = tapLeft;
						mainRight = tapMain;
					}

					newMainCurve = new CRevCurveElement(mainRight.owner);
					// This check runs before anything is deleted, so on failure the model is left
					// unchanged.
					if (!checkBranchSpace(mainLeft, mainRight, mainSpace_m, branchSpace_m))
						return;
						
					acceptablePartTypes = new List<PartType>();
					acceptablePartTypes.Add(PartType.Transition);
					// Unions are removed along with transitions only for pipe fittings, because
					// other categories keep their unions.
					if (fittingElem.Category64 == (long)BuiltInCategory.OST_PipeFitting)
						acceptablePartTypes.Add((PartType)UnionFittingPartType);

					foreach (CRevConnector tempconn in fittingElem.endConnectors)
					{
						neighbours = CRevProductElement.neighbourFittingsByPartType(tempconn, acceptablePartTypes);

						foreach (CRevProductElement tempElem in neighbours)
						{
							tempElem.disconnect();
							m_document.Delete(tempElem.element.Id);
						}
					}

					// The neighbouring transitions are removed before the fitting itself, so the
					// tee can connect directly to the curves.
					m_document.Delete(fittingElem.element.Id);
					// The size is taken before the elbow's curves are rebuilt, and it is pushed
					// onto both main connectors of the new tee.
					size = mainLeft.size;
					oldRepresentationOfMainCurve = newMainCurve;
					retval = oldRepresentationOfMainCurve.connectWithTeeBranch(tapConn, mainLeft);
					if (retval != null)
					{
						m_createdElements.Add(retval.element);

						foreach (CRevConnector tempconn in retval.mainConnectors())
						{
							tempconn.size = size;
						}

						// A regenerate is needed so that the changed connector sizes show before
						// the ends are compared for reducers.
						m_document.Regenerate();
						retval.refresh();
						foreach (CRevConnector tempconn in retval.endConnectors)
						{
							neighbourConn = null;
							neighbourCurve = CRevCurveElement.neighbourCurve(tempconn);
							if (neighbourCurve != null)
								neighbourConn = neighbourCurve.endConnectors.nearestConnector(tempconn.connector.Origin);
							
							// A remaining size mismatch gets a fresh transition after any old
							// transition or union on that end is removed.
							if (neighbourConn != null && tempconn.isReducerNeededWith(neighbourConn) == true)
							{
								opposite = CRevProductElement.neighbourFittingsByPartType(tempconn, acceptablePartTypes);

								foreach (CRevProductElement tempElem in opposite)
								{
									tempElem.disconnect();
									m_document.Delete(tempElem.element.Id);
								}
								if (neighbourConn.connector.IsConnected)
									neighbourConn.disconnect();

								CRevCurveElement.connectWithTransition(neighbourConn, tempconn);
							}
							else
							{
							    bool needToRemove = removeNeedlessReducer(tempconn);
                                if (needToRemove)
                                    continue;
							}
						}
						// A second regenerate lets the transitions just created be found and
						// recorded as created elements.
						m_document.Regenerate();
						retval.refresh();
						foreach (CRevConnector tempconn in retval.endConnectors)
						{
							opposite = CRevProductElement.neighbourFittingsByPartType(tempconn, acceptablePartTypes);

							foreach (CRevProductElement tempElem in opposite)
							{
								m_createdElements.Add(tempElem.element);
							}
						}
					}
				}
			}
			else if (fittingElem.partType == (int)PartType.Tee || fittingElem.partType == TeeLikePartType)
			{
				mainConnectors = fittingElem.mainConnectors();
				branchConnectors = fittingElem.branchConnectors();
				if (mainConnectors.size > 1 && branchConnectors.size > 0)
				{
					mainLeft = mainConnectors.connectorAt(0).neighbour(CRevNeighbourFlags.onlyMepCurve);
					mainRight = mainConnectors.connectorAt(1).neighbour(CRevNeighbourFlags.onlyMepCurve);
					mainBack = branchConnectors.connectorAt(0).neighbour(CRevNeighbourFlags.onlyMepCurve);

					tapConn = connectingCurve.endConnectors.nearestConnector(fittingElem.endConnectors[0].Origin);
					if (mainLeft != null && mainRight != null && mainBack != null && tapConn != null)
					{
						oldRepresentationOfMainCurve = new CRevCurveElement(mainLeft.owner);
						newMainCurve = new CRevCurveElement(mainRight.owner);
						oldRepresentationOfBranchCurve2 = new CRevCurveElement(mainBack.owner);
						
						// Each side of the cross receives half of the branch space. Both sides are
						// checked before anything is deleted.
						if (!checkBranchSpace(mainLeft, mainBack, mainSpace_m, branchSpace_m/2))
							return;
						if (!checkBranchSpace(mainRight, tapConn, mainSpace_m, branchSpace_m/2))
							return;

						acceptablePartTypes3 = new List<PartType>();
						acceptablePartTypes3.Add(PartType.Transition);
						if (fittingElem.Category64 == (long)BuiltInCategory.OST_PipeFitting)
							acceptablePartTypes3.Add((PartType)UnionFittingPartType);

						foreach (CRevConnector tempconn in fittingElem.endConnectors)
						{
							neighbours = CRevProductElement.neighbourFittingsByPartType(tempconn, acceptablePartTypes3);

							foreach (CRevProductElement tempElem in neighbours)
							{
								tempElem.disconnect();
								m_document.Delete(tempElem.element.Id);
							}
						}

						m_document.Delete(fittingElem.element.Id);
						// The tee is replaced by a cross, with the old branch curve as its fourth
						// leg.
						retval = CRevCurveElement.connectWithXBranch(mainLeft, mainRight, tapConn, mainBack);
						if (retval != null)
						{
							m_createdElements.Add(retval.element);
						}
					}
				}
			}

			#endregion

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Connect a curve to the middle of elemnent "midPointCurve".
		/// </summary>
		/// <param name="midPointCurve">MEPCurve to branch from.</param>
		/// <param name="branchCreationList"> List of data for making branches oiginating from middle of a MEPCurve. </param>
		/// <returns> List of connected fittings. </returns> 
		public static List<CRevProductElement> connectMiddleOfCurve(CRevCurveElement midPointCurve, List<CRevBranchCreationData> branchCreationList)
		{
			List<CRevProductElement> retval = new List<CRevProductElement>();
			XYZ mainDirection = midPointCurve.direction;
			double angle;
			List<CRevCurveElement> mainCurves = new List<CRevCurveElement>();
			mainCurves.Add(midPointCurve);

			MEPCurveType curveType = null;
			CRevCurveElement mainCurve = null;
			CRevProductElement createdFitting = null;
			CRevCurveElement neighbourCurve = null;

			CRevBranchCreationData[] branchCreationDatas = branchCreationList.ToArray();
			for (int i = 0; i < branchCreationDatas.Length; i++)
			{
				CRevBranchCreationData data = branchCreationDatas[i];

				if(data.branchCurve == null)
					continue;

				data.branchCurve.refresh();
				if (!data.branchCurve.isValid)
					continue;

				// findMainCurve is searched again for every branch, because earlier branches in
				// this loop may already have split the original curve.
				mainCurve = findMainCurve(mainCurves, data.branchCurve);
				if (mainCurve == null || !mainCurve.isValid)
					continue;

				// The space is checked only for a single branch, and half of branchMainSpace_m is
				// given as both the acute and the obtuse limit. Cross branches with a second curve
				// skip this check.
				if (data.branchCurve2 == null && !checkBranchSpace(mainCurve, data.branchCurve, data.branchMainSpace_m / 2, data.branchMainSpace_m / 2))
					continue;

				curveType = (MEPCurveType)mainCurve.TypeElement;

				createdFitting = null;
				// Conduits always get tees whatever the junction preference, because the only
				// other path below creates a tap.
				if (mainCurve.category64 == (long)BuiltInCategory.OST_Conduit || data.branchCurve.curveType.junctionType == PreferredJunctionType.Tee)
				{
					if (data.branchCurve2 == null)
					{
						// The absolute dot product of the two directions is below 0.001 only when
						// they are within about 0.06 degrees of perpendicular. That case gets a
						// straight tee, and every other angle gets a lateral tee.
						angle = Math.Abs(mainCurve.direction.DotProduct(data.branchCurve.direction));
						if (angle < 0.001)
							createdFitting = mainCurve.createTeeBranch(data.branchCurve);
						else
							createdFitting = mainCurve.createLateralTeeBranch(data.branchCurve);
					}
					else
						createdFitting = mainCurve.createXBranch(data.branchCurve, data.branchCurve2);

					if (createdFitting != null)
					{
						// Creating the fitting splits the main curve. The pieces along the main
						// direction are added as candidates so that later branches can land on
						// either piece.
						foreach (CRevConnector tempconn in createdFitting.endConnectors.parallelConnectors(mainDirection))
						{
							if (!tempconn.connector.IsValidObject)
								continue;

							neighbourCurve = CRevCurveElement.neighbourCurve(tempconn);
							if (neighbourCurve != null)
								mainCurves.Add(neighbourCurve);
						}
					}
				}
				else
					createdFitting = mainCurve.connectWithTapAndRotate(data.branchCurve);

				if (createdFitting != null)
					retval.Add(createdFitting);

				continue;
			}

			return retval;
		}

		/// <summary>
        /// Connect a curve to the middle of elemnent "midPointCurve". 
		/// Rotate the tap based on the main curves direction.
        /// More specific value for branch and main space to allow it to be used outside this class as well.
        /// </summary>
        /// <param name="midPointCurve"> MEPCurve to branch from.  </param>
        /// <param name="connectingCurve"> CRevCurveElement to be connected to the mid point of curveElem. </param>
        /// <param name="mainAcuteAngleSpace_m"> Main space in which connecting tap is allowed to be used with acute angle. </param>
        /// <param name="teeMainObtuseAngleSpace_m"> Main space in which connecting tap is allowed to be used with obtuse angle. </param>
		/// <returns> Connected fitting if ok, else null </returns>
		public CRevProductElement connectMiddleOfCurve(CRevCurveElement midPointCurve, CRevCurveElement connectingCurve, double mainAcuteAngleSpace_m, double teeMainObtuseAngleSpace_m)
		{
			CRevProductElement retval = null;
			double angle;

			if (!checkBranchSpace(midPointCurve, connectingCurve, mainAcuteAngleSpace_m, teeMainObtuseAngleSpace_m))
			{
				GC.KeepAlive(this);
				return null;
			}
			MEPCurveType curveType = (MEPCurveType)midPointCurve.TypeElement;
			retval = null;
			if (midPointCurve.category64 == (long)BuiltInCategory.OST_Conduit || connectingCurve.curveType.junctionType == PreferredJunctionType.Tee)
			{
				// The same perpendicularity test as in the list overload: below 0.001 a straight
				// tee is made, otherwise a lateral tee.
				angle = Math.Abs(midPointCurve.direction.DotProduct(connectingCurve.direction));
				if (angle < 0.001)
					retval = midPointCurve.createTeeBranch(connectingCurve);
				else
					retval = midPointCurve.createLateralTeeBranch(connectingCurve);
			}
			else
				retval = midPointCurve.connectWithTapAndRotate(connectingCurve);

			if (retval != null)
				m_createdElements.Add(retval.element);

			GC.KeepAlive(this);
			return retval;

		}

		/// <summary>
		/// Connect a curve to the middle of elemnent "midPointCurve". 
		/// Rotate the tap based on the main curves direction.
		/// </summary>
		/// <param name="midPointCurve"> MEPCurve to branch from.  </param>
		/// <param name="connectingCurve"> CRevCurveElement to be connected to the mid point of curveElem. </param>
		/// <param name="teeMainSpace_m"> Main space in which connecting tap is allowed to be used. </param>
		/// <returns> Connected fitting if ok, else null </returns>
		public CRevProductElement connectMiddleOfCurve(CRevCurveElement midPointCurve, CRevCurveElement connectingCurve, double teeMainSpace_m)
		{
			// The one-value overload splits the tee space evenly between the acute and obtuse
			// limits.
			return connectMiddleOfCurve(midPointCurve, connectingCurve, teeMainSpace_m/2, teeMainSpace_m/2);
		}

		/// <summary>
		/// Gets connections for network/devices after operation.
		/// </summary>
		/// <param name="createdElements"> Created Revit elements </param>
		/// <param name="movedConnectors"> Move connectors as a result of operation, that are to be checked if they are connected correctly. </param>
		/// <param name="results"> Resulting object containing possible connection errors.</param>
		static public void checkConnections(Document doc, List<CRevDetailedElement> createdElements, List<CRevConnector> movedConnectors, CRevOperationResult results)
		{
			CRevDetailedElement detailedElem = null;
			CRevConnector tempConnector;
			List<CRevConnector> movedConns;
			string errorText;

			movedConns = null;
			tempConnector = null;
			CRevDetailedElement elem = null;
			CRevConnector conn = null;
			errorText = null;

			// Check connections.
			foreach (CRevDetailedElement elem1 in createdElements)
			{
				detailedElem = elem1;
				if (!detailedElem.isValid)
					continue;

				if (detailedElem.isCurve() || detailedElem.isFitting())
				{
					// A curve or fitting with fewer neighbours than end connectors has a free end,
					// and that is reported as an error.
					if (detailedElem.endConnectors.size != detailedElem.endNeighbours.size)
					{
						errorText = connectionErrorText(detailedElem);
						if (!String.IsNullOrEmpty(errorText))
							results.addResultMessage(errorText, -1, CRevResultMessage.ResultType.Error, detailedElem.element);
					} // if
				}
			} // for

			if (movedConnectors != null)
			{
				movedConns = new List<CRevConnector>();
				foreach (CRevConnector conn1 in movedConnectors)
				{
					tempConnector = conn1;
					tempConnector.refresh(doc);
					if (tempConnector.isValid)
						movedConns.Add( tempConnector);
				} // for

				// When nothing was created and only one of two moved connectors survives, as after
				// two curves were merged, no error is reported.
				if (createdElements.Count == 0 && movedConnectors.Count == 2 && movedConns.Count == 1)
					return;

				foreach (CRevConnector conn1 in movedConns)
				{
					conn = conn1;
					if (!conn.connector.IsConnected)
					{
						// A positive index is used, unlike the -1 in the first loop above. The
						// value is one more than the current number of results.
						int resultIndex = results.Count+1;
						elem = new CRevDetailedElement(conn.owner);
						errorText = connectionErrorText(elem);
						if (!String.IsNullOrEmpty(errorText))
							results.addResultMessage(errorText, resultIndex, CRevResultMessage.ResultType.Error, elem.element);
					}
				} // for
			} // if	
		}

		/// <summary>
		/// Gets connections for network/devices after operation.
		/// <param name="uiDoc"> UI doc to show if any erros exists </param>
		/// <param name="createdElements"> Created Revit elements </param>
		/// <param name="movedConnectors"> Move connectors as a result of operation, that are to be checked if they are connected correctly. </param>
		/// <returns> True if ok, else false </returns>
		/// </summary>
		static public bool checkAndShowConnectionErrors(UIDocument uiDoc, List<CRevDetailedElement> createdElements, List<CRevConnector> movedConnectors)
		{
			CRevOperationResult results = null;
			results = new CRevOperationResult();
			CRevCurveNetworkDrawer.checkConnections(uiDoc.Document, createdElements, movedConnectors, results);
			if (results.overAllResult == CRevOperationResult.OperationResultCode.Failed)
			{
				BelviLix.GUI.Utility.CRevResultReportView.show(uiDoc.Application, results);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Converts ducts to flex ducts.
		/// </summary>
		/// <param name="flexCurveData"> Data storage containing flex curve information for the conversion. </param>
		static public List<CRevCurveElement> convertToFlexDucts(CRevFlexCurveCreationData flexCurveData) 
		{ 
			CRevCurveElement flexDuct = null;
			CRevConnector conn = null;

			List<CRevCurveElement> createdFlexDucts = null;
			createdFlexDucts = new List<CRevCurveElement>();

			CRevConnector otherConn = default;
			otherConn = null;

			foreach( CRevConnector tempConn in flexCurveData.deviceConnectors )
			{
				conn = tempConn;
				otherConn = conn.neighbour();
				if( otherConn == null)
					continue;

				flexDuct = convertToFlexDuct(otherConn, flexCurveData.flexCurveType, flexCurveData.flexDuctLength, flexCurveData.stopConnector);
				if ( flexDuct != null )
					createdFlexDucts.Add(flexDuct);
			} //foreach

			return createdFlexDucts;
		}

		/// <summary>
		/// Splits the reference curve and connects the created part between the first and last created curve.
		/// Useful for example with connection curves and terminal devices.
		/// </summary>
		/// <param name="referenceCurve"> CRevCurveElement to split. </param>
		public bool splitAndConnectCurveToNetwork(CRevCurveElement referenceCurve)
		{
			CRevConnector movedConn;
			CRevCurveElement splittedElem;

			CRevConnector firstConn, openConn, otherConn;
			CRevCurveElement nearestCurve;
			CRevProductElement otherConnResult;
			List<CRevConnector> splittedPart = null;

			movedConn = null;
			nearestCurve = null;
			openConn = null;
			otherConn = null;
			firstConn = null;
			XYZ endPoint, startPoint;
			otherConnResult = null;

			if (firstCreatedCurve != null)
				firstCreatedCurve.refresh();
			if (lastCreatedCurve != null)
				lastCreatedCurve.refresh();
			if (referenceCurve != null)
				referenceCurve.refresh();

			if (firstCreatedCurve == null || (firstCreatedCurve != null && !firstCreatedCurve.element.IsValidObject))
			{
				GC.KeepAlive(this);
				return false;
			}
			if (lastCreatedCurve == null || (lastCreatedCurve != null && !lastCreatedCurve.element.IsValidObject))
			{
				GC.KeepAlive(this);
				return false;
			}
			if (referenceCurve == null || (referenceCurve != null && !referenceCurve.element.IsValidObject))
			{
				GC.KeepAlive(this);
				return false;
			}

			firstConn = firstCreatedCurve.endConnectors.firstOpenConnector();
			if (firstConn == null)
			{
				GC.KeepAlive(this);
				return false;
			}

			// The reference curve is cut at the first open end of the created run, and each
			// resulting piece is then joined by an elbow.
			splittedPart = referenceCurve.split(firstConn.connector.Origin);
			foreach (CRevConnector conn in splittedPart)
			{
				movedConn = conn;
				splittedElem = new CRevCurveElement(movedConn.owner);
				openConn = splittedElem.endConnectors.farthestConnector(movedConn.connector.Origin);
				if (openConn == null)
				{
					GC.KeepAlive(this);
					return false;
				}

				// Determize the correct curve where to connect
				startPoint = firstCreatedCurve.projectOf(movedConn.connector.Origin);
				endPoint = lastCreatedCurve.projectOf(movedConn.connector.Origin);
				nearestCurve = null;
				otherConn = null;

				// The piece is attached to whichever created curve lies farther from the cut
				// point, as measured by its projection. Its end is moved first only when the open
				// end sits nearer that projection than the cut point does.
				if (startPoint.DistanceTo(movedConn.connector.Origin) > endPoint.DistanceTo(movedConn.connector.Origin))
				{
					if (openConn.connector.Origin.DistanceTo(startPoint) < openConn.connector.Origin.DistanceTo(movedConn.connector.Origin))
					{
						otherConn = firstCreatedCurve.endConnectors.firstOpenConnector();
						nearestCurve = firstCreatedCurve;
					}
					else
					{
						nearestCurve = lastCreatedCurve;
					}
				}
				else
				{
					if (openConn.connector.Origin.DistanceTo(endPoint) < openConn.connector.Origin.DistanceTo(movedConn.connector.Origin))
					{
						otherConn = lastCreatedCurve.endConnectors.firstOpenConnector();
						nearestCurve = lastCreatedCurve;
					}
					else
					{
						nearestCurve = firstCreatedCurve;
					}
				}

				if (otherConn != null)
				{
					movedConn.moveNextTo(otherConn.connector.Origin);
				}
				if (nearestCurve != null)
				{
					otherConnResult = connectWithElbow(splittedElem, nearestCurve);
					if (otherConnResult != null)
					{
						this.addCreatedElement(otherConnResult.element);
					}
					this.addCreatedElement(splittedElem.element);
				}
			}

			GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// Tries to connect device connectors to the given near connectors.
		/// </summary>
		/// <param name="deviceConnectors">Device connectors that are to be connected to created curves.</param>
		public void connectDevices(List<CRevConnector> deviceConnectors)
		{
			CRevConnectorSet mutualConnectors;
			Element elem;
			List<Element> tempElements;
			List<Element> allCreatedElements = null;
			tempElements = null;
			CRevProductElement addedItem;
			CRevConnectorSet cs2;
			CRevCurveElement newElem;

			CRevConnector conn = null;
			elem = null;
			newElem = null;
			cs2 = null;
			mutualConnectors = null;
			addedItem = null;

			// Create a list of all created elements. 
			allCreatedElements = new List<Element>();
			// Resized elements are included so that devices can also connect to existing curves
			// that were adjusted.
			if (m_createdElements.Count != 0)
				allCreatedElements.AddRange(m_createdElements);

			if (m_resizedElements.Count != 0)
				allCreatedElements.AddRange(m_resizedElements);

			tempElements = new List<Element>();
			foreach (CRevConnector deviceConn in deviceConnectors)
			{
				conn = deviceConn;
				foreach (Element createdElem in allCreatedElements)
				{
					elem = createdElem;
					if (!elem.IsValidObject)
						continue;

					bool isCurve = false;
					using (CRevElement revElem = new CRevElement(elem))
					{
						isCurve = revElem.isCurve();
					}
					if (isCurve)
					{
						newElem = new CRevCurveElement(elem);
						if (!newElem.isValid)
							continue;

						cs2 = new CRevConnectorSet();
						cs2.addConnector(conn);
						mutualConnectors = newElem.endConnectors.overlappingConnectors(cs2);
						// Exactly two overlapping connectors means the device connector and one
						// curve end are in the same place. An already connected pair is skipped.
						if (mutualConnectors != null && mutualConnectors.size == 2)
						{
							if (mutualConnectors[0].IsConnected)
								continue;
							// Similar connectors are joined directly, and ones that differ get a
							// transition.
							if (mutualConnectors.connectorAt(0).isSimilar(mutualConnectors.connectorAt(1)))
								mutualConnectors[0].ConnectTo(mutualConnectors[1]);
							else
							{
								addedItem = CRevCurveElement.connectWithTransition(mutualConnectors.connectorAt(0), mutualConnectors.connectorAt(1));
								if (addedItem != null)
									tempElements.Add(addedItem.element);
							}
						}
					}
				}
			}

			if (tempElements.Count > 0)
				m_createdElements.AddRange(tempElements);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Connects "firstElem" or "secondElem" with elbow.
		/// </summary>
		/// <param name="firstElem">Element to connect to secondElem.</param>
		/// <param name="secondElem">Another element.</param>
		/// <returns> Elbow fitting used or null on error. </returns>
		public CRevProductElement connectWithElbow(CRevCurveElement firstElem, CRevCurveElement secondElem)            // first created elem, last created elem
		{
			CRevProductElement elbowFitting = null;

			if (firstElem != null && secondElem != null)
			{
				elbowFitting = null;
				// The elbow is requested from the curve that has the drawer's own curve type, so
				// that type's routing preferences choose the fitting.
				if (firstElem.curveType.curveType.Id == curveType.curveType.Id)
					elbowFitting = firstElem.connectWithElbow(secondElem);
				else
					elbowFitting = secondElem.connectWithElbow(firstElem);

				if (elbowFitting != null)
				{
					if (inheritLastElbowSize)
						forceLastElbowSize(firstElem, secondElem, elbowFitting);

					if (m_inheritedElem != null)
						elbowFitting.inheritParameters(m_inheritedElem);

					// A bend radius is applied only when the matching category's value exceeds
					// 0.001 mm. A zero or negative value leaves the elbow's default radius.
					if ((elbowFitting.category64 == (long)BuiltInCategory.OST_ConduitFitting) && (conduitBendRadius_mm > 0.001) ||
						(elbowFitting.category64 == (long)BuiltInCategory.OST_CableTrayFitting) && (cableTrayBendRadius_mm > 0.001))
					{
						double cbr;

						if (elbowFitting.category64 == (long)BuiltInCategory.OST_ConduitFitting)
							cbr = conduitBendRadius_mm;
						else
							cbr = cableTrayBendRadius_mm;

						setBendRadius(elbowFitting, cbr);
					}
				}
				else
				{
					setErrorCode(CRevErrorCode.elbowCreationFailed);
					return null;
				}
			}

			return elbowFitting;
		}

		/// <summary>
		/// Set instance parameters for a Revit element.
		/// </summary>
		/// <param name="elem">Element, which parameteter are to be set.</param>
		public void setInstanceParameters(CRevDetailedElement elem)
		{
			Parameter revParameter = null;
			if (!elem.isValid)
			{
				GC.KeepAlive( this );
				return;
			}

			if( parametersValueMapping != null && parametersValueMapping.Count > 0 )
			{
				double tempThick;
								
				foreach( KeyValuePair<Welvidor.BelviLix.Common.Data.Parameters.IntegerParameterIdentifier, string> pair in parametersValueMapping )
				{
					revParameter = null;
											
					if (elem.Parameters.getParameter(ref revParameter, pair.Key.IdentifierString))
					{
						using (Welvidor.RevitCommonUtils.CParameter parameter = new Welvidor.RevitCommonUtils.CParameter(revParameter))
						{
							int integerParameterValue = 0;
							// The insulation thickness parameter is also applied through the
							// insulation helper. A regenerate and refresh first make the element's
							// data current.
							if (parameter.isShared && Int32.TryParse(pair.Key.IdentifierString, out integerParameterValue) && integerParameterValue == (int)Welvidor.BelviLix.Common.Data.Parameters.IntegerParameterIdentifier.InsulationThickness )
							{
								m_document.Regenerate();
								elem.refresh();
								tempThick = elem.findInsulationThicknessFor(pair.Value);
								CRevUtil.insulate(elem.element, tempThick, pair.Value, elem.objectStatus, elem.objectStatusDescription);
							}
							parameter.setValueString(pair.Value);
						}
					}
				}
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Set instance parameters for a newly created network element.
		/// </summary>
		/// <param name="createdElement">Created element, which parameteter are to be set.</param>
		public void setParametersForRevitCreatedElements(CRevDetailedElement createdElement)
		{
			List<PartType> acceptablePartTypes = null;
			CRevProductElement addedElem;

			acceptablePartTypes = null;
			addedElem = null;
			if (createdElement == null)
				return;

			if (!createdElement.isFitting())
			{
				GC.KeepAlive(this);
				return;
			}
			if (!createdElement.isValid)
			{
				GC.KeepAlive(this);
				return;
			}
			
			// Transition fitting always created by Revit.
			acceptablePartTypes = new List<PartType>();
			acceptablePartTypes.Add(PartType.Transition);
			acceptablePartTypes.Add((PartType)UnionFittingPartType);

			foreach (CRevConnector conn in createdElement.endConnectors)
			{
				List<CRevProductElement> addedElems = CRevProductElement.neighbourFittingsByPartType(conn, acceptablePartTypes);

				foreach (CRevProductElement tempElem in addedElems)
				{
					addedElem = tempElem;
					// Not using conncetion type when resizing so everything is set based only on one system type.
					if (m_inheritedElem != null)
						addedElem.inheritParameters(m_inheritedElem);

					setInstanceParameters(addedElem);
				} // foreach
			} // foreach

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Finds nearest connector on existing curves to the given object.
		/// </summary>
		/// <param name="curvePart">CRevDetailedElement serving as reference.</param>
		/// <returns>CRevCurveElement if one was found to be near, otherwise returns null.</returns>
		public CRevCurveElement findNearestCurve(CRevDetailedElement curvePart)
		{
			CRevCurveElement thirdCurve, nearCurve;
			double dist;
			CRevConnector nearestConn, nearestConn4;
			List<CRevCurveElement> curves;
			nearCurve = null;
			thirdCurve = null;
			CRevCurveElement curveElem = null;
			nearestConn4 = null;
			nearestConn = null;

			if ((curvePart == null) || !curvePart.isValid)
			{
				GC.KeepAlive(this);
				return null;
			}

			curves = new List<CRevCurveElement>();
			curves.Add(firstCreatedCurve);
			curves.Add(lastCreatedCurve);

			nearCurve = null;
			double minDist1 = 0.0;
			foreach (CRevCurveElement crevCurveElement in curves)
			{
				thirdCurve = crevCurveElement;
				thirdCurve.refreshOnDemand();
				if (!thirdCurve.isValid)
					continue;

				// A created curve is never reported as the nearest curve to itself.
				if (thirdCurve.Id64 == curvePart.Id64)
					continue;

				dist = 0;
				if (curvePart.isCurve())
				{
					curveElem = (CRevCurveElement)curvePart;
					nearestConn4 = thirdCurve.endConnectors.nearestConnector(curveElem.line);

					if ((nearestConn4 == null) || !nearestConn4.connector.IsValidObject)
						continue;
					dist = UnitUtils.ConvertFromInternalUnits(curveElem.line.Distance(nearestConn4.connector.Origin), UnitTypeId.Millimeters);
				}
				else
				{
					nearestConn = thirdCurve.endConnectors.nearestConnector(curvePart.locationPoint);

					if ((nearestConn == null) || !nearestConn.connector.IsValidObject)
						continue;

					dist = UnitUtils.ConvertFromInternalUnits(curvePart.locationPoint.DistanceTo(nearestConn.connector.Origin), UnitTypeId.Millimeters);
				}
				// The nearCurve == null test lets the first valid curve set minDist1, which starts
				// at 0.
				if (dist < minDist1 || nearCurve == null)
				{
					minDist1 = dist;
					nearCurve = thirdCurve;
				}
			}
			if (nearCurve != null)
			{
				GC.KeepAlive(this);
				return nearCurve;
			}
			return null;
		}

		/// <summary>
		/// Creates the fittings of different types between all the created curves related to the reference curve's ends.
		/// </summary>
		/// <param name="curve"> Curve where connnections need to be made </param>
		/// <param name="createdElements">External map for already created elements.</param>
		/// <param name="results">Resulting object for creating error message if any</param>
		/// <param name="allowUnions"> If true, create a union instead of a transition. </param>
		/// <returns>New Created elements as list of CRevCurveElements.</returns>
		static public List<CRevDetailedElement> createFittings(CRevCurveElement curve, Dictionary<long, CRevCurveElement> createdElements, CRevOperationResult results, bool allowUnions)
		{
			string errorText;
			CRevProductElement bendFitting;

			CRevCurveElement tempCrevCurve;
			List<CRevDetailedElement> ret;

			ret = new List<CRevDetailedElement>();
			CRevCurveElement firstCurve, secondCurve;
			PartType ackType;

			CRevConnector conn = default;
			errorText = null;
			bendFitting = null;

			firstCurve = null;
			secondCurve = null;
			CRevCurveElement outCurve2 = null;
			CRevCurveElement outCurve1 = null;
			CRevCurveElement neighbourCurve = null;

			// A regenerate is needed so that the connectors reflect recent edits before
			// connectionType classifies each pair.
			curve.element.Document.Regenerate();
			curve.refresh();
			// The values are copied because newly found neighbour curves are added to
			// createdElements during the loop.
			List<CRevCurveElement> tempList = new List<CRevCurveElement>(createdElements.Values);
			foreach (CRevCurveElement newCurve in tempList)
			{
				bendFitting = null;
				tempCrevCurve = newCurve;
				if (curve.Id64 == tempCrevCurve.Id64)
					continue;

				tempCrevCurve.refresh();

				firstCurve = null;
				secondCurve = null;
				ackType = CRevCurveElement.connectionType(curve, tempCrevCurve, ref firstCurve, ref secondCurve);
				if (ackType == PartType.Cross)
				{
					// Before creating each fitting, the routing preferences are checked for a type
					// that fits the first connector's size. A missing type is reported as an error
					// and nothing is created.
					Element xbranchData = firstCurve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Crosses, firstCurve.connectors.connectorAt(0).size);
					
					if (xbranchData == null)
					{
						errorText = CRevString.localStr(884, "Could not find a matching Cross. Please check the routing preferences of the used type.");
						errorText = errorText + " (" + firstCurve.curveType.typeName + ")";
						results.addResultMessage(errorText, -1, CRevResultMessage.ResultType.Error, firstCurve.element);
					}
					else
						bendFitting = firstCurve.createXBranch(secondCurve);
				}
				else if (ackType == PartType.Tee)
				{
					Element teeData = firstCurve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Junctions, firstCurve.connectors.connectorAt(0).size);
					
					if (teeData == null)
					{
						errorText = CRevString.localStr(882, "Could not find a matching Junction. Please check the routing preferences of the used type.");
						errorText = errorText + " (" + firstCurve.curveType.typeName + ")";
						results.addResultMessage(errorText, -1, CRevResultMessage.ResultType.Error, firstCurve.element);
					}
					else
						bendFitting = firstCurve.createTeeBranch(secondCurve);
				}
				else if (ackType == PartType.TapPerpendicular)
				{
					Element teeData = firstCurve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Junctions, firstCurve.connectors.connectorAt(0).size);
					
					if (teeData == null)
					{
						errorText = CRevString.localStr(882, "Could not find a matching Junction. Please check the routing preferences of the used type.");
						errorText = errorText + " (" + firstCurve.curveType.typeName + ")";
						results.addResultMessage(errorText, -1, CRevResultMessage.ResultType.Error, firstCurve.element);
					}
					else
						bendFitting = firstCurve.connectWithTapAndRotate(secondCurve);
				}
				else if (ackType == PartType.TapAdjustable)
				{
					Element tapData = firstCurve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Junctions, firstCurve.connectors.connectorAt(0).size);
					
					if (tapData == null)
					{
						errorText = CRevString.localStr(882, "Could not find a matching Junction. Please check the routing preferences of the used type.");
						errorText = errorText + " (" + firstCurve.curveType.typeName + ")";
						results.addResultMessage(errorText, -1, CRevResultMessage.ResultType.Error, firstCurve.element);
					}
					else
						bendFitting = firstCurve.connectWithTapAndRotate(secondCurve);
				}
				else if (ackType == PartType.Elbow)
				{
					Element elbowData = firstCurve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Elbows, firstCurve.connectors.connectorAt(0).size);
					
					if (elbowData == null)
					{
						errorText = CRevString.localStr(878, "Could not find a matching Elbow. Please check the routing preferences of the used type.");
						errorText = errorText + " (" + firstCurve.curveType.typeName + ")";
						results.addResultMessage(errorText, -1, CRevResultMessage.ResultType.Error, firstCurve.element);
					}
					else
						bendFitting = firstCurve.connectWithElbow(secondCurve);
				}
				else if (ackType == PartType.Union)
				{
					Element elbowData = firstCurve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Unions, firstCurve.connectors.connectorAt(0).size);
					
					if (elbowData == null)
					{
						errorText = CRevString.localStr(878, "Could not find a matching Unions. Please check the routing preferences of the used type.");
						errorText = errorText + " (" + firstCurve.curveType.typeName + ")";
						results.addResultMessage(errorText, -1, CRevResultMessage.ResultType.Error, firstCurve.element);
					}
					else
					{
						if (allowUnions)
						{
							List<CRevProductElement> unions = firstCurve.connectWithUnion(secondCurve);
							if (unions != null && unions.Count > 0)
								bendFitting = unions[0];
						}
						else
						{
							// Without unions the two curves are joined into one. The swap makes
							// the reference curve the one that join is called on.
							if (curve.Id64 == secondCurve.Id64)
							{
								outCurve2 = secondCurve;
								secondCurve = firstCurve;
								firstCurve = outCurve2;
							}
							firstCurve.join(secondCurve);
						}
					}
				}
				else if (ackType == PartType.Transition)
				{
					Element elbowData = firstCurve.curveType.activeFittingType(RoutingPreferenceRuleGroupType.Transitions, firstCurve.connectors.connectorAt(0).size);
					
					if (elbowData == null)
					{
						errorText = CRevString.localStr(878, "Could not find a matching Transitions. Please check the routing preferences of the used type.");
						errorText = errorText + " (" + firstCurve.curveType.typeName + ")";
						results.addResultMessage(errorText, -1, CRevResultMessage.ResultType.Error, firstCurve.element);
					}
					else
						bendFitting = firstCurve.connectWithTransition((CRevDetailedElement)secondCurve);

				} //if..else

				if (bendFitting != null)
				{
					bendFitting.refresh();
					foreach (CRevConnector conn1 in bendFitting.endConnectors)
					{
						conn = conn1;
						neighbourCurve = CRevCurveElement.neighbourCurve(conn);
						if (neighbourCurve != null)
						{
							outCurve1 = null;
							// Neighbour curves that are new, such as pieces made by splitting, are
							// returned once and added to the map so that later pairs see them.
							if (!createdElements.TryGetValue(neighbourCurve.Id64, out outCurve1))
							{
								ret.Add(new CRevDetailedElement(neighbourCurve.element));
								createdElements.Add(neighbourCurve.Id64, neighbourCurve);
							}
						} //if
					} //foreach

					ret.Add(bendFitting);
				} //if

			} //foreach

			return ret;
		}

		/// <summary>
		/// Sets the bend radius of the elbow to desired value.
		/// </summary>
		/// <param name="elbow"> Elbow to set the parameter.</param>
		/// <param name="bendRadius_mm"> Bend radius in millimetres.</param>
		static public void setBendRadius(CRevProductElement elbow, double bendRadius_mm)
		{
			CRevConnectorsNeighboursMapping conns = null;

			// Connections are removed before the radius changes and restored after regenerating.
			// Changing the geometry of a connected elbow would otherwise move or break its
			// neighbours.
			conns = elbow.disconnectPairs();

			if (elbow.category64 == (long)BuiltInCategory.OST_ConduitFitting)
				elbow.Parameters.setValue(ConduitBendRadiusParameter, bendRadius_mm, UnitTypeId.Millimeters);

			if (elbow.category64 == (long)BuiltInCategory.OST_CableTrayFitting)
				elbow.Parameters.setValue(CableTrayBendRadiusParameter, bendRadius_mm, UnitTypeId.Millimeters);
            
			elbow.ApiElement.Document.Regenerate();

			if( conns != null )
				elbow.connect(conns, true);
		}

		#region Inheriting elbow size

		/// <summary>
		/// Inherits the size of "firstCurve" in the "elbow" who connects stuff together.
		/// </summary>
		/// <param name="firstCurve">First curve, curve to be inherited.</param>
		/// <param name="secondCurve">Second curve, curve to be inherited.</param>
		/// <param name="elbow">Elbow where the sizes are to be inherited.</param>
		private void inheritElbowSize(CRevCurveElement firstCurve, CRevCurveElement secondCurve, CRevProductElement elbow)
		{
			CRevConnectorsPropertiesStorage connsProperties = null;
			Element transitionElem = null;
			CRevConnector refCurveConn;

			CRevProductElement createdFitting;
			CRevDetailedElement elemOnElbow;
			Element reducerType;

			CRevConnector otherConn = null;
			CRevConnector tempConn;
			elemOnElbow = null;
			transitionElem = null;
			Dictionary<int, CRevConnectorIdData> outerConnections;
			CRevConnector innerConn;
			CRevConnectorIdData threeConnPointers = null;
			CRevConnector outerConn2;
			CRevDetailedElement outerElem;
			CRevConnector outerConn = null;

			if ((firstCurve == null) || (secondCurve == null) || (elbow == null))
				return;

			elbow.OwnerDocument.Regenerate();
			elbow.refresh();

			firstCurve.refresh();
			secondCurve.refresh();

			bool swapped = false;
			foreach (CRevConnector connection in elbow.endConnectors)
			{
				otherConn = firstCurve.endConnectors.nearestConnector(connection.connector.Origin);
				if (otherConn != null && otherConn.isSwapped(connection))
				{
					swapped = true;
				}
			}
			// The curve size is swapped when any elbow connector is oriented crosswise to the
			// curve's matching end. This lets width and height line up.
			Welvidor.RevitAPI.Common.DimensionData data = firstCurve.dimensions;
			if (swapped)
				data.Swap();

			// Remember the connections.
			outerConnections = new Dictionary<int, CRevConnectorIdData>();
			foreach (CRevConnector conn in elbow.endConnectors)
			{
				tempConn = conn.neighbour(CRevNeighbourFlags.onlyMepCurve);
				if (tempConn != null)
				{
					threeConnPointers = new CRevConnectorIdData(tempConn.ownerId64, tempConn.connector.Id);
					outerConnections.Add(conn.connector.Id, threeConnPointers);	
				}
			}
           
			// Check if there are fittings that do not match the size
			 
			bool sizefound = false;
			foreach (CRevConnector connection in elbow.endConnectors)
			{
				if (!connection.size.Equals(data))
				{
					sizefound = true;
				}
			}
			// The method exits early when every elbow connector already has the target size, and
			// nothing is disconnected.
			if (!sizefound)
			{
				GC.KeepAlive(this);
				return;
			}

			List<CRevConnector> moveThese = elbow.disconnect();
			bool hasTransitions = false;
			foreach (CRevConnector movable in moveThese)
			{
				innerConn = movable;
				elemOnElbow = new CRevDetailedElement(innerConn.owner);
				if (!elemOnElbow.isFitting())
					continue;

				if (elemOnElbow.partType != (int)PartType.Transition && elemOnElbow.partType != UnionFittingPartType)
					continue;

				// A union next to the elbow means unions must be recreated after resizing instead
				// of a direct connection.
				if (elemOnElbow.partType == UnionFittingPartType)
				{
					hasTransitions = true;
				}
				else if (elemOnElbow.partType == (int)PartType.Transition)
				{
					foreach (CRevConnector another in elemOnElbow.endNeighbours)
					{
						outerConn = another;
						outerElem = new CRevDetailedElement(outerConn.owner);
						if (outerElem.partType == UnionFittingPartType)
						{
							hasTransitions = true;
							outerElem.disconnect();
							firstCurve.OwnerDocument.Delete(outerConn.owner.Id);
						}
					}
				}
				elemOnElbow.disconnect();
				firstCurve.OwnerDocument.Delete(innerConn.owner.Id);
			}

			elbow.refresh();

			// See if there are different shapes.			
			if (firstCurve.isRound() != secondCurve.isRound())
			{
				reducerType = curveType.activeFittingType(RoutingPreferenceRuleGroupType.Elbows);
				if (reducerType != null && elbow.TypeElement.Id != reducerType.Id)
				{
					connsProperties = elbow.connectorsProperties;
					elbow.changeType(new CRevElement(reducerType), connsProperties, true);
				}
			}
			elbow.refresh();

			// Set the dimensions
			foreach (CRevConnector elbowConnector in elbow.endConnectors)
			{
				refCurveConn = elbowConnector;
				if (!refCurveConn.size.Equals(data))
					refCurveConn.size = data;
			} 

			firstCurve.OwnerDocument.Regenerate();
			elbow.refresh();
			if (elbow.isValid)
			{
				// Check if there are any connection that still should be connected.
				foreach (CRevConnector createdConn in elbow.endConnectors)
				{
					outerConn2 = null;
					threeConnPointers = null;
                    int key = createdConn.connector.Id;
					if (outerConnections.TryGetValue(key, out threeConnPointers) && threeConnPointers != null)
					{
						CRevCurveElement outerCurve = new CRevCurveElement(m_document, Welvidor.RevitAPI.Element.ElemId.Create(threeConnPointers.elementId));
						if (outerCurve != null && outerCurve.isValid)
							outerConn2 = outerCurve.endConnectors.connectorById(threeConnPointers.connectorId);
					}

					if (outerConn2 == null)
						continue;

					firstCurve.refresh();
					if (outerConn2 != null && !outerConn2.connector.IsConnected)
					{
						if (!createdConn.isReducerNeededWith(outerConn2))
						{
							if (hasTransitions == true)
							{
								// Creating a union can throw when the two connectors cannot be
								// joined. In that case this end is left unconnected and the method
								// continues.
								try
								{
									outerConn2.moveNextTo(createdConn.connector.Origin);
									transitionElem = firstCurve.OwnerDocument.Create.NewUnionFitting(outerConn2.connector, createdConn.connector);
									if (transitionElem != null)
									{
										createdFitting = new CRevProductElement(transitionElem);
										if (firstCurve.isValid)
											createdFitting.inheritParameters(firstCurve);

										m_createdElements.Add(createdFitting.element);
									}
								}
								catch (Autodesk.Revit.Exceptions.InvalidOperationException)
								{
									continue;
								}
							}
							else
							{
								outerConn2.moveNextTo(createdConn.connector.Origin);
								createdConn.connector.ConnectTo(outerConn2.connector);
							}
						} // if it needs transition
						else
						{
							outerConn2.moveNextTo(createdConn.connector.Origin);
							createdFitting = CRevCurveElement.connectWithTransition(createdConn, outerConn2);
							if (createdFitting != null)
							{
								// A round-to-rectangular joint gets the dedicated transition type
								// from the routing preferences when one is set.
								if (createdConn.isValid && outerConn2.isValid && createdConn.isRound() != outerConn2.isRound() && curveType != null)
								{
									Element etype = curveType.activeFittingType(RoutingPreferenceRuleGroupType.TransitionsRectangularToRound);
									if (etype != null)
									{
										if (createdFitting.TypeElement.Id != etype.Id)
										{
											CRevConnectorsNeighboursMapping conns = createdFitting.disconnectPairs();
											CRevConnectorsPropertiesStorage props = createdFitting.connectorsProperties;
											createdFitting.changeType(new CRevElement(etype), props, true);
											createdFitting.ApiElement.Document.Regenerate();
											createdFitting.refresh();
											if (conns != null)
												createdFitting.connect(conns, false);
										}
									}
								}
									
								if (firstCurve.isValid)
									createdFitting.inheritParameters(firstCurve);

								m_createdElements.Add(createdFitting.element);
							}
						} //if..else
					} //if
				}
			}
			firstCurve.OwnerDocument.Regenerate();
			GC.KeepAlive(this);
		}

		#endregion

		#region Helper functions

		/// <summary>
		/// Stores first and last created curve to the class if createdCurve is curve.
		/// </summary>
		/// <param name="createdCurve"> Curve to check and save. </param>
		private void saveFirstAndLastCreatedCurve(CRevCurveElement createdCurve)
		{
			if (!createdCurve.isCurve())
			{
				GC.KeepAlive(this);
				return;
			}

			// The first curve is kept until its element leaves the document. The last curve is
			// always updated.
			if (m_firstCreatedCurve == null || (m_firstCreatedCurve != null && !CRevDocument.isValidElement(m_document, m_firstCreatedCurve.ElemID)))
				m_firstCreatedCurve = createdCurve;

			m_lastCreatedCurve = createdCurve;
		}
		
		private void setErrorCode(CRevErrorCode error)
		{
			m_errorCode = error;
		}

		/// <summary>
		/// Checks if there are enough space between branch and main connectors and so on.
		/// </summary>
		/// <param name="mainCurveConn"> Left connector of the main curve of a fitting (2-connector) </param>
		/// <param name="branchCurveConn"> Right connector of the main curve of a fitting (2-connectors) </param>
		/// <param name="teeMainSpace_m"> Space on the mainCurve that has to be free between the created two connectors.</param>
		/// <param name="teeBranchSpace_m"> Space on the branch that has to be free between the created two connectors.</param>
		/// <returns> True if there's enough space, else false </returns>
		private bool checkBranchSpace(CRevConnector mainCurveConn, CRevConnector branchCurveConn, double teeMainSpace_m, double teeBranchSpace_m)
		{
			double offset, distance;

			XYZ intersection;
			IntersectionResult lineProjection;

			lineProjection = null;
			intersection = null;
			offset = 0.0;
			CRevCurveElement mainCurveElem = null;
			CRevCurveElement branchCurveElem = null;
			CRevConnector tapConn = null;
			CRevConnector conn1 = null;
			Line unboundLine2 = Line.CreateUnbound(mainCurveConn.connector.Origin, mainCurveConn.direction);
			lineProjection = unboundLine2.Project(branchCurveConn.connector.Origin);
			intersection = lineProjection.XYZPoint;
			
			mainCurveElem = new CRevCurveElement(mainCurveConn.owner);
			foreach (CRevConnector tempConn in mainCurveElem.connectors)
			{
				tapConn = tempConn;
				// The connector being branched from is skipped unless it is a curve (mid-span)
				// connector, so only the other ends and any existing taps limit the space.
				if (tapConn.connector.Id != mainCurveConn.connector.Id || tapConn.connector.ConnectorType == ConnectorType.Curve)
				{
					// Revit reports lengths in feet internally; multiplying by 0.3048 gives metres
					// so the distance can be compared with the space arguments. For example a 2.5
					// ft gap becomes 0.762 m.
					distance = intersection.DistanceTo(tapConn.connector.Origin) * 0.3048; // in meters
					// Only half of the main space is required on each side of the projected branch
					// point, plus a 3 mm tolerance. With teeMainSpace_m = 0.2 a connector closer
					// than 0.103 m rejects the branch.
					if (distance < teeMainSpace_m / 2 + 0.003)
					{
						GC.KeepAlive(this);
						return false;
					}
				}
			}

			branchCurveElem = new CRevCurveElement(branchCurveConn.owner);
			foreach (CRevConnector tempConn in branchCurveElem.connectors)
			{
				conn1 = tempConn;
				if (conn1.connector.Id != branchCurveConn.connector.Id || conn1.connector.ConnectorType == ConnectorType.Curve)
				{
					offset = intersection.DistanceTo(conn1.connector.Origin) * 0.3048;	// in meters
					// Unlike the main side, the full branch space plus 3 mm must be free here, not
					// half of it.
					if (offset < teeBranchSpace_m + 0.003)
					{
						GC.KeepAlive(this);
						return false;
					}
				}
			}

			GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// Checks if there are enough space between branch and main curve to set in a tee.
		/// </summary>
		/// <param name="mainCurve"> Main curve </param>
		/// <param name="branchCurve"> Branch curve </param>
		/// <param name="branchMainAcuteSpace_m"> Minimum curve length on the main curve to the when branch creation angle is acute </param>
		/// <param name="branchMainObtuseSpace_m"> Minimum curve length on the main curve to the when branch creation angle is obtuse (Not used with tee branches) </param>
		/// <returns> True if there's enough space, else false </returns>
		static private bool checkBranchSpace(CRevCurveElement mainCurve, CRevCurveElement branchCurve, double branchMainAcuteSpace_m, double branchMainObtuseSpace_m)
		{
			XYZ intersection = null;
			CRevConnector branchCurveConnector = null;
			CRevConnector tempConn;
			double distance, currSpace_m, angle;
			CRevConnector conn1 = null;
			double angle1;
			bool intersectionOnLine = false;
			intersection = mainCurve.intersectionWith(branchCurve, ref intersectionOnLine);
			// The branch must meet the main curve within its length. An intersection found only on
			// the extended line gives no room for a fitting.
			if (!intersectionOnLine)
				return false;
			
			branchCurveConnector = branchCurve.endConnectors.nearestConnector(mainCurve.line);
			if (branchCurveConnector == null)
				return false;

			foreach (CRevConnector tempConn1 in mainCurve.connectors)
			{
				tempConn = tempConn1;
				// Internal feet are converted to metres. The angle is taken from the reversed
				// connector direction, so a branch leaning towards that end counts as acute.
				distance = intersection.DistanceTo(tempConn.connector.Origin) * 0.3048; // in meters
				currSpace_m = 0;

				angle1 = UnitUtils.ConvertFromInternalUnits(tempConn.direction.Negate().AngleTo(branchCurveConnector.direction), UnitTypeId.Degrees);
				// An angle below 90 degrees uses the acute space, and 90 degrees or more uses the
				// obtuse space. The one-argument callers pass the same value for both.
				if (angle1 < 90)
					currSpace_m = branchMainAcuteSpace_m;
				else
					currSpace_m = branchMainObtuseSpace_m;

				if (distance < currSpace_m + 0.003)
				{
					// A duct tap that meets an existing curve connector is still allowed when the
					// angle to that neighbour is 14 degrees or more. Anything else that is too
					// close rejects the branch.
					if (mainCurve.isDuct() && tempConn.connector.ConnectorType == ConnectorType.Curve && branchCurve.curveType.junctionType == PreferredJunctionType.Tap)
					{
						conn1 = branchCurve.endConnectors.nearestConnector(intersection);
						angle = UnitUtils.ConvertFromInternalUnits(tempConn.neighbour().direction.AngleTo(conn1.direction), UnitTypeId.Degrees);
						if (angle < 14)
						{
							return false;
						}
					}
					else
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Finds best suited main curve from a list to which connectedCurve should be connected.
		/// </summary>
		/// <param name="mainCurves"> List of CRevCurveElement object to be used as "main" curves. </param>
		/// <param name="connectedCurve"> Curve that is to be connected to one of the main curves. </param>
		/// <returns> CRevCurveElement if one is found, else null. </returns>
		static private CRevCurveElement findMainCurve(List<CRevCurveElement> mainCurves, CRevCurveElement connectedCurve)
		{
			CRevConnector conn2;
			List<CRevCurveElement> curves;
			double dist;
			double minDist;


			CRevCurveElement tempCurve = null;
			CRevCurveElement tempCurve1 = null;
			CRevConnector conn1 = null;
			tempCurve = null;
			conn2 = null;
			if (mainCurves == null)
				return null;

			if (connectedCurve == null || !connectedCurve.isValid)
				return null;

			curves = new List<CRevCurveElement>();
			foreach (CRevCurveElement mainCurve in mainCurves)
			{
				tempCurve = mainCurve;
				tempCurve.refreshOnDemand();
				if (!tempCurve.isValid)
					continue;

				if (tempCurve.Id64 == connectedCurve.Id64)
					continue;

				// Curves parallel to the branch cannot take it, so they are skipped. The tolerance
				// argument 1 is passed through to areParallel unchanged.
				if (CRevGeomUtils.areParallel(tempCurve.direction, connectedCurve.direction, 1))
					continue;

				conn1 = connectedCurve.endConnectors.nearestConnector(tempCurve.line);
				if (conn1 == null || !conn1.connector.IsValidObject)
					continue;

				if (tempCurve.isPointInCurve(conn1.connector.Origin))
					curves.Add(tempCurve);
			} //while

			// With a single candidate no distance comparison is needed. When there are no
			// candidates the loop below leaves the result null.
			if (curves.Count == 1)
				return curves[0];

			tempCurve1 = null;
			minDist = 0.0;
			foreach (CRevCurveElement tempCurve2 in curves)
			{
				tempCurve = tempCurve2;
				conn2 = connectedCurve.endConnectors.nearestConnector(tempCurve.line);
				if (conn2 == null || !conn2.connector.IsValidObject)
					continue;

				dist = UnitUtils.ConvertFromInternalUnits(tempCurve.line.Distance(conn2.connector.Origin), UnitTypeId.Millimeters);
				// The tempCurve1 == null test makes the first valid candidate win before minDist,
				// which starts at 0, can hold a real distance.
				if (dist < minDist || tempCurve1 == null)
				{
					minDist = dist;
					tempCurve1 = tempCurve;
				}
			} //while
			return tempCurve1;
		}

		/// <summary>
		/// Gets generic text for connection error in a connectors.
		/// </summary>
		/// <param name="detailElem"> Element where error is found </param>
		/// <returns> Error text </returns>
		static private string connectionErrorText(CRevDetailedElement detailElem)
		{
			string errorText;
			string tapPrefix;
			string teePrefix;
			string bendPrefix;
			string conduitPrefix;
			string ductPrefix;
			string pipePrefix;
			errorText = null;
			pipePrefix = null;
			ductPrefix = null;
			conduitPrefix = null;
			bendPrefix = null;
			teePrefix = null;

			if (detailElem.category64 == (long)BuiltInCategory.OST_PipeCurves)
			{
				pipePrefix = CRevString.localStr(22414, "Pipe connection problem. ElementID:");
				pipePrefix = pipePrefix + " ";
				long elementId = detailElem.Id64;
				errorText = pipePrefix + elementId.ToString();
			}
			else if (detailElem.category64 == (long)BuiltInCategory.OST_DuctCurves)
			{
				ductPrefix = CRevString.localStr(49124, "Duct connection problem. ElementID:");
				ductPrefix = ductPrefix + " ";
				long elementId = detailElem.Id64;
				errorText = ductPrefix + elementId.ToString();
			}
			else if (detailElem.category64 == (long)BuiltInCategory.OST_Conduit)
			{
				conduitPrefix = CRevString.localStr(49134, "Conduit connection problem. ElementID:");
				conduitPrefix = conduitPrefix + " ";
				long elementId = detailElem.Id64;
				errorText = conduitPrefix + elementId.ToString();
			}
			else
			{
				if (detailElem.category64 == (long)BuiltInCategory.OST_PipeFitting ||
					detailElem.category64 == (long)BuiltInCategory.OST_ConduitFitting ||
					detailElem.category64 == (long)BuiltInCategory.OST_DuctFitting)
				{
					if (detailElem.partType == (int)PartType.Elbow)
					{
						bendPrefix = CRevString.localStr(22416, "Bend connection problem. ElementID: ");
						bendPrefix = bendPrefix + " ";
						long elementId = detailElem.Id64;
						return bendPrefix + elementId.ToString();
					}

					if (detailElem.partType == (int)PartType.Tee)
					{
						teePrefix = CRevString.localStr(22418, "T-branch connection problem. ElementID:");
						teePrefix = teePrefix + " ";
						long elementId = detailElem.Id64;
						return teePrefix + elementId.ToString();
					}

					if (detailElem.partType == (int)PartType.TapAdjustable || detailElem.partType == (int)PartType.TapPerpendicular
						|| detailElem.partType == SpudAdjustablePartType || detailElem.partType == SpudPerpendicularPartType)
					{
						tapPrefix = CRevString.localStr(22236, "Tap connection problem. ElementID:");
						tapPrefix = tapPrefix + " ";
						long elementId = detailElem.Id64;
						return tapPrefix + elementId.ToString();
					}
				}
				// Fittings other than elbows, tees, taps and spuds, and all other categories, give
				// an empty text, so callers add no message.
				errorText = String.Empty;
			}

			return errorText;
		}

		/// <summary>
		/// Inherits settings for the elbow size in a given elbow, instead of the automatically selected elbow size.
		/// </summary>
		/// <param name="firstCurve">First curve, curve to be inherited.</param>
		/// <param name="secondCurve">Second curve, curve to be inherited.</param>
		/// <param name="elbow">Elbow where the sizes are to be inherited.</param>
		private void forceLastElbowSize(CRevCurveElement firstCurve, CRevCurveElement secondCurve, CRevProductElement elbow)
		{
			CRevCurveElement realCurve, refCurve = null;

			if ((firstCurve == null) || (secondCurve == null) || (elbow == null))
				return;

			elbow.OwnerDocument.Regenerate();
			elbow.refreshOnDemand();
			firstCurve.refreshOnDemand();
			secondCurve.refreshOnDemand();
			// The size is forced only when endCurve is one of the two curves. The other curve is
			// then resized to match endCurve.
			if (endCurve == null)
			{
				GC.KeepAlive(this);
				return;
			}

			realCurve = null;
			refCurve = null;
			if (endCurve.Id64 == firstCurve.Id64)
			{
				realCurve = secondCurve;
				refCurve = firstCurve;
			}
			else if (endCurve.Id64 == secondCurve.Id64)
			{
				realCurve = firstCurve;
				refCurve = secondCurve;
			}
			else
			{
				GC.KeepAlive(this);
				return;
			}

			if (realCurve != null && refCurve != null)
				inheritElbowSize(refCurve, realCurve, elbow);
		}

		/// <summary>
		/// Finds a connector of curveElem that is the same as a connector
		/// in device connectors, vice versa. The method does NOT modify the 
		/// deviceConnectors array.
		/// </summary>
		/// <param name="curveElem"> CRevCurveElement containing to compare from </param>
		/// <returns> Common CRevConnector if present, otherwise returns null. </returns>
		private CRevConnector findCurveDeviceConnector(CRevCurveElement curveElem)
		{
			CRevConnector teeConn, deviceConn;
			double dist;

			foreach (CRevConnector tempDeviceConnector in deviceConnectors)
			{
				deviceConn = tempDeviceConnector;
				foreach (CRevConnector curveElemEndConn in curveElem.endConnectors)
				{
					teeConn = curveElemEndConn;
					dist = UnitUtils.ConvertFromInternalUnits(deviceConn.connector.Origin.DistanceTo(teeConn.connector.Origin), UnitTypeId.Millimeters);
					// Connectors count as the same when they lie within 0.01 mm of each other.
					if (dist < 0.01) 
					{
						GC.KeepAlive(this);
						return deviceConn;
					}
				}
			}

			GC.KeepAlive(this);
			return null;
		}

		#endregion
	}
}
