using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
	public partial class CRevFamilySymbol
	{
		/// <summary>
		/// The family symbol a product is loaded as: its files, names, ids and 2D symbols, and the
		/// family and type already in the document, if any. The 2D symbols stay the product's:
		/// do not dispose this object while the product is in use.
		/// </summary>
		public unsafe CRevFamilySymbol(Document prDoc, CRevProduct product)
		{
			m_document = prDoc;
			m_product = product;
			m_rfaFileName = product.rfa3dFileName;
			m_twoDSymbolFileName = product.rfa2dFileName;
			m_twoDAdditionalSymbolFileName = product.rfaAdditional2dFileName;
			m_category = product.category;
			m_familyName = product.familyName;
			m_familySymbolName = product.productId;
			m_productId = product.productId;
			m_productCode = product.productCode;
			m_mcsSymbol = product.mcs2DSymbol;
			m_mcsAdditionalSymbol = product.mcsAdditional2DSymbol;
			m_partClassId = (int)product.classification.partClassId;
			m_rfaParams = product.rfaParams ?? "";
			m_operatingAreaMMDeg = product.operatingAreaMMDeg;
			m_family = ElementIter.Family(prDoc, product.category, product.familyName);
			m_familySymbol = CRevElementIter.productFamilySymbol(prDoc, product.category, product.familyName, product.productId);
			isNonBelvilixProduct = false;
			productConflict = false;
		}
	}
}
