using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public abstract partial class CRevMcsSymbol
    {
        /// <summary>
        /// A symbol of the symbol group for the document, drawn at the scale factor; it holds no
        /// symbol model until one is selected, read or set.
        /// </summary>
        protected CRevMcsSymbol(int symbolGroup, Document document, UIDocument uiDocument, double scaleFactor)
        {
            m_symbolGroup = symbolGroup;
            m_document = document;
            m_uiDocument = uiDocument;
            m_scaleFactor = scaleFactor;
        }

        /// <summary>Takes the symbol model in place of the one held, which is released.</summary>
        protected unsafe void setSymbol(CMcSymbolModel* symbol)
        {
            if (m_symbolModel == symbol)
                return;
            dispose();
            m_symbolModel = symbol;
        }

        /// <summary>Lets the user choose a symbol of the group in the engine's symbol browser; false when none is chosen.</summary>
        public unsafe bool selectSymbol(IntPtr hwnd)
        {
            CMcSymbolModel* symbol = newSymbolModel();
            if (!MrvNative.selectSymbol(CRevDocument.get(m_document).datasetProject(), m_symbolGroup, hwnd, symbol))
            {
                Marshal.FreeHGlobal((IntPtr)symbol);
                return false;
            }
            setSymbol(symbol);
            return true;
        }

        /// <summary>
        /// A preview of the symbol; the engine draws it, so without the engine there is none
        /// (null).
        /// </summary>
        public System.Drawing.Image getPreviewImg(int width, int height)
        {
            return null;
        }

        /// <summary>
        /// The annotation family type made from the symbol model; the engine's family builder
        /// makes it, so without the engine there is none (null).
        /// </summary>
        public FamilySymbol createSymbol()
        {
            return null;
        }

        /// <summary>
        /// The elements the symbol family type brings into the document: its family and the
        /// family's types.
        /// </summary>
        public List<Element> installSymbol(FamilySymbol familySymbol)
        {
            List<Element> elements = new List<Element>();
            if (familySymbol == null)
                return elements;
            if (!familySymbol.IsActive)
                familySymbol.Activate();
            elements.Add(familySymbol.Family);
            foreach (ElementId id in familySymbol.Family.GetFamilySymbolIds())
                elements.Add(m_document.GetElement(id));
            return elements;
        }

        /// <summary>Takes the symbol the family names from the document's dataset; false when it has none.</summary>
        public unsafe bool readSymbol(Family family)
        {
            string id = readSymbolId(family);
            CMcSymbolModel* symbol = newSymbolModel();
            if (!findSymbolModel(m_document, id, symbol))
            {
                Marshal.FreeHGlobal((IntPtr)symbol);
                return false;
            }
            setSymbol(symbol);
            return true;
        }

        /// <summary>Writes the held symbol's id into the family's product data; false without a symbol.</summary>
        public unsafe bool saveSymbol(Family family)
        {
            string id = MrvNative.symbolId(m_symbolModel);
            if (family == null || string.IsNullOrEmpty(id))
                return false;
            new CMagiProductData(family).symbolId = id;
            return true;
        }

        /// <summary>The id of the symbol the family's product data names; empty when none.</summary>
        public string readSymbolId(Family family)
        {
            return family == null ? string.Empty : new CMagiProductData(family).symbolId ?? string.Empty;
        }

        private static unsafe CMcSymbolModel* newSymbolModel()
        {
            CMcSymbolModel* symbol = (CMcSymbolModel*)Marshal.AllocHGlobal(Math.Max(sizeof(CMcSymbolModel), 1));
            *symbol = default(CMcSymbolModel);
            return symbol;
        }
    }
}
