/*
 * Reacts to new curve elements of one configured family: ducts, pipes, cable trays or conduits,
 * together with their fittings. registerUpdater adds an element-addition trigger for that category
 * with a filter that takes either the curve categories or the matching fitting category.
 * addParameterBindings binds shared project parameters to the curves, fittings, accessories and
 * insulations in one transaction. isCurveAddedByRevitSplit reads the tees and crosses found among
 * lastAddedElementIds to judge a target curve, so that list must hold the latest additions first.
 * Electrical classification state exists only for conduit and cable tray updaters created with the
 * classification flag.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Linq;
using System.Windows;
using IDocument = Autodesk.Revit.DB.Document;

namespace Welvidor.BelviLix
{
   /// <summary>
   /// One instance serves one category family, chosen by the constructor category; flex duct and
   /// flex pipe are handled like their rigid counterparts wherever the code switches on m_category.
   /// </summary>
   public class CRevCurveUpdater : CRevUpdater
   {
      /// <summary>
      /// Raised only through raise_newCurveDetected.
      /// </summary>
      public event EventHandler newCurveDetected;
      public string insulationSerie { get; set; }
      public bool diameterLockSize { get; set; }
      public bool widthLockSize { get; set; }
      public bool heightLockSize { get; set; }
      public bool lockProduct { get; set; }
      public string systemName { get; set; }
      public string systemCode { get; set; }
      public string installationCode { get; set; }
      public string installationDescriptionCode { get; set; }
      public string statusCode { get; set; }
      public string statusDescriptionCode { get; set; }
      public string sizingMethod { get; set; }
      /// <summary>
      /// The lastAdded* properties and referenceCurve are plain state with no logic here; only
      /// lastAddedElementIds is read by the methods in this class.
      /// </summary>
      public ElementId lastAddedCurveWithOpenConns { get; set; }
      public ElementId lastAddedHorizontalCurve { get; set; }
      public BuiltInCategory lastAddedCurveCategory { get; set; }
      /// <summary>
      /// Read by isCurveAddedByRevitSplit and findLastCreatedBranches; ids that no longer resolve
      /// in m_document are skipped there, so stale entries do no harm.
      /// </summary>
      public List<ElementId> lastAddedElementIds { get; set; }
      public Element referenceCurve { get; set; }
      public string temporaryCreatedElementId { get; set; }
      /// <summary>
      /// Wraps m_category, so setting it after registration changes how addParameterBindings and
      /// the split checks behave, but not the trigger filter already registered.
      /// </summary>
      public BuiltInCategory curveCategory { get { return m_category; } set { m_category = value; } }
      /// <summary>
      /// Stays null unless the constructor enabled electrical classification for conduit or cable
      /// tray; every classification method checks for null and then returns false.
      /// </summary>
      protected CRevSystemClassificationData sysClassifData { get; set; }
      private BuiltInCategory m_category;
      // ########################################################################
      public CRevCurveUpdater(BuiltInCategory category, UpdaterId updaterId, bool useElecSystemClassification)
         : base(updaterId)
      {
         // Stays false until every assignment below has succeeded, so the finally block can
         // dispose a half-built instance when an exception escapes.
         bool loaded = false;
         try
         {
            m_category = category;
            lastAddedElementIds = new List<ElementId>();
            lastAddedCurveCategory = BuiltInCategory.INVALID;

            // The electrical classification flag is ignored for duct and pipe categories. For
            // example, (OST_DuctCurves, updaterId, true) still leaves sysClassifData null.
            if (useElecSystemClassification && (m_category == BuiltInCategory.OST_Conduit ||
                                                m_category == BuiltInCategory.OST_CableTray))
               sysClassifData = new CRevSystemClassificationData();
            else
               sysClassifData = null;

            loaded = true;
         }
         finally
         {
            // Disposes only on the failure path; the exception itself still propagates to the
            // caller.
            if (!loaded)
               Dispose(true);
         }
      }
      // ########################################################################
      protected void raise_newCurveDetected(object value0, EventArgs value1) { var handler = newCurveDetected; if (handler != null) handler(value0, value1); }
      // ########################################################################
      public override void registerUpdater(IDocument doc)
      {
         // Registering a second time would add a duplicate trigger, so an already registered id
         // returns without touching the registry or the base class.
         if (UpdaterRegistry.IsUpdaterRegistered(m_updaterId))
         {
            // GC.KeepAlive(this) keeps this instance reachable until this point on each exit path;
            // the same call recurs throughout the class.
            GC.KeepAlive(this);
            return;
         }

         // The base registration comes before AddTrigger, because a trigger can only be attached
         // to an updater id that is already registered.
         base.registerUpdater(doc);

         // Stays null when m_category matches none of the four branches below.
         ElementFilter filter = null;

         // Rigid and flex variants share one filter, so a duct updater also fires for flex ducts,
         // and the same holds for pipes.
         if (m_category == BuiltInCategory.OST_DuctCurves ||
             m_category == BuiltInCategory.OST_FlexDuctCurves)
         {
            var filterCategories = new List<BuiltInCategory>();
            filterCategories.Add(BuiltInCategory.OST_DuctCurves);
            filterCategories.Add(BuiltInCategory.OST_FlexDuctCurves);
            ElementMulticategoryFilter categoryFilter0 = new ElementMulticategoryFilter(filterCategories);
            // Built alongside the filter assembled below, but only categoryFilter0 and
            // categoryFilter1 go into it.
            ElementClassFilter classFilter0 = new ElementClassFilter(typeof(Autodesk.Revit.DB.Mechanical.Duct));
            LogicalAndFilter ductCurveFilter = new LogicalAndFilter(categoryFilter0, classFilter0);
            ElementCategoryFilter categoryFilter1 = new ElementCategoryFilter(BuiltInCategory.OST_DuctFitting);
            ElementClassFilter classFilter1 = new ElementClassFilter(typeof(Autodesk.Revit.DB.FamilySymbol));
            LogicalAndFilter typeFilter = new LogicalAndFilter(categoryFilter1, classFilter1);
            // Matches any element in the fitting category or any element in the curve categories,
            // without regard to class.
            filter = new LogicalOrFilter(categoryFilter1, categoryFilter0);
         }
         else if (m_category == BuiltInCategory.OST_PipeCurves ||
                  m_category == BuiltInCategory.OST_FlexPipeCurves)
         {
            var filterCategories = new List<BuiltInCategory>();
            filterCategories.Add(BuiltInCategory.OST_PipeCurves);
            filterCategories.Add(BuiltInCategory.OST_FlexPipeCurves);
            ElementMulticategoryFilter categoryFilter0 = new ElementMulticategoryFilter(filterCategories);
            ElementClassFilter classFilter0 = new ElementClassFilter(typeof(Autodesk.Revit.DB.Plumbing.Pipe));
            LogicalAndFilter curveFilter = new LogicalAndFilter(categoryFilter0, classFilter0);
            ElementCategoryFilter categoryFilter1 = new ElementCategoryFilter(BuiltInCategory.OST_PipeFitting);
            ElementClassFilter classFilter1 = new ElementClassFilter(typeof(Autodesk.Revit.DB.FamilySymbol));
            LogicalAndFilter typeFilter = new LogicalAndFilter(categoryFilter1, classFilter1);
            filter = new LogicalOrFilter(categoryFilter1, categoryFilter0);
         }
         else if (m_category == BuiltInCategory.OST_CableTray)
         {
            ElementCategoryFilter categoryFilter0 = new ElementCategoryFilter(BuiltInCategory.OST_CableTray);
            ElementClassFilter classFilter0 = new ElementClassFilter(typeof(Autodesk.Revit.DB.Electrical.CableTray));
            LogicalAndFilter curveFilter = new LogicalAndFilter(categoryFilter0, classFilter0);
            ElementCategoryFilter categoryFilter1 = new ElementCategoryFilter(BuiltInCategory.OST_CableTrayFitting);
            ElementClassFilter classFilter1 = new ElementClassFilter(typeof(Autodesk.Revit.DB.FamilySymbol));
            LogicalAndFilter typeFilter = new LogicalAndFilter(categoryFilter1, classFilter1);
            filter = new LogicalOrFilter(categoryFilter1, categoryFilter0);
         }
         else if (m_category == BuiltInCategory.OST_Conduit)
         {
            ElementCategoryFilter categoryFilter0 = new ElementCategoryFilter(BuiltInCategory.OST_Conduit);
            ElementClassFilter classFilter0 = new ElementClassFilter(typeof(Autodesk.Revit.DB.Electrical.Conduit));
            LogicalAndFilter curveFilter = new LogicalAndFilter(categoryFilter0, classFilter0);
            ElementCategoryFilter categoryFilter1 = new ElementCategoryFilter(BuiltInCategory.OST_ConduitFitting);
            ElementClassFilter classFilter1 = new ElementClassFilter(typeof(Autodesk.Revit.DB.FamilySymbol));
            LogicalAndFilter typeFilter = new LogicalAndFilter(categoryFilter1, classFilter1);
            filter = new LogicalOrFilter(categoryFilter1, categoryFilter0);
         }

         // Fires only on element addition; changes to or deletions of existing elements do not
         // reach this updater.
         UpdaterRegistry.AddTrigger(m_updaterId, filter, Element.GetChangeTypeElementAddition());
         GC.KeepAlive(this);
      }
      // ########################################################################
      public override string GetUpdaterName()
      {
         string name = "BelviLix for Curve drawing updater";
         return name;
      }
      // ########################################################################
      public override void addParameterBindings()
      {
         CParamDefs defs = null; CSharedParamDef definition = null; List<BuiltInCategory> categories = null;
         // Every binding below runs inside this single transaction, so an exception before Commit
         // leaves none of them applied once the transaction is disposed.
         using (Transaction tr = new Transaction(m_document, "Add parameter Bindings"))
         {
            tr.Start();
            defs = CParamDefs.instance(m_document.Application);
            definition = null;
            categories = new List<BuiltInCategory>();

            // These two lists carry only the curve categories; parameters meant for straight and
            // flex segments but not for fittings or accessories are bound to them.
            var filterCategories = new List<BuiltInCategory>();
            filterCategories.Add(BuiltInCategory.OST_DuctCurves);
            filterCategories.Add(BuiltInCategory.OST_FlexDuctCurves);
            // filterCategories2 is the pipe counterpart of filterCategories and is used only for
            // INSULATION_SERIE.
            List<BuiltInCategory> filterCategories2 = new List<BuiltInCategory>();
            filterCategories2.Add(BuiltInCategory.OST_PipeCurves);
            filterCategories2.Add(BuiltInCategory.OST_FlexPipeCurves);

            // Chooses both the target categories and the parameter set; an unlisted category
            // leaves categories empty and binds nothing in the switch.
            switch (m_category)
            {
               case BuiltInCategory.OST_CableTray:
                  categories.Add(BuiltInCategory.OST_CableTray);
                  categories.Add(BuiltInCategory.OST_CableTrayFitting);
                  definition = defs.definition(CSharedParamId.E_SYSTEM_TYPE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.E_CLASS); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.gSYSTEM_NAME); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.SYSCODE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.BALLOON_CODE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.PRODUCT_CODE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.ELEC_SYS_TYPE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.ELEC_SYS_SUBTYPE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.ELEC_SYS_NAME); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.ELEC_SYS_GROUP); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.ELEC_SYS_DISTRIBUTION); definition.bindToCategories(m_document, categories);
                  break;
               case BuiltInCategory.OST_Conduit:
                  categories.Add(BuiltInCategory.OST_Conduit);
                  categories.Add(BuiltInCategory.OST_ConduitFitting);
                  definition = defs.definition(CSharedParamId.E_SYSTEM_TYPE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.E_CLASS); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.gSYSTEM_NAME); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.SYSCODE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.BALLOON_CODE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.PRODUCT_CODE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.ELEC_SYS_TYPE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.ELEC_SYS_SUBTYPE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.ELEC_SYS_NAME); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.ELEC_SYS_GROUP); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.ELEC_SYS_DISTRIBUTION); definition.bindToCategories(m_document, categories);
                  break;
               case BuiltInCategory.OST_DuctCurves:
               case BuiltInCategory.OST_FlexDuctCurves:
                  categories.Add(BuiltInCategory.OST_DuctCurves);
                  categories.Add(BuiltInCategory.OST_FlexDuctCurves);
                  categories.Add(BuiltInCategory.OST_DuctFitting);
                  categories.Add(BuiltInCategory.OST_DuctAccessory);
                  definition = defs.definition(CSharedParamId.SYSTEM_TYPE); definition.bindToCategories(m_document, categories);
                  // M_CLASS, M_INSULATED and INSULATION_SERIE go to duct and flex duct curves
                  // only, while the other duct parameters also reach fittings and accessories.
                  definition = defs.definition(CSharedParamId.M_CLASS); definition.bindToCategories(m_document, filterCategories);
                  definition = defs.definition(CSharedParamId.M_INSULATED); definition.bindToCategories(m_document, filterCategories);
                  definition = defs.definition(CSharedParamId.INSULATION_SERIE); definition.bindToCategories(m_document, filterCategories);
                  definition = defs.definition(CSharedParamId.gSYSTEM_NAME); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.SYSCODE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.INSTALLATION_CODE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.INSTALLATION_DESC_CODE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.STATUS_CODE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.STATUS_DESC_CODE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.BS_SIZING); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.LOCK_PRODUCT); definition.bindToCategories(m_document, categories);
                  // The insulation category is appended here, so only BALLOON_CODE, PRODUCT_CODE
                  // and PRODUCT_VARIANT reach duct insulations, along with the bounding-box and
                  // vector parameters bound after the switch.
                  categories.Add(BuiltInCategory.OST_DuctInsulations);
                  definition = defs.definition(CSharedParamId.BALLOON_CODE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.PRODUCT_CODE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.PRODUCT_VARIANT); definition.bindToCategories(m_document, categories);
                  break;
               case BuiltInCategory.OST_PipeCurves:
               case BuiltInCategory.OST_FlexPipeCurves:
                  categories.Add(BuiltInCategory.OST_PipeCurves);
                  categories.Add(BuiltInCategory.OST_FlexPipeCurves);
                  categories.Add(BuiltInCategory.OST_PipeFitting);
                  categories.Add(BuiltInCategory.OST_PipeAccessory);
                  definition = defs.definition(CSharedParamId.SYSTEM_TYPE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.P_CLASS); definition.bindToCategories(m_document, categories);
                  // Unlike ducts, P_CLASS above goes to all four pipe categories, while
                  // INSULATION_SERIE is limited to pipe and flex pipe curves.
                  definition = defs.definition(CSharedParamId.INSULATION_SERIE); definition.bindToCategories(m_document, filterCategories2);
                  definition = defs.definition(CSharedParamId.gSYSTEM_NAME); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.SYSCODE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.INSTALLATION_CODE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.INSTALLATION_DESC_CODE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.STATUS_CODE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.STATUS_DESC_CODE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.BS_SIZING); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.LOCK_PRODUCT); definition.bindToCategories(m_document, categories);
                  // As with ducts, the insulation category joins only for the last three product
                  // parameters and the geometry parameters after the switch.
                  categories.Add(BuiltInCategory.OST_PipeInsulations);
                  definition = defs.definition(CSharedParamId.BALLOON_CODE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.PRODUCT_CODE); definition.bindToCategories(m_document, categories);
                  definition = defs.definition(CSharedParamId.PRODUCT_VARIANT); definition.bindToCategories(m_document, categories);
                  break;
               default:
                  break;
            }

            // Copied so that the flex categories can be dropped without affecting categories. For
            // a pipe updater this leaves PipeCurves, PipeFitting, PipeAccessory and
            // PipeInsulations.
            var categories2 = new List<BuiltInCategory>(categories);
            categories2.Remove(BuiltInCategory.OST_FlexDuctCurves);
            categories2.Remove(BuiltInCategory.OST_FlexPipeCurves);

            // The bounding-box, vector and type-description parameters apply to every category
            // collected above except the flex curves. For cable tray these are CableTray and
            // CableTrayFitting.
            definition = defs.definition(CSharedParamId.BOUNDING_BOX_X); definition.bindToCategories(m_document, categories2);
            definition = defs.definition(CSharedParamId.BOUNDING_BOX_Y); definition.bindToCategories(m_document, categories2);
            definition = defs.definition(CSharedParamId.BOUNDING_BOX_Z); definition.bindToCategories(m_document, categories2);
            definition = defs.definition(CSharedParamId.BOUNDING_BOX_X_EXT); definition.bindToCategories(m_document, categories2);
            definition = defs.definition(CSharedParamId.BOUNDING_BOX_Y_EXT); definition.bindToCategories(m_document, categories2);
            definition = defs.definition(CSharedParamId.BOUNDING_BOX_Z_EXT); definition.bindToCategories(m_document, categories2);
            definition = defs.definition(CSharedParamId.VECTOR_X); definition.bindToCategories(m_document, categories2);
            definition = defs.definition(CSharedParamId.VECTOR_Y); definition.bindToCategories(m_document, categories2);
            definition = defs.definition(CSharedParamId.VECTOR_Z); definition.bindToCategories(m_document, categories2);
            definition = defs.definition(CSharedParamId.TYPE_DESCRIPTION); definition.bindToCategories(m_document, categories2);
            // Commit happens only after every binding call has returned.
            tr.Commit();
         }
         GC.KeepAlive(this);
      }
      // ########################################################################
      public bool isCurveAddedByRevitSplit(CRevDetailedElement targetCurve, ref bool wasSplittedByCross)
      {
         // ret never changes, so the comparisons with isTee() and isCross() below simply test for
         // true.
         bool ret = true;

         // Fittings and other non-curve elements are rejected at once, and wasSplittedByCross is
         // left untouched.
         if (!targetCurve.isCurve())
         {
            GC.KeepAlive(this);
            return false;
         }

         // The raw id values are gathered once, so that Contains below compares numbers instead of
         // ElementId objects.
         List<long> lastCreateElementIdValues = new List<long>();
         foreach (ElementId eid in lastAddedElementIds)
         {
            lastCreateElementIdValues.Add(ElemId.GetValue(eid));
         }

         // Only tees and crosses among the last added ids are examined; with an empty
         // lastAddedElementIds the method returns false.
         List<CRevDetailedElement> branches = findLastCreatedBranches();
         foreach (CRevDetailedElement branch in branches)
         {
            if (branch == null || !branch.isValid)
               continue;

            // A tee is tested before a cross, so an element reporting both is handled only as a
            // tee.
            if (branch.isTee() == ret)
            {
               // wasSplittedByCross is written for each tee or cross visited, so on return it
               // reflects the last one examined, even when the result is false.
               wasSplittedByCross = false;
               foreach (CRevConnector conn in branch.mainConnectors())
               {
                  CRevCurveElement neigh = CRevCurveElement.neighbourCurve(conn);
                  // The tee case tests the neighbour through its bool conversion, while the cross
                  // case below compares it with null. A target on either main connector returns
                  // true, whichever branch comes first.
                  if ((bool)neigh && neigh.ElemID == targetCurve.ElemID)
                  {
                     GC.KeepAlive(this);
                     return true;
                  }
               }
            }
            else if (branch.isCross() == ret)
            {
               // Set before the target has been found on this cross, so a cross that does not
               // touch the target still changes wasSplittedByCross.
               wasSplittedByCross = true;
               bool hitBranch = false;
               // This first pass only asks whether the target sits on any end connector of this
               // cross; crosses that don't touch it are skipped.
               foreach (CRevConnector conn in branch.endConnectors)
               {
                  CRevCurveElement neigh = CRevCurveElement.neighbourCurve(conn);
                  if (neigh == null)
                     continue;
                  if (neigh.ElemID == targetCurve.ElemID)
                     hitBranch = true;
               }

               if (!hitBranch)
                  continue;
               // countOfLastCreatedCurve counts neighbours that were themselves just added;
               // doMultipleExtensions records a target lying opposite a neighbour that already
               // existed.
               int countOfLastCreatedCurve = 0;
               bool doMultipleExtensions = false;
               foreach (CRevConnector endConn in branch.endConnectors)
               {
                  CRevCurveElement neigh = CRevCurveElement.neighbourCurve(endConn);
                  if (neigh == null)
                     continue;

                  // Neighbours from the latest addition are counted, and the parallel test is
                  // skipped for them.
                  if (lastCreateElementIdValues.Contains(ElemId.GetValue(neigh.ElemID)))
                  {
                     countOfLastCreatedCurve += 1;
                     continue;
                  }

                  // The connectors parallel to this neighbour's direction are searched; a
                  // different curve found there that is the target means the target runs straight
                  // through opposite an older curve.
                  CRevConnectorSet parallelConns = branch.endConnectors.parallelConnectors(neigh.direction);
                  foreach (CRevConnector parallelConn in parallelConns)
                  {
                     CRevCurveElement parConn = CRevCurveElement.neighbourCurve(parallelConn);
                     if (parConn == null)
                        continue;
                     // For example, on a cross with end neighbours A = target, B old, C and D old:
                     // when B's parallel connector leads to A, the flag becomes true.
                     if (parConn.ElemID != neigh.ElemID && parConn.ElemID == targetCurve.ElemID)
                        doMultipleExtensions = true;     // multiple crosses are detected
                  }
               }

               // Exactly one newly added neighbour returns false at once, even when
               // doMultipleExtensions is set. With zero or two or more, the method moves on to the
               // flag.
               if (countOfLastCreatedCurve == 1)
               {
                  GC.KeepAlive(this);
                  return false;
               }

               // When neither count nor flag decides, the loop goes on to the next branch.
               if (doMultipleExtensions)
               {
                  GC.KeepAlive(this);
                  return doMultipleExtensions;
               }
            }
         }
         // Reached when no tee or cross produced a decision; this exit does not call GC.KeepAlive.
         return false;
      }
      // ########################################################################
      public unsafe bool getElecSystemClassificationValues(IDocument doc, CRevElectricalCurveDialogData data)
      {
         // res starts false, so any failed precondition below returns false without touching
         // sysClassifData.
         string selectedSystemCode = null;
         CRevDocument mcdoc = null;
         bool res = false;

         // All three must be present; sysClassifData exists only for conduit and cable tray
         // updaters created with the classification flag.
         if (data != null && doc != null && sysClassifData != null)
         {
            selectedSystemCode = data.selectedSystemCode;
            if (!string.IsNullOrEmpty(selectedSystemCode))
            {
               // systems() hands back a raw pointer, which is why this method is marked unsafe; a
               // null pointer ends with false.
               CMrvSystemArray* systems = data.systems();
               if (systems != null)
               {
                  mcdoc = CRevDocument.get(doc);
                  // The result comes entirely from CRevSystemClassificationData, working on the
                  // wrapped document, the chosen code and the system array.
                  res = sysClassifData.getElecSystemClassificationValues(mcdoc, selectedSystemCode, systems);
               }
            }
         }

         GC.KeepAlive(this);
         return res;
      }
      // ########################################################################
      public bool getSystemClassifParamValues(CRevSystemClassificationData data)
      {
         // Returns false, and leaves sysClassifData unchanged, when either side is null.
         if (sysClassifData != null && data != null)
         {
            // Copies in the direction given by copyFrom: the argument's values go into this
            // updater's stored classification data, not the other way round.
            sysClassifData.copyFrom(data);
            GC.KeepAlive(this);
            return true;
         }
         else
            return false;
      }
      // ########################################################################
      public bool getSystemClassifParamValues(CRevCurveElement curve)
      {
         // The curve is tested through its explicit bool conversion rather than with a null
         // comparison.
         if (sysClassifData != null && (bool)curve)
         {
            // Returns whatever getParamValues reports, so true depends on that method having read
            // the curve.
            bool getted = sysClassifData.getParamValues(curve);
            GC.KeepAlive(this);
            return getted;
         }
         else
         {
            GC.KeepAlive(this);
            return false;
         }
      }
      // ########################################################################
      private List<CRevDetailedElement> findLastCreatedBranches()
      {
         bool singletonTrue = true;
         List<CRevDetailedElement> branches = new List<CRevDetailedElement>();
         // The order of lastAddedElementIds is kept, which fixes the order in which
         // isCurveAddedByRevitSplit visits the branches.
         foreach (ElementId id in lastAddedElementIds)
         {
            Autodesk.Revit.DB.Element revitElement = m_document.GetElement(id);
            // An id that no longer resolves, such as one for a deleted element, is skipped instead
            // of wrapped.
            if (revitElement == null)
               continue;
            CRevDetailedElement curve = new CRevDetailedElement(revitElement);
            // Each valid tee or cross is kept; straight curves and other fittings are dropped.
            if ((bool)curve && curve.isValid)
               if (curve.isTee() == singletonTrue || curve.isCross() == singletonTrue)
                  branches.Add(curve);
         }
         GC.KeepAlive(this);
         return branches;
      }
      // ########################################################################
      private void checkCableRouteConnections(CRevDetailedElement curve, ref bool warningShown)
      {
         string text = null;
         // Once the user ticks the checkbox the static flag stays set, so no updater instance
         // shows this warning again while the field keeps its value. Fittings are never checked.
         if (!sm_doNotShowCableRouteConnectionWarning && !curve.isFitting())
         {
            // Scans the elements attached through neighbourElements(0).
            foreach (Autodesk.Revit.DB.Element element in curve.neighbourElements(0))
            {
               // Only a cable tray touching a conduit, or a conduit touching a cable tray, counts;
               // connections within the same category do not.
               if ((curve.isCableTray() && ElemId.GetCategoryValue(element.Category.Id) == BuiltInCategory.OST_Conduit)
                  || (curve.isConduit() && ElemId.GetCategoryValue(element.Category.Id) == BuiltInCategory.OST_CableTray))
               {
                  text = null;
                  if (curve.isCableTray())
                     text = CRevString.localStr(49524, "The cable tray was connected to a conduit. Clear \"Automatically Connect\" to avoid making an unintentional connection.");
                  else
                     text = CRevString.localStr(49526, "The conduit was connected to a cable tray. Clear \"Automatically Connect\" to avoid making an unintentional connection.");

                  // The checkbox state is written straight into the static flag through the out
                  // argument, so the choice holds for later calls on any instance.
                  MessageBoxWindow.ShowWithCheckBox(text, CRevString.localStr(1, "BelviLix"), MessageBoxImage.Asterisk, out sm_doNotShowCableRouteConnectionWarning);
                  warningShown = true;
                  // The message appears once per call, even when several mismatched neighbours
                  // exist.
                  break;
               }
            }
         }
         GC.KeepAlive(this);
         return;
      }
      // ########################################################################
      private static bool sm_doNotShowCableRouteConnectionWarning = false;
   }
}
