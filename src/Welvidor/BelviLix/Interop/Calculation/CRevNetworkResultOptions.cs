/*
 * Holds a pair of options for network results: a route-highlight flag and an integer result type.
 * The booleans are marshalled as one-byte values for native interop.
 */
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public struct CRevNetworkResultOptions
    {
        private bool _highLightIndexRoute;
        private int _resType;
        public CRevNetworkResultOptions([MarshalAs(UnmanagedType.U1)] bool highLightIndexRoute, int resType)
            : this()
        {
            this.highLightIndexRoute = highLightIndexRoute;
            this.resultType = resType;
        }
        public bool highLightIndexRoute { [return: MarshalAs(UnmanagedType.U1)] get { return _highLightIndexRoute; } [param: MarshalAs(UnmanagedType.U1)] set { _highLightIndexRoute = value; } }
        public int resultType { get { return _resType; } set { _resType = value; } }
    }
}
