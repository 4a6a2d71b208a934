/*
 * Declares a product without a dataset and the assembly product built on it, which takes its Revit
 * category from the CRevAssemblyType it holds.
 */
using System;
using Autodesk.Revit.DB;
using Welvidor;

namespace Welvidor.BelviLix
{
    internal abstract class CRevNoDatasetProduct : CRevProduct
    {
    }
    internal class CRevAssemblyProduct : CRevNoDatasetProduct
    {
        protected CRevAssemblyType m_assemblyType;

        public CRevAssemblyType assemblyType
        {
            get
            {
                CRevAssemblyType result = m_assemblyType;
                return result;
            }
            set
            {
                m_assemblyType = value;
            }
        }

        /// <summary>
        /// Reads through m_assemblyType, so after the parameterless constructor assemblyType must
        /// be set before this is read, or a NullReferenceException is thrown.
        /// </summary>
        public override BuiltInCategory category
        {
            get
            {
                BuiltInCategory result = m_assemblyType.category;
                return result;
            }
        }

        public CRevAssemblyProduct(CRevAssemblyType asmType)
        {
            if (asmType == null)
            {
                throw new ArgumentException("asmType is null");
            }
            m_assemblyType = asmType;
        }

        public CRevAssemblyProduct()
        {
            m_assemblyType = null;
        }
    }
}
