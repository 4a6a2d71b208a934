/*
 * Checks that the document's active view is one of the allowed view types. Optionally it also
 * requires a work plane, or a locked orientation for 3D views. Each failure returns at once with a
 * single error message and its code. Success returns a result with no messages.
 */
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    //
    // Provides demand for cheking if view needed
    //
    public class CRevViewDemand : Welvidor.BelviLix.Interfaces.IRevEnvironmentDemand
    {
        public CRevViewDemand(bool workPlane)
        {
            // The list starts empty, so a demand created without adding view types rejects every
            // view.
            validViewTypes = new List<Autodesk.Revit.DB.ViewType>();
            this.isWorkPlaneNeeded = workPlane;
            this.isLocked3DViewNeeded = false;
        }

        public CRevViewDemand()
        {
            validViewTypes = new List<Autodesk.Revit.DB.ViewType>();
            this.isWorkPlaneNeeded = false;
            this.isLocked3DViewNeeded = false;
        }
		
        public List<Autodesk.Revit.DB.ViewType> validViewTypes { get; set; }
        public bool isWorkPlaneNeeded { get; set; }
        public bool isLocked3DViewNeeded { get; set; }

        public virtual CRevOperationResult checkDemand(Autodesk.Revit.DB.Document doc)
        {
            CRevOperationResult reResult = new CRevOperationResult();
            // A UIDocument is built around the document only to reach its ActiveView.
            Autodesk.Revit.UI.UIDocument uiDoc = new Autodesk.Revit.UI.UIDocument(doc);

            // A null list is treated like an empty one, so the check fails.
            if (this.validViewTypes != null && this.validViewTypes.Contains(uiDoc.ActiveView.ViewType))
            {
                if (this.isWorkPlaneNeeded && uiDoc.ActiveView.SketchPlane == null)
                {
                    reResult.addResultMessage("Can only be used if work plane is set", 826, CRevResultMessage.ResultType.Error);
                    return reResult;
                }

                // 3d view open check
                if (uiDoc.ActiveView.ViewType == Autodesk.Revit.DB.ViewType.ThreeD && this.isLocked3DViewNeeded)
                {
                    // If the active view cannot be cast to View3D, the lock check is skipped and
                    // the demand passes.
                    Autodesk.Revit.DB.View3D view = uiDoc.ActiveView as Autodesk.Revit.DB.View3D;
                    if (view != null && view.IsLocked == false)
                    {
                        reResult.addResultMessage("3D view orientation has to be locked in order to use this command.", 40226, CRevResultMessage.ResultType.Error);
                        return reResult;
                    }
                }
            }
            else
            {
                reResult.addResultMessage("Command can not be used in this view.", 874, CRevResultMessage.ResultType.Error);
                return reResult;
            }

            // All checks passed, and the result carries no messages.
            return reResult;
        }
    }
}
