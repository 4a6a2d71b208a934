using System;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// The view model of the schematic assembly window; its id names the window's view model
    /// for the window manager, one id for the whole session.
    /// </summary>
    public partial class SchematicAssemblyVM
    {
        public static readonly string SchematicAssemblyVmId = Guid.NewGuid().ToString();
    }
}
