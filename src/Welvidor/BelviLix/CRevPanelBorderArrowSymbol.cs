/*
 * Concrete symbol that passes the fixed arguments 960 and 100 to the base constructor. The copy
 * constructor adopts another instance's native symbol model through setSymbol. Its Dispose
 * override runs an empty local cleanup and then always disposes the base.
 */
using System;
using System.Runtime.ExceptionServices;

namespace Welvidor.BelviLix
{    
    public class CRevPanelBorderArrowSymbol : CRevMcsSymbol
    {
        public unsafe CRevPanelBorderArrowSymbol(CRevPanelBorderArrowSymbol mcsSymbol, Autodesk.Revit.DB.Document documnt, Autodesk.Revit.UI.UIDocument uiDocument) 
            : this(documnt, uiDocument)
        {
            // The flag stays false if mcsSymbol is null or setSymbol throws. In that case, the
            // finally block disposes the partly built object before the exception propagates.
            bool success = false;
            try
            {
                setSymbol(mcsSymbol.getSymbol());
                GC.KeepAlive(this);
                success = true;
            }
            finally
            {
                if (!success)
                {
                    Dispose();
                }
            }

        }

        public CRevPanelBorderArrowSymbol(Autodesk.Revit.DB.Document documnt, Autodesk.Revit.UI.UIDocument uiDocument) : base(960, documnt, uiDocument, 100) { }
        private void dispose(){}
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    dispose();
                }
                finally
                {
                    // Because this is in a finally block, base disposal runs even if the local
                    // cleanup throws.
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
