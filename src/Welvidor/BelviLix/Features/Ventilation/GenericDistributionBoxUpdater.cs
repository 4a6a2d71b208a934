/*
 * Updates selected generic distribution boxes, which are duct-fitting instances of one part class
 * that count as non-dataset third-party products, so that unconnected duct ends crossing a box
 * become connected to it. The constructor records, for each family, whether exactly one box
 * instance uses it, and only boxes whose family passes that check are changed. Do asks the user
 * for boxes, runs UpdateDistributionBox for each inside one outer transaction group, and shows the
 * messages gathered in the shared results field. Each box gets its own nested group: new
 * connectors are added, duct ends are moved and connected, the HVAC system is checked, and the
 * whole box is rolled back on any failure.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.GUI;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.Master;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Welvidor.BelviLix.Features.Ventilation
{
   public class GenericDistributionBoxUpdater : FeatureImplementationBase
   {
      /// <summary>
      /// Used twice with the same value: as a selection filter rule and as the PartTypeQpd value
      /// that IsGenericDistributionBox requires.
      /// </summary>
      private readonly int partClassId;

      /// <summary>
      /// Maps family id to true when exactly one box of that family was passed to the constructor
      /// and to false when there were more. For example, two boxes of family 500 give Add(500,
      /// true) and then [500] = false.
      /// </summary>
      private Dictionary<long, bool> allProjectBoxes;
      /// <summary>
      /// Recreated at the start of every Do call, then filled with each box's messages by
      /// UpdateDistributionBox.
      /// </summary>
      CRevOperationResult results;

      /// <summary>
      /// allBoxes should hold every box in the project, because a family that never appears here is
      /// later treated as unique.
      /// </summary>
      public GenericDistributionBoxUpdater(UIApplication uiApp, int partCId, List<FamilyInstance> allBoxes) : base(uiApp)
      {
         partClassId = partCId;
         allProjectBoxes = new Dictionary<long, bool>();
         allBoxes.ForEach(
            item =>
            {
               AddToDistributionBoxes(item);
            }
         );
      }

      public override bool Do()
      {
         using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
         {
            // Clears messages from any earlier run, so the report only shows this run.
            results = new CRevOperationResult();

            var elements = GetElements();
            bool res = false;
            if (elements != null && elements.Any())
            {
               // Groups the per-box groups so the whole run can be assimilated into one
               // transaction at the end.
               using (var transactionG = new TransactionGroup(Document, CRevString.localStr(71710, "Distribution box update")))
               {
                  transactionG.Start();

                  elements.ForEach(
                     item =>
                     {
                        // The |= makes the method return true when at least one box updated, and
                        // false only when every box failed or was skipped.
                        res |= UpdateDistributionBox(item);
                     }
                  );
                  transactionG.Assimilate();

                  // If the outer group did not end up committed, all per-box messages are dropped
                  // and replaced by a single error.
                  if (transactionG.GetStatus() != TransactionStatus.Committed)
                  {
                     MTrace.WriteLine("Do: Update failed, transaction group state " + transactionG.GetStatus().ToString());
                     results.Clear();
                     results.addResultMessage(CRevString.localStr(71712, "Distribution box update failed"), 71712, CRevResultMessage.ResultType.Error);
                  }

                  // The report is shown only when there is something to show. An empty selection
                  // skips the whole block, and Do then returns false without a report.
                  if (results.Count > 0)
                  {
                     CRevResultReportView.show(UiApplication, results, false);
                  }
               }
            }
            return res;
         }
      }

      private List<Element> GetElements()
      {
         using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
         {
            CRevSelection selection = new CRevSelection(UiDocument);

            // The three rules narrow the pick to instances of the duct fitting category whose part
            // class matches partClassId.
            CRevInstanceFilterRule instanceRule = new CRevInstanceFilterRule();
            selection.filter.addRule(instanceRule);

            selection.filter.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_DuctFitting));
            selection.filter.addRule(new CRevPartClassFilterRule(partClassId));

            List<Element> elements = selection.selectElements(true, CRevString.localStr(71714, "Select the distribution boxes that you want to update"));
            if (elements != null)
            {
               // Each picked element is checked again for the part type and the third-party
               // condition. A null selection result becomes an empty list, so callers never get
               // null.
               elements = elements.FindAll(item => IsGenericDistributionBox(item));
            }
            else
            {
               elements = new List<Element>();
            }
            return elements;
         }
      }

      /// <summary>
      /// Returns true only for a valid element whose detailed element has PartTypeQpd equal to
      /// partClassId and is a non-dataset third-party product. If the factory returns null, the
      /// lifted comparison is false.
      /// </summary>
      private bool IsGenericDistributionBox(Element elem)
      {
         bool rv = false;
         if (elem?.IsValidObject == true)
         {
            CRevDetailedElement detailedElem = CRevElementFactory.instance.createDetailedElement(elem);
            if (detailedElem?.PartTypeQpd == this.partClassId && detailedElem.isNonDataset3rdPartyProduct())
            {
               rv = true;
            }
         }
         return rv;
      }

      /// <summary>
      /// Boxes that fail the generic check are ignored, so they never affect the per-family counts.
      /// </summary>
      private void AddToDistributionBoxes(FamilyInstance elem)
      {
         if (IsGenericDistributionBox(elem))
         {
            if (elem?.Symbol?.Family?.Id != null)
            {
               long famId = elem.Symbol.Family.Id.GetValue();
               if (allProjectBoxes.ContainsKey(famId))
               {
                  allProjectBoxes[famId] = false;
               }
               else
               {
                  allProjectBoxes.Add(famId, true);
               }
            }
         }
      }

      /// <summary>
      /// Returns true when the family id is unknown to allProjectBoxes or cannot be read. Only
      /// families recorded with more than one instance return false.
      /// </summary>
      private bool IsUniqueFamilyInstance(FamilyInstance elem)
      {
         bool rv = true;
         if (elem?.Symbol?.Family?.Id != null)
         {
            long famId = elem.Symbol.Family.Id.GetValue();
            if (allProjectBoxes.ContainsKey(famId))
            {
               rv = allProjectBoxes[famId];
            }
         }
         return rv;
      }

      /// <summary>
      /// Returns false with no message for elements that are invalid or not FamilyInstance. Every
      /// other outcome adds its messages to elemResult, which is appended to the shared results at
      /// the end.
      /// </summary>
      private bool UpdateDistributionBox(Element elem)
      {
         using (new MTraceFunc(MethodInfo.GetCurrentMethod()))
         {
            bool updateOk = false;
            if (elem?.IsValidObject == true && elem is FamilyInstance)
            {
               MTrace.WriteLine($"UpdateDistributionBox/ {elem?.Name} ({elem.Id.GetValue()}): Update started");
               updateOk = true;
               CRevOperationResult elemResult = new CRevOperationResult();
               FamilyInstance boxInstance = elem as FamilyInstance;

               // Boxes whose family is shared by several instances are rejected with an error
               // before anything is changed.
               if (IsUniqueFamilyInstance(boxInstance) == true)
               {
                  // Edit permission is checked on the instance's type (Symbol), not on the
                  // instance itself.
                  bool userHasPermissionToEditElement = ElementBase.PermissionToEditElement(Document, boxInstance.Symbol.Id);
                  if (userHasPermissionToEditElement == true)
                  {
                     // A group per box lets one box's connector additions and duct moves be rolled
                     // back without touching the other boxes.
                     using (TransactionGroup transactionG = new TransactionGroup(Document, "Update"))
                     {
                        transactionG.Start();

                        // The editor fills this list with pairs of a duct connector and the
                        // location it should be moved to and joined at.
                        List<Tuple<Connector, XYZ>> conNewLocs = new List<Tuple<Connector, XYZ>>();
                        List<Duct> ductsIntersecting = IntersectingDucts(boxInstance);
                        CRevMEPDistributionPartEditor editor = new CRevMEPDistributionPartEditor(boxInstance);
                        // Only ducts whose unconnected end crosses the box are passed to the
                        // editor. If the editor fails, the else branch reports an error and
                        // nothing is connected.
                        updateOk = editor.updateDuctConnectors(ductsIntersecting, conNewLocs);
                        if (updateOk == true)
                        {
                           MTrace.WriteLine($"UpdateDistributionBox/ {elem?.Name} ({elem.Id.GetValue()}): Connectors have been added.");
                           using (Transaction connTransaction = new Transaction(Document, "Update"))
                           {
                              connTransaction.Start();
                              bool connectOk = true;
                              // Connection stops at the first failure, so the remaining pairs are
                              // not tried.
                              foreach (var item in conNewLocs)
                              {
                                 Connector conn = item.Item1;
                                 XYZ loc = item.Item2;
                                 connectOk = Connect(conn, boxInstance, loc, elemResult);
                                 if (connectOk == false)
                                 {
                                    break;
                                 }
                              }
                              // The transaction is committed even after a failed connection. The
                              // RollBack of the enclosing group below then undoes it together with
                              // the added connectors.
                              connTransaction.Commit();

                              if (connectOk == false)
                              {
                                 transactionG.RollBack();
                                 MTrace.WriteLine($"UpdateDistributionBox/ {elem?.Name} ({elem.Id.GetValue()})): Error / Update failed. Connection to a duct failed. Changes rolled back");
                                 elemResult.addResultMessage(CRevString.localStr(71718, "Generic distribution box update failed. Connection to a duct failed."), 71718, CRevResultMessage.ResultType.Error, boxInstance);
                                 updateOk = false;
                              }
                              else
                              {
                                 // The system check runs after the commit because it reads the
                                 // connections that were just made.
                                 if (CheckSystemValidity(boxInstance) == false)
                                 {
                                    transactionG.RollBack();
                                    MTrace.WriteLine($"UpdateDistributionBox/ {elem?.Name} ({elem.Id.GetValue()})): Error / System inconsistency, only one system can be connected. Changes rolled back");
                                    // Earlier messages for this box are discarded so only the
                                    // system error is reported.
                                    elemResult.Clear();
                                    elemResult.addResultMessage(CRevString.localStr(71720, "System inconsistency, only one system can be connected"), 71720, CRevResultMessage.ResultType.Error, boxInstance);
                                    updateOk = false;
                                 }
                                 else
                                 {
                                    transactionG.Assimilate();
                                    // The inner transaction and the box's group must both report
                                    // Committed before the connection check runs. Otherwise the
                                    // box's messages are replaced by a single error.
                                    if (connTransaction.GetStatus() == TransactionStatus.Committed && transactionG.GetStatus() == TransactionStatus.Committed)
                                    {
                                       // The return value is ignored: ducts that are partly
                                       // outside the box only produce warnings, and updateOk stays
                                       // true.
                                       CheckDuctConnections(boxInstance, elemResult);
                                    }
                                    else
                                    {
                                       MTrace.WriteLine($"UpdateDistributionBox/ {elem?.Name} ({elem.Id.GetValue()})): Error / Distribution box update failed. Commit failed");
                                       elemResult.Clear();
                                       elemResult.addResultMessage(CRevString.localStr(71712, "Distribution box update failed"), 71712, CRevResultMessage.ResultType.Error, boxInstance);
                                       updateOk = false;
                                    }
                                 }
                              }
                           }
                        }
                        else
                        {
                           MTrace.WriteLine($"UpdateDistributionBox/ {elem?.Name} ({elem.Id.GetValue()})): Error / Distribution box update failed. Connectors could not be added");
                           elemResult.addResultMessage(CRevString.localStr(71712, "Distribution box update failed"), 71712, CRevResultMessage.ResultType.Error, boxInstance);
                           updateOk = false;
                        }
                     }
                  }
                  else
                  {
                     MTrace.WriteLine($"UpdateDistributionBox/ {elem?.Name} ({elem.Id.GetValue()}): Error / No permission to update the element.");
                     elemResult.addResultMessage(CRevString.localStr(62734, "No permission to update the element"), 62734, CRevResultMessage.ResultType.Error, boxInstance);
                     updateOk = false;
                  }
               }
               else
               {
                  MTrace.WriteLine($"UpdateDistributionBox/ {elem?.Name} ({elem.Id.GetValue()}): Error / There can be only one instance of the generic distribution box family if the connectors are updated.");
                  elemResult.addResultMessage(CRevString.localStr(71724, "There can be only one instance of the generic distribution box family if the connectors are updated"), 71724, CRevResultMessage.ResultType.Error, boxInstance);
                  updateOk = false;
               }
               // Appended in every case, failures included, so the report lists each processed
               // box.
               results.append(elemResult);
            }
            return updateOk;
         }
      }

      /// <summary>
      /// Moves a duct end to the intersection point and connects it to the box connector found at
      /// that point. It returns false only when the duct may not be edited or the sub-transaction
      /// fails to commit. Null inputs and an invalid duct owner are skipped and return true. If no
      /// box connector matches the point, the duct is still moved but left unconnected, with no
      /// error.
      /// </summary>
      private bool Connect(Connector ductConn, Element boxElem, XYZ intersectionPoint, CRevOperationResult result)
      {
         if (ductConn != null && boxElem != null && intersectionPoint != null)
         {
            CRevConnector conn = new CRevConnector(ductConn);

            Element ductElem = conn.owner;
            if (ductElem?.IsValidObject == true)
            {
               bool userHasPermissionToEditElement = ElementBase.PermissionToEditElement(Document, ductElem.Id);
               if (userHasPermissionToEditElement == true)
               {
                  using (SubTransaction subTransaction = new SubTransaction(Document))
                  {
                     subTransaction.Start();
                     // The duct end is moved first, so that the box connector lookup and the
                     // connection happen at the same point.
                     conn.moveNextTo(intersectionPoint);
                     Connector objectConn = FindCorrectConnector(boxElem, intersectionPoint);
                     if (objectConn != null)
                     {
                        ductConn.ConnectTo(objectConn);
                     }
                     subTransaction.Commit();
                     if (subTransaction.GetStatus() != TransactionStatus.Committed)
                     {
                        MTrace.WriteLine($"Connect/ {boxElem.Name} ({boxElem.Id.GetValue()}), duct {ductElem.Name} ({ductElem.Id.GetValue()}): Connection update commit failed");
                        result?.addResultMessage(CRevString.localStr(71716, "Connection failed"), 71716, CRevResultMessage.ResultType.Error, ductElem);
                        return false;
                     }
                     else
                     {
                        MTrace.WriteLine($"Connect/ {boxElem.Name} ({boxElem.Id.GetValue()}), duct {ductElem.Name} ({ductElem.Id.GetValue()}): Connection updated ok");
                     }
                  }
               }
               else
               {
                  result?.addResultMessage(CRevString.localStr(62734, "No permission to update the element"), 62734, CRevResultMessage.ResultType.Error, ductElem);
                  MTrace.WriteLine($"Connect/ {boxElem.Name} ({boxElem.Id.GetValue()}), duct {ductElem.Name} ({ductElem.Id.GetValue()}): No permission to update the duct.");
                  return false;
               }
            }
            else
            {
               // GetValueOrNull is used because boxElem may be null in this branch.
               MTrace.WriteLine($"Connect/ {boxElem?.Name} ({boxElem?.Id.GetValueOrNull()}): Invalid duct skipped");
            }
         }
         return true;
      }

      /// <summary>
      /// The box's bounding box is used as a coarse filter to collect duct curves that may touch
      /// it. The exact crossing test then uses the cabinet length, width and height. The result is
      /// empty when there is no bounding box, no candidate duct, or no usable dimensions.
      /// </summary>
      private List<Duct> IntersectingDucts(FamilyInstance box)
      {
         List<Duct> ductList = new List<Duct>();

         var BBfromElem = box.get_BoundingBox(null);
         if (BBfromElem != null)
         {
            List<Element> list = ElementIter.ElementInstancesIntersecting(Document, BBfromElem, BuiltInCategory.OST_DuctCurves);
            if (list.Count > 0)
            {
               bool status = true;
               double length_f = 0;
               double width_f = 0;
               double height_f = 0;

               CElementParameters parms = new CElementParameters(box);
               status &= parms.tryGetValue(CSharedParamId.CabinetLength, ref length_f);
               status &= parms.tryGetValue(CSharedParamId.CabinetWidth, ref width_f);
               status &= parms.tryGetValue(CSharedParamId.CabinetHeight, ref height_f);

               // All three dimensions must be read and be greater than 0.001. A missing or zero
               // dimension skips every duct and only writes a note.
               if (status && length_f > 0.001 && width_f > 0.001 && height_f > 0.001)
               {
                  list.ForEach(
                     item =>
                     {
                        AddIntersectingDuctToList(item, box, length_f, width_f, height_f, ductList);
                     }
                  );
               }
               else
               {
                  MTrace.WriteLine(MTrace.Note, $"IntersectingDucts: Dimension values are not ok: Element {box.Id.GetValue()}");
               }

            }
         }
         MTrace.WriteLine(MTrace.Note, $"Found {ductList.Count} ducts that may intersect {box.Id.GetValue()}");
         return ductList;
      }

      /// <summary>
      /// A duct is added only when the collision test finds a crossing whose connector is an End
      /// connector and is not yet connected. Ducts that are already attached at that end are left
      /// out. The caller does not use the returned flag.
      /// </summary>
      private bool AddIntersectingDuctToList(Element ductElem, FamilyInstance box, double length_f, double width_f, double height_f, List<Duct> ductList)
      {
         if (ductList == null)
         {
            ductList = new List<Duct>();
         }
         bool elementHasConnectors = false;
         // Other elements returned by the intersection query, such as non-Duct curves, are ignored
         // and the method returns false.
         if (ductElem is Duct)
         {
            Duct duct = ductElem as Duct;
            XYZ intPointFoundFromsBBox = null;
            XYZ intPointWithBox = null;
            Connector connectorCrossingBox = null;

            // Current intersection point
            if (MEPCurveCollision.GetIntersectionToBoxForInstance(box, length_f, width_f, height_f
               , duct, out connectorCrossingBox, out intPointFoundFromsBBox, out intPointWithBox) == true &&
               connectorCrossingBox.ConnectorType == ConnectorType.End && connectorCrossingBox.IsConnected == false)
            {
               ductList.Add(duct);
               elementHasConnectors = true;
            }
         }
         return elementHasConnectors;
      }

      /// <summary>
      /// Returns the first box connector whose origin is almost equal to connLoc, using the
      /// tolerance of isAlmostEqualPoint. It returns null when the box has no connector manager,
      /// when connLoc is null, or when no connector matches.
      /// </summary>
      private Connector FindCorrectConnector(Element box, XYZ connLoc)
      {
         Connector rv = null;
         ConnectorSetIterator iter = box?.ConnectorManager()?.Connectors?.ForwardIterator();
         if (iter != null && connLoc != null)
         {
            while (iter.MoveNext() == true)
            {
               if ((iter.Current is Connector) && CRevGeomUtils.isAlmostEqualPoint((iter.Current as Connector).Origin, connLoc))
               {
                  rv = iter.Current as Connector;
                  break;
               }
            }
         }
         return rv;
      }

      /// <summary>
      /// Compares the HVAC systems on the box's end connectors with those on its end neighbours.
      /// For example, [A] and [A] passes, empty and [A] passes, and [A] and [B] fails. Two systems
      /// on either side also fail.
      /// </summary>
      private bool CheckSystemValidity(Element box)
      {
         CRevDetailedElement elemProvider = CRevElementFactory.instance.createDetailedElement(box);
         List<MEPSystem> sys1 = elemProvider.endConnectors.get_domainSystems(Domain.DomainHvac);
         List<MEPSystem> sys2 = elemProvider.endNeighbours.get_domainSystems(Domain.DomainHvac);
         if (sys1.Count > 1 || sys2.Count > 1 ||             // can connect only one system
              (sys1.Count == 1 && sys2.Count == 1 &&         // and both connectors must have the same system
              sys1[0].Id != sys2[0].Id))
         {
            MTrace.WriteLine(MTrace.Note, $"CheckSystemValidity: System inconsistency, only one system can be connected: ({sys1.Count} /{sys2.Count} )");
            return false;
         }
         return true;
      }

      /// <summary>
      /// Returns true and adds an info message only when valid dimensions are read and no duct is
      /// partly outside the box. Partly attached ducts each get a warning, plus one summary warning
      /// on the box. Unreadable dimensions only write an error trace and add no message.
      /// </summary>
      private bool CheckDuctConnections(FamilyInstance boxInstance, CRevOperationResult elemResult)
      {
         bool connectionOk = false;
         if (boxInstance?.IsValidObject == true)
         {
            bool result = true;
            double length_f = 0;
            double width_f = 0;
            double height_f = 0;

            CElementParameters parms = new CElementParameters(boxInstance);
            result &= parms.tryGetValue(CSharedParamId.CabinetLength, ref length_f);
            result &= parms.tryGetValue(CSharedParamId.CabinetWidth, ref width_f);
            result &= parms.tryGetValue(CSharedParamId.CabinetHeight, ref height_f);

            if (result == true && length_f > 0.001 && width_f > 0.001 && height_f > 0.001)
            {
               // The level stays at Note in both branches, so this trace does not raise its
               // severity even when warnings are reported.
               MTraceLevel warningOrNote = MTrace.Note;
               List<ElementId> partiallyAttachedDucts =
                  CRevMEPDistributionPartEditor.partiallyConnectedDucts(boxInstance, length_f, width_f, height_f);
               if (partiallyAttachedDucts != null && partiallyAttachedDucts.Count > 0)
               {
                  MTrace.WriteLine(warningOrNote, $"Some duct connections are partly outside the distribution box ({partiallyAttachedDucts.Count}).");
                  elemResult.addResultMessage(CRevString.localStr(71734, "Some duct connections are partly outside the distribution box."), 71734, CRevResultMessage.ResultType.Warning, boxInstance);
                  foreach (ElementId entryId in partiallyAttachedDucts)
                  {
                     // Ids returned by the editor are looked up again, and ones that no longer
                     // resolve to a valid element get no per-duct warning.
                     Element ductElem = Document.GetElement(entryId);
                     if (ductElem?.IsValidObject == true)
                     {
                        elemResult.addResultMessage(CRevString.localStr(71736, "The duct is partly outside the distribution box."), 71736, CRevResultMessage.ResultType.Warning, ductElem);
                     }
                  }
               }
               else
               {
                  MTrace.WriteLine(warningOrNote, $"CheckDuctConnections: Update done. Ducts are all connected ok: Element {boxInstance?.Name} {boxInstance.Id.GetValue()}");
                  elemResult.addResultMessage(CRevString.localStr(71722, "The distribution box has been updated"), 71722, CRevResultMessage.ResultType.Info, boxInstance);
                  connectionOk = true;
               }
            }
            else
            {
               MTrace.WriteLine(MTrace.Error, $"CheckDuctConnections: Dimension values are not ok: Element {boxInstance.Id.GetValue()}");
            }
         }
         return connectionOk;
      }
   }
}
