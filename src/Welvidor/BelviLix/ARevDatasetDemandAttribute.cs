/*
 * Declares an attribute for classes that carries two flags: whether a dataset is needed, and
 * whether that need may be ignored. Both flags are set by the constructors and stay writable
 * afterwards through the properties.
 */
namespace Welvidor.BelviLix
{

    [global::System.AttributeUsageAttribute(global::System.AttributeTargets.Class)]
    public class ARevDatasetDemandAttribute : global::System.Attribute
    {

        private bool m_datasetNeeded = false;
        private bool m_canBeIgnored = false;

        public ARevDatasetDemandAttribute(bool aDatasetNeeded, bool aCanBeIgnored)
        {
            datasetNeeded = aDatasetNeeded;
            canBeIgnored = aCanBeIgnored;
        }

        /// <summary>
        /// The one-argument form always sets canBeIgnored to false. It gives the same result as
        /// calling the two-argument constructor with false as the second value.
        /// </summary>
        public ARevDatasetDemandAttribute(bool aDatasetNeeded)
        {
            datasetNeeded = aDatasetNeeded;
            canBeIgnored = false;
        }

        public bool datasetNeeded
        {
            // The MarshalAs U1 markers make the flag cross into unmanaged code as a single
            // unsigned byte, on both the getter's return and the setter's parameter.
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
            get { return m_datasetNeeded; }
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
            set { m_datasetNeeded = value; }
        }

        public bool canBeIgnored
        {
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
            get { return m_canBeIgnored; }
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
            set { m_canBeIgnored = value; }
        }

    }

}
