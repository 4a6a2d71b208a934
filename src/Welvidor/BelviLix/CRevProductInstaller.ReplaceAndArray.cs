using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Welvidor.BelviLix;

public partial class CRevProductInstaller
{
    /// <summary>
    /// Puts the installer's product in place of the given one: the new instance takes the old
    /// one's place, level and alignment and its system data, and the old one is deleted. Null
    /// when the product cannot be loaded or the old element has no point location.
    /// </summary>
    public Element replaceProduct(CRevProductElement oldProduct)
    {
        m_replacedProduct = oldProduct;
        XYZ location = oldProduct.locationPoint;
        if (location == null)
            return null;

        Element result = null;
        using (Transaction transaction = new Transaction(m_document, "Replace product"))
        {
            transaction.Start();
            FamilySymbol symbol = loadProductSymbol();
            if (symbol == null)
            {
                transaction.RollBack();
                return null;
            }

            FamilyInstance instance = m_document.Create.NewFamilyInstance(location, symbol, oldProduct.level, StructuralType.NonStructural);
            CRevProductElement newProduct = new CRevProductElement(instance);
            alignWithExisting(newProduct, oldProduct);
            copyInstanceParameters(oldProduct, newProduct);
            m_document.Delete(oldProduct.element.Id);
            setPostOperationParameters(newProduct);
            transaction.Commit();
            result = instance;
        }
        return result;
    }

    /// <summary>
    /// Places the installer's product at each point of the array (mm), turned by the angle about
    /// the vertical, on the active view's level. With showProgress a progress bar with the text
    /// follows the placing and can cancel it. Returns the instances placed.
    /// </summary>
    public unsafe List<Element> installArray(CGmPointArray* pointArray, double angle_deg, bool showProgress, string progressBarText)
    {
        List<Element> elements = new List<Element>();
        int count = Module1.bbrr(pointArray);
        if (count == 0)
            return elements;

        CRevThreadedProgressBar progressBar = null;
        if (showProgress)
        {
            progressBar = new CRevThreadedProgressBar();
            progressBar.start(0, count, 1, progressBarText, progressBarText, true);
        }

        try
        {
            using (Transaction transaction = new Transaction(m_document, progressBarText))
            {
                transaction.Start();
                FamilySymbol symbol = loadProductSymbol();
                if (symbol == null)
                {
                    transaction.RollBack();
                    return elements;
                }

                Level level = m_instLevel ?? m_document.ActiveView.GenLevel;
                for (int i = 0; i < count; i++)
                {
                    if (progressBar != null && !progressBar.step())
                        break;

                    double x, y, z;
                    NativeMethods.gmPointCoordinates((CGmPoint*)((CObjArray*)pointArray)->items[i], out x, out y, out z);
                    XYZ point = new XYZ(UnitUtils.ConvertToInternalUnits(x, UnitTypeId.Millimeters), UnitUtils.ConvertToInternalUnits(y, UnitTypeId.Millimeters), UnitUtils.ConvertToInternalUnits(z, UnitTypeId.Millimeters));
                    FamilyInstance instance = m_document.Create.NewFamilyInstance(point, symbol, level, StructuralType.NonStructural);
                    if (Math.Abs(angle_deg) > 1e-9)
                        ElementTransformUtils.RotateElement(m_document, instance.Id, Line.CreateBound(point, point + XYZ.BasisZ), angle_deg * Math.PI / 180.0);
                    elements.Add(instance);
                }
                transaction.Commit();
            }
        }
        finally
        {
            progressBar?.stop();
        }
        return elements;
    }

    /// <summary>The product's type in the document, loaded when needed.</summary>
    private unsafe FamilySymbol loadProductSymbol()
    {
        FamilySymbol symbol = m_product.loadToProjectAndSetParams(m_document, m_product.sourceProject);
        if (symbol != null && !symbol.IsActive)
            symbol.Activate();
        return symbol;
    }
}
