using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix;

public partial class CRevProductInstaller
{
    /// <summary>
    /// Prompts the user to place the product, as promptToInstall does for the installer's own
    /// product: the instances placed are collected by a product updater and returned; null when
    /// the placement fails.
    /// </summary>
    protected List<Element> installProduct(CRevProduct product, bool status)
    {
        UpdaterId updaterId = new UpdaterId(GalbeFenModule.activeAddIn.UIApp.Application.ActiveAddInId, new Guid("FBFBF6B2-4C06-42d4-97C1-D1B4EB593EFF"));
        using (CRevProductUpdater deviceUpdater = new CRevProductUpdater(updaterId, product))
        {
            deviceUpdater.registerUpdater();
            if (onNewInstanceAdded != null)
            {
                deviceUpdater.newInstanceDelegate = onNewInstanceAdded;
            }
            return installProduct(product, ref status, promptToInstall, deviceUpdater);
        }
    }
}
