using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Welvidor.BelviLix.Interop;

namespace Welvidor.BelviLix;

public partial class CRevProductInstaller
{
    /// <summary>
    /// Places the product by the picked pipe: at the picked point projected on the pipe (side of
    /// curve), or at the pipe's end nearest to the picked point (end of curve). The new instance
    /// is reported through onNewInstanceAdded.
    /// </summary>
    public bool installNextToPipe(CRevProductInstallTarget target, CRevProductInstallationType installationType)
    {
        CRevCurveElement curve = target.targetCurve;
        if (curve == null)
            return false;
        XYZ picked = target.projectedPoint ?? target.targetPoint ?? curve.startPoint;
        XYZ location = picked;
        if (installationType == CRevProductInstallationType.EndOfCurve)
            location = picked.DistanceTo(curve.startPoint) <= picked.DistanceTo(curve.endPoint) ? curve.startPoint : curve.endPoint;
        return placeInstance(location, curve.level) != null;
    }

    /// <summary>
    /// Places the product at the end of the referenced curve nearest to the picked point; false
    /// when the reference is no curve or nothing could be placed.
    /// </summary>
    public bool installEndOfCurve(Reference reference, ref FamilyInstance instance)
    {
        Element element = m_document.GetElement(reference);
        Curve curve = (element?.Location as LocationCurve)?.Curve;
        if (curve == null)
            return false;
        XYZ start = curve.GetEndPoint(0), end = curve.GetEndPoint(1);
        XYZ picked = reference.GlobalPoint ?? start;
        instance = placeInstance(picked.DistanceTo(start) <= picked.DistanceTo(end) ? start : end, m_document.GetElement(element.LevelId) as Level);
        return instance != null;
    }

    /// <summary>
    /// Prompts for curves, one at a time, and places the product at the end of each one picked,
    /// until the user picks nothing. The system class and automatic sizing have no engine
    /// behind them here: the product keeps its own size. Returns the instances placed.
    /// </summary>
    public List<Element> installEndOfCurve(int systemClass, bool autoSizing)
    {
        List<Element> placed = new List<Element>();
        while (true)
        {
            Reference reference = null;
            try
            {
                reference = m_uiDocument.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element, CRevString.localStr(22654, "Select a host for the component."));
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
            }
            if (reference == null)
                break;
            FamilyInstance instance = null;
            if (installEndOfCurve(reference, ref instance))
                placed.Add(instance);
        }
        return placed;
    }

    /// <summary>
    /// Places the attachment's active size at the host instance's location. On success the
    /// result's last message refers to the pair (host id, attachment id).
    /// </summary>
    public CRevOperationResult installAttachedProduct(CRevAttachedProduct attachedProduct, FamilyInstance host)
    {
        CRevOperationResult result = new CRevOperationResult();
        CRevProduct product = attachedProduct.productFamily.sizeData.activeVariant as CRevProduct;
        XYZ location = (host.Location as LocationPoint)?.Point;
        if (product == null || location == null)
        {
            result.addResultMessage(CRevString.localStr(70336, "Attached product size not found."), -1, CRevResultMessage.ResultType.Error);
            return result;
        }
        CRevProduct hostProduct = m_product;
        m_product = product;
        FamilyInstance attached = placeInstance(location, m_document.GetElement(host.LevelId) as Level);
        m_product = hostProduct;
        if (attached == null)
        {
            result.addResultMessage(CRevString.localStr(70336, "Attached product size not found."), -1, CRevResultMessage.ResultType.Error);
            return result;
        }
        result.addResultMessage(product.id, 0, CRevResultMessage.ResultType.Info, new Tuple<ElementId, ElementId>(host.Id, attached.Id));
        return result;
    }

    /// <summary>
    /// A FamilyInstance of the product's symbol at the point, in a transaction of its own; the
    /// symbol is loaded when the product has none in the document yet.
    /// </summary>
    private FamilyInstance placeInstance(XYZ location, Level level)
    {
        FamilyInstance instance = null;
        using (Transaction transaction = new Transaction(m_document, "Install product"))
        {
            transaction.Start();
            FamilySymbol symbol = m_product.familySymbol != null && m_product.familySymbol.IsValidObject ? m_product.familySymbol : loadProductSymbol();
            if (symbol == null)
            {
                transaction.RollBack();
                return null;
            }
            if (!symbol.IsActive)
                symbol.Activate();
            instance = m_document.Create.NewFamilyInstance(location, symbol, level ?? m_instLevel ?? m_document.ActiveView.GenLevel, StructuralType.NonStructural);
            transaction.Commit();
        }
        onNewInstanceAdded?.Invoke(instance);
        return instance;
    }
}
