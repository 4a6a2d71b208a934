// Stand-in for the native engine's product 3D model lookup that CRevUtil.getQmodel3DGeometry calls. No product database here: no model is found.
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public partial class CRevUtil
    {
        public static unsafe bool getQmodel3DGeometry(CMrvProject* prj, CQpd.partClassId pcId, string productId, Dictionary<string, string> parameters, ref Qdraw.C3dGeometry geom) => false;
    }
}
