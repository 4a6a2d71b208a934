using System;
using System.Runtime.CompilerServices;
using Welvidor.BelviLix.IoC;


namespace Welvidor.BelviLix
{
    public static class MCREV
    {
        public static bool Init()
        {
            //Forcing install product initialization before MEP init, because applications may be using MCInstallProduct getter, which may crash, because MEP is not initialized before interfaced is used somewhere else
            Type helperType = typeof(ProductInstallHelper);
            // Running the static constructor here makes the helper's type initializer run now,
            // before any API module starts, instead of on first member access.
            RuntimeHelpers.RunClassConstructor(helperType.TypeHandle);
            helperType = typeof(DatasetHelper);
            RuntimeHelpers.RunClassConstructor(helperType.TypeHandle);
            // Short-circuits: the V5 module is only initialized when V1 succeeds, and false from
            // either fails the whole init.
            return API.V1.ApiModule.Init() && API.V5.ApiModule.Init();
        }
    }
}
