/*
 * Exposes the class's format method, which maps a Revit element to text, as a delegate for callers
 * expecting a Func.
 */
using System;

using Welvidor;
using Welvidor.BelviLix;

using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.RunningIndex
{
    public partial class CTextNoteFormatter
    {
        public CTextNoteFormatter() { }


        public Func<CRevElement, string> func()
        {
            Func<CRevElement, string> funcRet = format;
            return funcRet;
        }

    }
}
