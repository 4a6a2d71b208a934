/*
 * Runs the generic air handling unit command inside one Revit transaction group. It first checks
 * that the design family template exists under the content folder. It then passes that template,
 * the Excel report template and the UI application to GAHUInterface. If that returns an instance,
 * its elevation is refreshed in a nested transaction and the group is assimilated into a single
 * undo step. A null instance or any exception rolls the group back. A user cancel is only traced,
 * other failures show a localized error, and Do returns true in every case.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Features1;
using Welvidor.BelviLix.Interop.Utils;

namespace Welvidor.BelviLix.Features.External
{
    public class GenericAHU : FeatureImplementationBase
    {
        public GenericAHU(UIApplication uiApp) : base(uiApp)
        {
        }
        
        public override bool Do()
        {
            var doc = UiApplication.ActiveUIDocument.Document;
            // The group spans every transaction that runCommand and the parameter update commit,
            // so Assimilate later merges them into one undo entry and RollBack discards them
            // together.
            using (TransactionGroup tg = new TransactionGroup(doc, CRevString.localStr(72402, "Generic AHU")))
            {
                tg.Start();
                try
                {
                    String contentFolderPath1 = CRevAppUtils.contentFolder();
                    string ahuRFATemplate = contentFolderPath1 + @"\Design\MC Generic AHU.rfa";
                    String ahuExcelTemplate = contentFolderPath1 + @"\Design\GAHU Report Template.xlsx";

                    // Only the family template path is checked here; the Excel template path is
                    // handed on without an existence check.
                    if (System.IO.File.Exists(ahuRFATemplate))
                    {
                        GAHUInterface ahuInterface = new GAHUInterface(ahuRFATemplate, ahuExcelTemplate, UiApplication);
                        var famInstance = ahuInterface.runCommand();
                        if (famInstance != null)
                        {
                            using (Transaction t = new Transaction(doc, "Update parameters"))
                            {
                                t.Start();
                                // The element is wrapped through the factory so its elevation can
                                // be recalculated after the interface has placed or edited the
                                // instance.
                                CRevElement rElem = CRevElementFactory.instance.createDetailedElement(famInstance);
                                rElem.updateElevation();
                                t.Commit();
                            }
                            // Assimilate is called only after the update transaction has
                            // committed, so the placement and the elevation update end up in the
                            // same undo step.
                            tg.Assimilate();
                        }
                        else
                        {
                            // A null instance is treated as nothing to keep, so the work done
                            // inside runCommand is discarded.
                            tg.RollBack();
                        }
                    }
                    else
                    {
                        String msg1 = CRevString.localStr(73454, "Family cannot be created. Template RFA not found for the general AHU.");
                        CRevUIUtils.errMsg(default(CommonTxtId), msg1 + ": " + ahuRFATemplate);
                    }
                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                    tg.RollBack();
                    MTrace.WriteLine(MTrace.Note, "User cancelled the operation");
                }
                catch (Exception ex)
                {
                    tg.RollBack();
                    MTrace.WriteLine(MTrace.Error, "Exception: " + ex.Message);
                    String name = CRevString.localStr(72402, "Generic AHU");
                    String msg1 = CRevString.localStr(45550, "Failed");
                    CRevUIUtils.errMsg(default(CommonTxtId), name + ": " + msg1);
                }
            }

            return true;
        }
    }
}
