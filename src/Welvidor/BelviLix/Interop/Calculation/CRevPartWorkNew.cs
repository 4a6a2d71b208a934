/*
 * Provides the shared base for calculation-network workers that map Revit MEP elements to a native
 * calculation model. Derived classes build, size, balance and report the network through the
 * abstract members, while this part supplies the common services. An id mapping links Revit
 * elements and levels to calculation ids, and documents are matched by a hash-based id. A native
 * project pointer is freed on Dispose or finalization. Report-window events roll back and restart
 * a transaction group so highlight colours are reapplied without being committed, and helpers
 * reconnect connectors, fix zero-length curves and recreate taps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Media3D;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Ionic.Zip;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Document;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Common.Geometry;

namespace Welvidor.BelviLix.Interop.Calculation
{
	public abstract partial class CRevPartWorkNew : CRevNetworkNew, IDisposable
	{
		/// <summary>
		/// Runs once per process, so every instance shares one randomly generated warning id
		/// string.
		/// </summary>
		static CRevPartWorkNew()
		{
			Guid guid = Guid.NewGuid();
			sm_warningVmId = guid.ToString();
		}
		/// <summary>
		/// The finalizer takes only the unmanaged path, which frees the native project pointer;
		/// Dispose() suppresses the finalizer so that release is not repeated.
		/// </summary>
		~CRevPartWorkNew()
		{
			Dispose(false);
			GC.KeepAlive(this);
		}
		public abstract bool balance();

		public abstract NetworkStatesNew createCalculationNetwork();

		public abstract bool resize(Document doc);

		public abstract bool showFatalErrors();

		public abstract bool showNetworkResults(UIApplication uiApp, int resultType, bool hlightIndexRoute, bool warningsOnly);

		public abstract bool updateNodeNumbers(Document doc);

		/// <summary>
		/// Starts with state NetworkOk, an empty connector-to-node link table and link ids counting
		/// from 1; the id mapping is built around this instance.
		/// </summary>
		public CRevPartWorkNew(Document doc, CRevNetworkNew obj) : base(obj)
		{
			m_primaryDocument = doc;
			m_networkState = NetworkStatesNew.NetworkOk;
			m_sizingMethodMissing = false;
			m_elemIdManager = new CRevCalculationIdMapping(this);
			m_connNodeLinks = new Dictionary<long, long>();
			m_nextLinkId = 1L;
			m_fittingFetcher = new CRevFittingSymbolFetcher();
			m_sizingMethodMissing = false;
			useAssignedMethodsForSegments = false;
			isWholeCalcNetwork = true;
		}

		private void disposeManaged()
		{
			releaseVirtualQb();
		}

		/// <summary>
		/// Frees the native object only when the pointer is set; both Dispose paths and the
		/// finalizer end here.
		/// </summary>
		private unsafe void releaseVirtualQb()
		{
			bool flag = m_virtualQb != null;
			if (flag)
			{
				Module1.deleteProjectQb(m_virtualQb, 1u);
			}
			GC.KeepAlive(this);
		}

		public int sizingMethodId { get; set; }

		public NetworkStatesNew networkState
		{
			get
			{
				NetworkStatesNew result = m_networkState;
				return result;
			}
		}

		protected unsafe CMrvProjectQb* m_virtualQb;

		protected unsafe CMrvProject* m_virtualProject;

		/// <summary>
		/// Returns the first element in revElements that is still valid in Revit and is a curve or
		/// fitting, or null when none qualifies.
		/// </summary>
		public CRevDetailedElement firstValidPart
		{
			get
			{
				CRevDetailedElement result = null;
				foreach (CRevDetailedElement crevDetailedElement in revElements)
				{
					result = crevDetailedElement;
					if (result.element.IsValidObject)
					{
						BuiltInCategory builtInCategory;
						// Reading category64 can throw InvalidObjectException for an element that
						// is no longer valid; such elements are skipped rather than returned.
						try
						{
							builtInCategory = (BuiltInCategory)result.category64;
						}
						catch (InvalidObjectException)
						{
							continue;
						}
						if (result.isCurve() || result.isFitting())
						{
							GC.KeepAlive(this);
							return result;
						}
					}
				}
				result = null;
				return result;
			}
		}

		public bool calcThisProjectOnly { get; set; }

		public bool calcInsideGroups { get; set; }

		public bool useAssignedMethodsForSegments { get; set; }

		public CRevCalculationIdMapping idManager
		{
			get
			{
				CRevCalculationIdMapping result = m_elemIdManager;
				return result;
			}
		}

		public bool isWholeCalcNetwork { get; set; }

		/// <summary>
		/// Checks curves, fittings and accessories one by one and stops at the first inconsistency,
		/// setting networkState to InconsistentSystems and showing that element; other element
		/// kinds are ignored.
		/// </summary>
		public void checkSystemConsistency()
		{
			CRevDetailedElement crevDetailedElement = null;
			CRevCurveElement crevCurveElement = null;
			CRevConnectorSet neighbourConnectors = null;
			CRevConnectorSet ownConnectors = null;
			List<MEPSystem> neighbourSystems = null;
			List<MEPSystem> ownSystems = null;
			string message = null;
			foreach (CRevDetailedElement crevDetailedElement2 in revElements)
			{
				crevDetailedElement = crevDetailedElement2;
				bool skipElement = !crevDetailedElement.isCurve() && !crevDetailedElement.isFitting() && !crevDetailedElement.isAccessory();
				if (!skipElement)
				{
					// Electrical connectors are left out, so only non-electrical systems are
					// compared.
					ownConnectors = new CRevConnectorSet(crevDetailedElement.endConnectors.connectorsExcludingDomain(Domain.DomainElectrical));
					neighbourConnectors = new CRevConnectorSet(crevDetailedElement.endNeighbours.connectorsExcludingDomain(Domain.DomainElectrical));
					bool isCurve = crevDetailedElement.isCurve();
					if (isCurve)
					{
						crevCurveElement = (CRevCurveElement)crevDetailedElement;
						ownConnectors.addConnectors(crevCurveElement.curveConnectors);
						neighbourConnectors.addConnectors(crevCurveElement.curveNeighbours);
					}
					ownSystems = ownConnectors.mepSystems;
					neighbourSystems = neighbourConnectors.mepSystems;
					bool inconsistent = false;
					// Both the element's own connectors and its neighbours must belong to exactly
					// one system; two systems on one side, or none, counts as inconsistent.
					bool notSingleSystem = ownSystems.Count != 1 || neighbourSystems.Count != 1;
					if (notSingleSystem)
					{
						inconsistent = true;
					}
					// Indexing [0] is reached only after the count check has shown each list holds
					// one entry. Example: own connectors in system A and neighbours in system B
					// mark the element.
					bool differentSystems = !inconsistent && ownSystems[0].Id != neighbourSystems[0].Id;
					if (differentSystems)
					{
						inconsistent = true;
					}
					bool reportInconsistency = inconsistent;
					if (reportInconsistency)
					{
						m_networkState = NetworkStatesNew.InconsistentSystems;
						message = CRevString.localStr(22628, "System inconsistency found. Please, check the systems of the network.");
						CRevUtil.showElementError(crevDetailedElement.OwnerDocument, crevDetailedElement.element.Id, message);
						break;
					}
				}
			}
			GC.KeepAlive(this);
		}

		public void setRange(mrvNetwork.calculationRange range)
		{
			m_range = range;
		}

		public unsafe mrvNetwork.calculationRange range()
		{
			mrvNetwork.calculationRange range = m_range;
			return range;
		}

		/// <summary>
		/// Returns false only when the user cancels the warning; the dialog appears only if a
		/// segment lacked a sizing method, assigned segment methods are in use, and the user has
		/// not suppressed it.
		/// </summary>
		public bool showSizingMethodInfo()
		{
			bool proceed = false;
			string caption = null;
			string message = null;
			message = null;
			proceed = true;
			bool showWarning = m_sizingMethodMissing && useAssignedMethodsForSegments && sm_showWarning;
			if (showWarning)
			{
				caption = CRevString.localStr(22662, "Sizing warning");
				message = CRevString.localStr(22664, "Sizing methods have not been properly assigned to all or parts of the duct or pipe segments.");
				message += "\n";
				message += CRevString.localStr(22666, "The sizing will continue, but the selected sizing method will be used where no sizing method have been assigned to the duct or pipe segments. Continue?");
				bool dontShowAgain = false;
				proceed = MessageBoxWindow.ShowWithCheckBoxAndCancel(message, caption, MessageBoxImage.None, out dontShowAgain);
				bool continued = proceed;
				// The suppression choice goes into the static flag, so it applies to every
				// instance for the rest of the process, and it is only saved when the user
				// continues.
				if (continued)
				{
					sm_showWarning = !dontShowAgain;
				}
			}
			GC.KeepAlive(this);
			return proceed;
		}

		public bool disconnectFaultyPartsFromDoc(Document doc, CRevOperationResult result)
		{
			CRevDetailedElement crevDetailedElement = null;
			// Regenerating first brings connector positions and links up to date before each
			// element of this document is checked; the method reports true whatever the checks
			// find.
			doc.Regenerate();
			foreach (CRevDetailedElement crevDetailedElement2 in elemsOfDocument(doc))
			{
				crevDetailedElement = crevDetailedElement2;
				checkFaultyCurve(crevDetailedElement, result);
			}
			GC.KeepAlive(this);
			return true;
		}

		public void showElement(UIDocument uiDoc, ElementId id)
		{
			// Zooms only for a non-null id that is not InvalidElementId; other ids are ignored
			// silently.
			bool validId = id != null;
			if (validId)
			{
				validId = (id != ElementId.InvalidElementId);
			}
			bool zoomToElement = validId;
			if (zoomToElement)
			{
				CRevZoomManager.showElements(uiDoc, id, true);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Only curves and three specific categories are considered; for those, the flag bit is
		/// ORed into calcFlags when isSizeLockedByObjectStatus reports true, and other bits are
		/// left as they were.
		/// </summary>
		public void setSizeLockByObjectStatus(CRevDetailedElement element, ref int calcFlags)
		{
			bool canLock = element.isCurve() || element.category64 == -2008010L || element.category64 == -2008016L || element.category64 == -2008055L;
			if (canLock)
			{
				bool lockedByStatus = isSizeLockedByObjectStatus(element);
				if (lockedByStatus)
				{
					calcFlags |= 16777216;
				}
			}
		}

		public void setSizeLockByGroups(CRevDetailedElement element, ref int calcFlags)
		{
		}

		public bool reconnectConnectors(Document doc, Domain domain)
		{
			CRevConnectorManager crevConnectorManager = null;
			crevConnectorManager = new CRevConnectorManager(doc);
			bool result = crevConnectorManager.reconnectConnectors(domain, elemsOfDocument(doc));
			GC.KeepAlive(this);
			return result;
		}

		public virtual bool doConversions(CRevOperationResult result)
		{
			bool result2 = false;
			return result2;
		}

		/// <summary>
		/// The base replacement runs first; then the calculation id found for detElem is remapped
		/// to detElem, and the result of that update is returned.
		/// </summary>
		public override bool replacePart(ObjectId id, CRevDetailedElement detElem)
		{
			base.replacePart(id, detElem);
			bool result;
			long calculationId = m_elemIdManager.Mapping(detElem);
			bool updated = m_elemIdManager.updateMapping(calculationId, detElem);
			GC.KeepAlive(this);
			result = updated;
			return result;
		}

		public long calcIdForLevel(Element Level)
		{
			long result = m_elemIdManager.Mapping(Level);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Document ids come from Document.GetHashCode, with 0 standing for a null element or
		/// document, so two null inputs compare as the same document in hasSameDocId.
		/// </summary>
		public static int docId(CRevElement elem)
		{
			int result = docId(elem.element);
			return result;
		}

		public static int docId(Element elem)
		{
			int result = 0;
			bool hasElement = elem != null;
			if (hasElement)
			{
				result = docId(elem.Document);
			}
			return result;
		}

		public static int docId(Document doc)
		{
			int result = 0;
			bool hasDocument = doc != null;
			if (hasDocument)
			{
				result = doc.GetHashCode();
			}
			return result;
		}

		public static bool hasSameDocId(Element elem1, Element elem2)
		{
			bool result = docId(elem1) == docId(elem2);
			return result;
		}

		/// <summary>
		/// Linear search over m_documentRange comparing hash-based ids; returns null when no
		/// document in the range matches.
		/// </summary>
		public Document getDocument(int docId)
		{
			Document document = null;
			foreach (Document value in m_documentRange)
			{
				document = value;
				bool idMatches = CRevPartWorkNew.docId(document) == docId;
				if (idMatches)
				{
					GC.KeepAlive(this);
					return document;
				}
			}
			GC.KeepAlive(this);
			document = null;
			return document;
		}

		/// <summary>
		/// Rolls back any started highlight transaction group before the report window changes the
		/// project.
		/// </summary>
		public void projectChangingByReportWindow(object sender, Document e)
		{
			endTransactionGroups();
		}

		/// <summary>
		/// Any previous group is rolled back and disposed, then a new group across documentRange is
		/// started and highlights are reapplied inside it, so the colours stay uncommitted until
		/// endTransactionGroups rolls them back.
		/// </summary>
		public void projectChangedByReportWindow(object sender, EventArgs e)
		{
			endTransactionGroups();
			m_trGroup = new MultiTransactionGroup(documentRange, "Higlight colors");
			m_trGroup.Start();
			applyElementHighlights();
		}

		/// <summary>
		/// Each call creates a new progress bar running from 0 to endCount in steps of 1;
		/// stepProgressBar and stopProgressBar act only while it is started.
		/// </summary>
		public void startProgressBar(string header, int endCount)
		{
			string operation = null;
			m_progressBar = new CRevThreadedProgressBar();
			operation = CRevString.localStr(22210, "Updating the project, please wait... ");
			m_progressBar.start(0, endCount, 1, header, operation, false);
			GC.KeepAlive(this);
		}

		public void stopProgressBar()
		{
			bool isRunning = m_progressBar != null;
			if (isRunning)
			{
				isRunning = m_progressBar.isStarted();
			}
			bool stopBar = isRunning;
			if (stopBar)
			{
				m_progressBar.stop();
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Loads this network's elements into the primary document's virtual data, marks the
		/// network as partial, points the worker at that virtual project, and then lets the derived
		/// class build the calculation network.
		/// </summary>
		public virtual unsafe NetworkStatesNew initNonCalculationNetwork(CRevDetailedElement elem)
		{
			CRevDocument crevDocument = null;
			crevDocument = CRevDocument.get(m_primaryDocument);
			crevDocument.virtualData.initElements(elements);
			isWholeCalcNetwork = false;
			setVirtualProject(crevDocument.virtualData.project);
			GC.KeepAlive(this);
			NetworkStatesNew result = createCalculationNetwork();
			return result;
		}

		public virtual bool updateErrorsAndWarnings(bool skipVentilSizing)
		{
			bool result = true;
			return result;
		}

		/// <summary>
		/// Resolves the native part's calculation id back to an element in doc and forwards both to
		/// the element overload; a null part does nothing.
		/// </summary>
		protected unsafe void updateErrorsAndWarnigs(Document doc, CMrvXwp* xwp)
		{
			CRevDetailedElement crevDetailedElement = null;
			bool hasPart = xwp != null;
			if (hasPart)
			{
				crevDetailedElement = m_elemIdManager.Element(xwp->m_calcId, doc);
				updateErrorsAndWarnigs(crevDetailedElement, xwp);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Convenience overload that discards the reducer-not-found flag.
		/// </summary>
		public static bool connectWithTransition(CRevDetailedElement elem1, CRevConnector conn1, CRevDetailedElement elem2, CRevConnector conn2, ref CRevProductElement createdReducer, CRevOperationResult results)
		{
			bool result;
			bool reducerTypeNotFound = false;
			result = connectWithTransition(elem1, conn1, elem2, conn2, ref createdReducer, results, ref reducerTypeNotFound);
			return result;
		}

		/// <summary>
		/// Convenience overload that passes no operation result object.
		/// </summary>
		public static bool connectWithTransition(CRevDetailedElement elem1, CRevConnector conn1, CRevDetailedElement elem2, CRevConnector conn2, ref CRevProductElement createdReducer, ref bool reducerTypeNotFound)
		{
			bool result = connectWithTransition(elem1, conn1, elem2, conn2, ref createdReducer, null, ref reducerTypeNotFound);
			return result;
		}

		/// <summary>
		/// Detaches the curve from the first valid neighbour that is not a tap and pulls the freed
		/// end back, returning the neighbour's owner, or null when nothing was disconnected.
		/// </summary>
		protected static Element fixZeroLengthCurve(MEPCurve curve)
		{
			Element element = null;
			CRevConnector disconnectedConnector = null;
			XYZ neighbourDirection = null;
			using (CRevConnectorSet crevConnectorSet = new CRevConnectorSet(curve.ConnectorManager.Connectors))
			{
				foreach (object obj in crevConnectorSet)
				{
					CRevConnector ownConnector = (CRevConnector)obj;
					CRevConnector neighbourConnector = ownConnector.neighbour();
					if (neighbourConnector == null || !neighbourConnector.isValid)
					{
						continue;
					}
					// The bool conversion is checked before a detailed element is built, so the
					// tap test runs only for a usable neighbour.
					bool notTap = (bool)neighbourConnector;
					if (notTap)
					{
						using (CRevDetailedElement crevDetailedElement = new CRevDetailedElement(neighbourConnector.owner))
						{
							notTap = !crevDetailedElement.isTap();
						}
					}
					if (notTap)
					{
						try
						{
							neighbourDirection = neighbourConnector.direction;
							ownConnector.connector.DisconnectFrom(neighbourConnector.connector);
							element = neighbourConnector.owner;
							disconnectedConnector = ownConnector;
							break;
						}
						catch (Autodesk.Revit.Exceptions.InvalidOperationException)
						{
							// A failed disconnect clears the saved direction, and the loop moves
							// on to the next connector.
							neighbourDirection = null;
						}
					}
				}
				bool canPullBack = (bool)disconnectedConnector && neighbourDirection != null;
				if (canPullBack)
				{
					// Moves the disconnected end against the neighbour's direction by 3 mm
					// converted to internal units, about 0.0098 ft.
					XYZ xyz = CRevGeomUtils.move(disconnectedConnector.connector.Origin, neighbourDirection.Negate(), UnitUtils.ConvertToInternalUnits(3.0, UnitTypeId.Millimeters));
					disconnectedConnector.moveTo(xyz);
				}
			}
			return element;
		}

		/// <summary>
		/// Recreates a tap from saved data and returns it, or null when the curves are missing,
		/// invalid or no round curve can supply a type.
		/// </summary>
		protected CRevProductElement createTap(CRevTapCurveDataNew curveData)
		{
			CRevCurveElement mainCurve = null;
			CRevDetailedElement branchElement = null;
			Element element = null;
			CRevProductElement result = null;
			CRevCurveElement roundCurve = null;
			CRevCurveElement branchCurve = null;
			Document document = null;
			CRevConnector crevConnector = null;
			document = curveData.typeElement.Document;
			element = document.GetElement(curveData.mainCurveId);
			bool mainExists = element != null;
			if (mainExists)
			{
				mainCurve = new CRevCurveElement(document, curveData.mainCurveId);
			}
			branchElement = null;
			element = document.GetElement(curveData.branchCurveId);
			bool branchExists = element != null;
			if (branchExists)
			{
				branchElement = CRevElementFactory.instance.createDetailedElement(element);
			}
			result = null;
			bool flag3 = (bool)branchElement;
			if (flag3)
			{
				flag3 = branchElement.isCurve();
			}
			bool flag4 = flag3;
			// Curve branch: both curves must exist and be valid; an opposite-direction
			// modification on the branch is fixed first, and validity is checked again because
			// that fix edits the branch.
			if (flag4)
			{
				branchCurve = (CRevCurveElement)branchElement;
				bool bothValid = (bool)mainCurve;
				if (bothValid)
				{
					bothValid = (bool)branchCurve;
					if (bothValid)
					{
						bothValid = mainCurve.isValid;
						if (bothValid)
						{
							bothValid = branchCurve.isValid;
						}
					}
				}
				bool validAfterFix = bothValid;
				if (validAfterFix)
				{
					bool hasModifiedOppositeDirection = branchCurve.hasModifiedOppositeDirection;
					if (hasModifiedOppositeDirection)
					{
						branchCurve.fixModifiedOppositeDirection();
					}
					validAfterFix = mainCurve.isValid;
					if (validAfterFix)
					{
						validAfterFix = branchCurve.isValid;
					}
					bool flag7 = validAfterFix;
					if (flag7)
					{
						result = mainCurve.connectWithTap(branchCurve, (FamilySymbol)curveData.typeElement, curveData.handOrientation, curveData.facingOrientation);
					}
				}
			}
			else
			{
				flag3 = (bool)branchElement;
				if (flag3)
				{
					flag3 = (bool)mainCurve;
					if (flag3)
					{
						flag3 = mainCurve.isValid;
						if (flag3)
						{
							flag3 = branchElement.isValid;
						}
					}
				}
				bool flag8 = flag3;
				if (flag8)
				{
					// Non-curve branch: only a round first end connector is handled, and the curve
					// type is taken from a round curve next to the branch, or else from the main
					// curve if it is round.
					bool firstConnectorRound = branchElement.endConnectors.connectorAt(0).isRound();
					if (firstConnectorRound)
					{
						roundCurve = null;
						foreach (object obj in branchElement.endConnectors)
						{
							crevConnector = (CRevConnector)obj;
							roundCurve = CRevCurveElement.neighbourCurve(crevConnector);
							bool isRoundNeighbour = (bool)roundCurve;
							if (isRoundNeighbour)
							{
								isRoundNeighbour = roundCurve.isRound();
							}
							bool foundRound = isRoundNeighbour;
							if (foundRound)
							{
								break;
							}
							roundCurve = null;
						}
						bool useMainCurve = roundCurve == null && mainCurve.isRound();
						if (useMainCurve)
						{
							roundCurve = mainCurve;
						}
						bool noRoundCurve = roundCurve == null;
						// With no round curve to take a type from, no tap is made and null is
						// returned.
						if (noRoundCurve)
						{
							GC.KeepAlive(this);
							return null;
						}
						result = mainCurve.connectWithTap(roundCurve.curveType.curveType, branchElement, (FamilySymbol)curveData.typeElement, curveData.handOrientation, curveData.facingOrientation);
					}
				}
			}
			// Copies the saved lock value onto the new tap only when it is positive and the tap is
			// of one specific category.
			bool copySizeLock = curveData.isProductLocked > 0;
			if (copySizeLock)
			{
				copySizeLock = (bool)result;
				if (copySizeLock)
				{
					copySizeLock = (result.category64 == -2008010L);
				}
			}
			bool applySizeLock = copySizeLock;
			if (applySizeLock)
			{
				result.Parameters.setValue<int>(CSharedParamId.SP_SIZELOCK_KEY, curveData.isProductLocked);
			}
			GC.KeepAlive(this);
			return result;
		}

		protected virtual void applyElementHighlights()
		{
		}

		/// <summary>
		/// True only when the element has a group id that resolves to a Group whose member ids
		/// contain the element; null, invalid or ungrouped elements give false.
		/// </summary>
		protected bool isElementInsideGroup(Element element)
		{
			bool result;
			bool flag = element == null || element.Id == ElementId.InvalidElementId;
			if (flag)
			{
				GC.KeepAlive(this);
				result = false;
			}
			else
			{
				ElementId groupId = element.GroupId;
				flag = (groupId == null || groupId == ElementId.InvalidElementId);
				if (flag)
				{
					GC.KeepAlive(this);
					result = false;
				}
				else
				{
					Group group = element.Document.GetElement(groupId) as Group;
					flag = (group == null);
					if (flag)
					{
						GC.KeepAlive(this);
						result = false;
					}
					else
					{
						IList<ElementId> memberIds = group.GetMemberIds();
						flag = memberIds.Contains(element.Id);
						if (flag)
						{
							GC.KeepAlive(this);
							result = true;
						}
						else
						{
							result = false;
						}
					}
				}
			}
			return result;
		}

		protected bool isSizeLockedByGroups(CRevDetailedElement element)
		{
			bool result = false;
			return result;
		}

		protected long levelCalcId(ElementId LevelId, Document doc)
		{
			long result = m_elemIdManager.Mapping(LevelId, doc);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Curves take their level from ReferenceLevel and other elements from LevelId; returns 0
		/// when the element is null, no longer valid or has no level.
		/// </summary>
		protected long levelCalcId(CRevDetailedElement elem)
		{
			ElementId elementId = null;
			long result = 0L;
			MEPCurve mepcurve = null;
			result = 0L;
			bool flag = (bool)elem;
			if (flag)
			{
				flag = elem.element.IsValidObject;
			}
			bool flag2 = flag;
			if (flag2)
			{
				elementId = ElementId.InvalidElementId;
				flag2 = elem.isCurve();
				if (flag2)
				{
					mepcurve = (MEPCurve)elem.element;
					elementId = mepcurve.ReferenceLevel.Id;
				}
				else
				{
					elementId = elem.element.LevelId;
				}
				bool flag3 = elementId != ElementId.InvalidElementId;
				if (flag3)
				{
					result = levelCalcId(elementId, elem.OwnerDocument);
				}
			}
			GC.KeepAlive(this);
			return result;
		}

		protected void stepProgressBar()
		{
			bool flag = m_progressBar != null;
			if (flag)
			{
				flag = m_progressBar.isStarted();
			}
			bool flag2 = flag;
			if (flag2)
			{
				m_progressBar.step();
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Rolls back a started group, so highlight changes inside it are discarded, then disposes
		/// it and clears the field so a new one can be started.
		/// </summary>
		protected void endTransactionGroups()
		{
			bool flag = m_trGroup != null;
			if (flag)
			{
				bool flag2 = m_trGroup.HasStarted();
				if (flag2)
				{
					m_trGroup.RollBack();
				}
				MultiTransactionGroup trGroup = m_trGroup;
				if (trGroup != null)
				{
					((IDisposable)trGroup).Dispose();
				}
				m_trGroup = null;
			}
		}

		/// <summary>
		/// Stores elem's 64-bit id in the native part's m_revitId; does nothing when either the
		/// part pointer or the element is missing.
		/// </summary>
		protected unsafe static void setRevitElemId(CRevDetailedElement elem, CMrvXwp* netPart)
		{
			bool flag = netPart != null && (bool)elem;
			if (flag)
			{
				netPart->m_revitId = elem.Id64;
			}
		}

		/// <summary>
		/// True when called from Dispose() and false from the finalizer; both branches release the
		/// native project object.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				disposeManaged();
			}
			else
			{
				releaseVirtualQb();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}

		protected NetworkStatesNew m_networkState;

		protected Document m_primaryDocument;

		protected mrvNetwork.calculationRange m_range;

		protected bool m_sizingMethodMissing;

		protected unsafe CMrvPressureDropOptions* m_pressureDropOptions;

		protected static bool sm_showWarning = true;

		protected static string sm_warningVmId;

		protected CRevCalculationIdMapping m_elemIdManager;

		protected Dictionary<long, long> m_connNodeLinks;

		protected long m_nextLinkId;

		protected CRevFittingSymbolFetcher m_fittingFetcher;

		protected CRevThreadedProgressBar m_progressBar;

		protected CRevNetworkResultOptions m_resultOptions;

		protected MultiTransactionGroup m_trGroup;
	}
}
