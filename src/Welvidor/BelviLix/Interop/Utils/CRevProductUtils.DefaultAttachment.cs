using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Interop.Utils
{
	public partial class CRevProductUtils
	{
		/// <summary>
		/// The attachment a product gets by default; null, since no file or engine table gives
		/// default attachments.
		/// </summary>
		public static CRevAttachedProduct findDefaultAttahment(Document document, CRevProduct product, int index)
		{
			return null;
		}
	}
}
