using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Autodesk.Revit.Attributes;
using Welvidor.BelviLix.BCF;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Opens the BCF manager window on an empty project, as the general BCF report opens it, but
    /// with no report behind it.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CExtBcfManager : CExtBaseCommand
    {
        private protected override bool performCommandTasks()
        {
            new CRevBcfManager(m_uiDocument, m_uiDocument.Application.Application.Username, new CBcfProject(),
                new Dictionary<Guid, CBcfvViewpoint>(), new Dictionary<Guid, BitmapImage>(), null).run();
            return true;
        }
    }
}
