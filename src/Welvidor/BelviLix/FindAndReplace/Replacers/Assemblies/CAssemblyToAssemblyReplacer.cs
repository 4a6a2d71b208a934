/*
 * Gives the product as a CRevAssemblyProduct, or null when it is another type.
 */
namespace Welvidor.BelviLix.FindAndReplace.Replacers.Assemblies
{
	internal abstract class CAssemblyToAssemblyReplacer : CAssemblyReplacer
	{
		protected CRevAssemblyProduct getProduct()
		{
			return m_product as CRevAssemblyProduct;
		}
	}
}
