/*
 * Places Revit family instances for a product interactively and collects what gets placed. Each
 * public prompt method registers a CRevProductUpdater under a fixed updater id and forwards
 * onNewInstanceAdded to it when one is set. It then runs promptToInstall(product) through
 * installProduct, which reads the placed elements from the updater's addedProductElements list
 * rather than from the placement prompt. Extra steps follow the placement: rotating about a local
 * axis, replacing a selected element, and copying shared parameters between elements.
 * faceBasedPlacementType must be set before prompting if face-based families should use a specific
 * placement mode.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Interfaces;
using Welvidor.RevitCommonUtils;
using UIOperationCanceledException = Autodesk.Revit.Exceptions.OperationCanceledException;

namespace Welvidor.BelviLix;

public partial class CRevProductInstaller
{
    /// <summary>
    /// Handed to each new CRevProductUpdater, and only when it is non-null, so the updater's own
    /// delegate is otherwise left as it is.
    /// </summary>
    private CRevProductUpdater.newInstanceAddedDelegate m_onNewInstanceAdded;

    /// <summary>
    /// Chooses the Revit face placement mode for face-based families. Values other than the three
    /// mapped ones leave Revit's default option in place.
    /// </summary>
    private CRevFaceBasedPlacementType m_faceBasedPlacementType;

    protected UIDocument m_uiDocument;

    protected Document m_document;

    protected CRevProduct m_product;

    protected Level m_instLevel;

    protected CRevProductElement m_replacedProduct;

    public CRevProductInstaller(UIDocument uiDoc, CRevProduct product)
    {
        m_uiDocument = uiDoc;
        m_document = m_uiDocument.Document;
        m_product = product;
        onNewInstanceAdded = null;
    }

    /// <summary>
    /// With this constructor m_product stays null. promptToInstallOnce takes its product as an
    /// argument instead.
    /// </summary>
    public CRevProductInstaller(UIDocument uiDoc)
    {
        m_uiDocument = uiDoc;
        m_document = m_uiDocument.Document;
        onNewInstanceAdded = null;
    }

    public CRevProductUpdater.newInstanceAddedDelegate onNewInstanceAdded
    {
        get
        {
            CRevProductUpdater.newInstanceAddedDelegate result = m_onNewInstanceAdded;
            return result;
        }
        set
        {
            m_onNewInstanceAdded = value;
        }
    }

    public CRevFaceBasedPlacementType faceBasedPlacementType
    {
        get
        {
            CRevFaceBasedPlacementType result = m_faceBasedPlacementType;
            return result;
        }
        set
        {
            m_faceBasedPlacementType = value;
        }
    }

    /// <summary>
    /// Returns false only when Revit throws InvalidOperationException. Esc ends Revit's placement
    /// session with OperationCanceledException, which is caught, so the method still reports true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    protected bool promptToInstall(CRevProduct product)
    {
        CRevAirTerminal terminal = null;
        PromptForFamilyInstancePlacementOptions terminalOptions = null;
        PromptForFamilyInstancePlacementOptions faceOptions = null;
        try
        {
            // Duct terminals flagged for the side of a duct are placed directly on a duct face.
            // This takes precedence over the face-based branch below.
            if (product.category == BuiltInCategory.OST_DuctTerminal)
            {
                terminal = (CRevAirTerminal)product;
                if (terminal.installSideOfDuct)
                {
                    PromptForFamilyInstancePlacementOptions promptOptions = new PromptForFamilyInstancePlacementOptions();
                    try
                    {
                        terminalOptions = promptOptions;
                        terminalOptions.PlaceAirTerminalOnDuct = true;
                        // The options object is disposed in the finally block whether or not
                        // placement throws.
                        m_uiDocument.PromptForFamilyInstancePlacement(product.familySymbol, terminalOptions);
                    }
                    finally
                    {
                        ((IDisposable)terminalOptions)?.Dispose();
                    }

                    return true;
                }
            }
            // Face-based families get placement options built from faceBasedPlacementType. All
            // other families use the plain prompt with no options.
            if (CRevElement.isFaceBased(product.familySymbol.Family))
            {
                faceOptions = new PromptForFamilyInstancePlacementOptions();
                if (faceBasedPlacementType == CRevFaceBasedPlacementType.VerticalFace)
                {
                    faceOptions.FaceBasedPlacementType = FaceBasedPlacementType.PlaceOnVerticalFace;
                }
                else if (faceBasedPlacementType == CRevFaceBasedPlacementType.Face)
                {
                    faceOptions.FaceBasedPlacementType = FaceBasedPlacementType.PlaceOnFace;
                }
                else if (faceBasedPlacementType == CRevFaceBasedPlacementType.WorkPlane)
                {
                    faceOptions.FaceBasedPlacementType = FaceBasedPlacementType.PlaceOnWorkPlane;
                }

                m_uiDocument.PromptForFamilyInstancePlacement(product.familySymbol, faceOptions);
                return true;
            }
            else
            {
                m_uiDocument.PromptForFamilyInstancePlacement(product.familySymbol);
            }
        }
        catch (UIOperationCanceledException)
        {
        }
        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
        {
            return false;
        }

        GC.KeepAlive(this);
        return true;
    }

    /// <summary>
    /// Runs one placement session for m_product and returns the elements the updater collected, or
    /// null when the status flag comes back false.
    /// </summary>
    public List<Element> promptToInstall()
    {
        UpdaterId updaterId = null;
        CRevProductUpdater deviceUpdater = null;
        Func<CRevProduct, bool> instFunc = null;
        List<Element> added = null;
        // promptToInstallOnce and promptToInstallAndRotateVertically build the same updater id, so
        // all three use one updater identity.
        updaterId = new UpdaterId(GalbeFenModule.activeAddIn.UIApp.Application.ActiveAddInId, new Guid("FBFBF6B2-4C06-42d4-97C1-D1B4EB593EFF"));
        using (deviceUpdater = new CRevProductUpdater(updaterId, m_product))
        {
            // Registration happens before prompting, so instances placed during the prompt reach
            // the updater.
            deviceUpdater.registerUpdater();
            if (onNewInstanceAdded != null)
            {
                deviceUpdater.newInstanceDelegate = onNewInstanceAdded;
            }

            instFunc = promptToInstall;
            bool status = true;
            added = installProduct(m_product, ref status, instFunc, deviceUpdater);
            if (!status)
            {
                return null;
            }

            return added;
        }
    }

    /// <summary>
    /// Like promptToInstall(), but for a given product: the updater gets true as its extra
    /// argument, and only the first collected element is returned.
    /// </summary>
    public Element promptToInstallOnce(CRevProduct product, ref bool status)
    {
        Element result = null;
        UpdaterId updaterId = null;
        CRevProductUpdater deviceUpdater = null;
        Func<CRevProduct, bool> instFunc = null;
        updaterId = new UpdaterId(GalbeFenModule.activeAddIn.UIApp.Application.ActiveAddInId, new Guid("FBFBF6B2-4C06-42d4-97C1-D1B4EB593EFF"));
        using (deviceUpdater = new CRevProductUpdater(updaterId, product, true))
        {
            deviceUpdater.registerUpdater();
            if (onNewInstanceAdded != null)
            {
                deviceUpdater.newInstanceDelegate = onNewInstanceAdded;
            }

            instFunc = promptToInstall;
            result = installProductOnce(product, ref status, instFunc, deviceUpdater);
        }

        return result;
    }

    /// <summary>
    /// Repeats placement sessions, offering a vertical rotation after each one, until a session
    /// yields nothing. It then returns every placed element, or null if none were placed.
    /// </summary>
    public List<Element> promptToInstallAndRotateVertically()
    {
        UpdaterId updaterId = null;
        CRevProductUpdater deviceUpdater = null;
        List<Element> elements = null;
        Func<CRevProduct, bool> instFunc = null;
        List<Element> added = null;
        FamilyInstance inst = null;
        updaterId = new UpdaterId(GalbeFenModule.activeAddIn.UIApp.Application.ActiveAddInId, new Guid("FBFBF6B2-4C06-42d4-97C1-D1B4EB593EFF"));
        using (deviceUpdater = new CRevProductUpdater(updaterId, m_product, true))
        {
            deviceUpdater.registerUpdater();
            if (onNewInstanceAdded != null)
            {
                deviceUpdater.newInstanceDelegate = onNewInstanceAdded;
            }

            instFunc = promptToInstall;
            bool status = true;
            elements = new List<Element>();
            do
            {
                // The updater's list is shared across passes. Clearing it makes each pass see only
                // its own new elements.
                deviceUpdater.addedProductElements.Clear();
                added = installProduct(m_product, ref status, instFunc, deviceUpdater);
                // The loop ends on a false status, a failed prompt (null) or a session that placed
                // nothing.
                if (!status || added == null || added.Count <= 0)
                {
                    break;
                }

                // Only the first element of a pass is offered for rotation.
                inst = (FamilyInstance)added[0];
                promptToRotateVertically(inst);
                // Copies the references out before the next pass clears the updater's list.
                elements.AddRange(added);
            }
            while (true);
            if (elements.Count <= 0)
            {
                return null;
            }

            GC.KeepAlive(this);
            return elements;
        }
    }

    /// <summary>
    /// Sets userCanceled and returns null when no element is picked. Otherwise it returns what
    /// replaceProduct produces for a wrapper of the picked element.
    /// </summary>
    public Element promptToreplaceProduct(CRevSelection selecObj, ref bool userCanceled)
    {
        Element result = null;
        userCanceled = false;
        result = selecObj.selectElement(false);
        Element result2;
        if (result == null)
        {
            userCanceled = true;
            GC.KeepAlive(this);
            result2 = null;
        }
        else
        {
            result2 = replaceProduct(new CRevProductElement(result));
        }

        return result2;
    }

    /// <summary>
    /// Convenience overload that passes true as the third argument of the four-argument
    /// installArray.
    /// </summary>
    public unsafe List<Element> installArray(CGmPointArray* pointArray, double angle_deg, string progressBarText)
    {
        List<Element> elements = installArray(pointArray, angle_deg, true, progressBarText);
        return elements;
    }

    /// <summary>
    /// Subclasses can override this to change how a new product is matched to the one it replaces.
    /// The default delegates to alignSimilarly.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    protected virtual bool alignWithExisting(CRevProductElement newPr, CRevProductElement oldPr)
    {
        bool result;
        bool flag = newPr.alignSimilarly(oldPr);
        GC.KeepAlive(this);
        result = flag;
        return result;
    }

    /// <summary>
    /// True when the two-argument installProduct returns a non-null element.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    protected bool install(CRevProduct product)
    {
        int num;
        if (installProduct(product, true) != null)
        {
            num = 1;
        }
        else
        {
            num = 0;
        }

        bool result = num != 0;
        return result;
    }

    /// <summary>
    /// instFunc runs the interactive placement. If it reports failure, the result is null and
    /// status is left untouched.
    /// </summary>
    protected List<Element> installProduct(CRevProduct product, ref bool status, Func<CRevProduct, bool> instFunc, CRevProductUpdater deviceUpdater)
    {
        if (!instFunc(product))
        {
            GC.KeepAlive(this);
            return null;
        }

        // The returned list is the updater's own list, not a copy, so later clears by the updater
        // affect it.
        List<Element> addedProductElements = deviceUpdater.addedProductElements;
        GC.KeepAlive(this);
        return addedProductElements;
    }

    /// <summary>
    /// Returns the first collected element, or null when nothing was collected.
    /// </summary>
    protected virtual Element installProductOnce(CRevProduct product, ref bool status, Func<CRevProduct, bool> instFunc, CRevProductUpdater deviceUpdater)
    {
        List<Element> elementList = null;
        elementList = installProduct(product, ref status, instFunc, deviceUpdater);
        Element result;
        if (elementList == null || elementList.Count == 0)
        {
            GC.KeepAlive(this);
            result = null;
        }
        else
        {
            Element element = elementList[0];
            GC.KeepAlive(this);
            result = element;
        }
        return result;
    }

    /// <summary>
    /// Always returns true. The rotation is skipped in views other than floor and ceiling plans, or
    /// when the user presses Esc.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    protected bool promptToRotateVertically(FamilyInstance instance)
    {
        bool result;
        if (m_document.ActiveView.ViewType != ViewType.FloorPlan && m_document.ActiveView.ViewType != ViewType.CeilingPlan)
        {
            GC.KeepAlive(this);
            result = true;
        }
        else
        {
            XYZ point = CRevSelection.selectPoint(m_uiDocument, "Click to rotate the instance 90 degrees vertically to given side. Press ESC to skip rotation.");
            if (point != null)
            {
                CRevElement revElement = null;
                Transaction transaction = null;
                using (revElement = new CRevElement(instance))
                {
                    // The click is flattened to the instance's elevation so that the projections
                    // below compare horizontal offsets only.
                    point = new XYZ(point.X, point.Y, revElement.locationPoint.Z);
                    Line handLine = Line.CreateUnbound(revElement.locationPoint, instance.HandOrientation);
                    Line facingLine = Line.CreateUnbound(revElement.locationPoint, instance.FacingOrientation);
                    // The click is projected onto unbound lines through the location point, along
                    // the hand and facing directions.
                    Autodesk.Revit.DB.IntersectionResult iStart = handLine.Project(point);
                    Autodesk.Revit.DB.IntersectionResult iEnd = facingLine.Project(point);
                    Line axis = null;
                    XYZ offset = null;
                    double angle = Math.PI / 2.0;
                    // A nearer projection on the hand line means the click lies mostly along the
                    // facing direction, so the hand line becomes the axis. Example: location
                    // (0,0,0), hand (1,0,0), facing (0,1,0), click (1,5,0). The projections are
                    // (1,0,0) at distance 1 and (0,5,0) at distance 5, so the axis is the hand
                    // line, with offset (0,5,0).
                    if (revElement.locationPoint.DistanceTo(iStart.XYZPoint) < revElement.locationPoint.DistanceTo(iEnd.XYZPoint))
                    {
                        axis = handLine;
                        offset = point.Subtract(iStart.XYZPoint);
                        // In the example, (0,5,0) is not opposite to the facing direction (0,1,0),
                        // so the angle becomes -π/2.
                        if (CRevGeomUtils.isOpposite(instance.FacingOrientation, offset, 0.1) == false)
                        {
                            angle *= -1.0;
                        }
                    }
                    else
                    {
                        // Otherwise the facing line is the axis, and the sign is flipped when the
                        // offset points against the hand direction.
                        axis = facingLine;
                        offset = point.Subtract(iEnd.XYZPoint);
                        if (CRevGeomUtils.isOpposite(instance.HandOrientation, offset, 0.1))
                        {
                            angle *= -1.0;
                        }
                    }

                    // The rotation opens its own transaction, so no transaction of the caller may
                    // be open when this runs.
                    using (transaction = new Transaction(m_document, "Rotate instance"))
                    {
                        transaction.Start();
                        revElement.rotate(axis, angle);
                        transaction.Commit();
                    }
                }
            }

            GC.KeepAlive(this);
            result = true;
        }

        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    protected bool setPostOperationParameters(CRevElement revElem)
    {
        bool result;
        bool flag = true;
        // Regenerating first lets updateElevation read the model after the pending changes. The
        // method always returns true.
        m_document.Regenerate();
        revElem.updateElevation();
        GC.KeepAlive(this);
        result = flag;
        return result;
    }

    /// <summary>
    /// Carries the seven shared system and placement parameters over, for example from a replaced
    /// element to the new one.
    /// </summary>
    protected void copyInstanceParameters(CRevDetailedElement sourceElem, CRevDetailedElement targetElem)
    {
        targetElem.Parameters.copyValueFrom(CSharedParamId.MCAD_PROPERTY_SYSTEM_TYPE, sourceElem.element);
        targetElem.Parameters.copyValueFrom(CSharedParamId.MCAD_PROPERTY_SYSTEM_NAME, sourceElem.element);
        targetElem.Parameters.copyValueFrom(CSharedParamId.MCAD_PROPERTY_FLOW_DIRECTION, sourceElem.element);
        targetElem.Parameters.copyValueFrom(CSharedParamId.MCAD_PROPERTY_INFO, sourceElem.element);
        targetElem.Parameters.copyValueFrom(CSharedParamId.MCAD_PROPERTY_SYSTEM_ABBREV, sourceElem.element);
        targetElem.Parameters.copyValueFrom(CSharedParamId.MCAD_PROPERTY_DIRFIXED, sourceElem.element);
        targetElem.Parameters.copyValueFrom(CSharedParamId.MCAD_PROPERTY_DEFAULT_REVIT_LOCATION, sourceElem.element);
        GC.KeepAlive(this);
    }
}
