/*
 * Wraps a Revit family symbol together with its product data and 2D symbol sources, and owns two
 * native symbol models that must be released. The constructor ties the wrapper to a document and
 * takes the family from the symbol. Most other values are exposed read-only, while the product
 * link, the conflict and non-product flags, the operating area and the symbol id can be set by
 * callers. Disposing frees both native models through Module1.ayxw and clears the pointers.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;
using Welvidor.SymbolUtils;
using System;

namespace Welvidor.BelviLix
{
	public partial class CRevFamilySymbol : IDisposable
	{
		private COperatingArea m_operatingAreaMMDeg;
		private bool m_isNonBelvilixProduct;
		private CRevProduct m_product;
		private bool m_productConflict;
		private Document m_document;
		private Family m_family;
		private FamilySymbol m_familySymbol;
		/// <summary>
		/// hasMain2DSymbol and hasAdditionalSymbol treat a null or empty file name here as absent.
		/// </summary>
		private string m_rfaFileName;
		private string m_twoDSymbolFileName;
		private string m_twoDAdditionalSymbolFileName;
		private BuiltInCategory m_category;
		private string m_familyName;
		private string m_familySymbolName;
		private string m_productId;
		/// <summary>
		/// These native models are owned by this object and freed in deleteSymbols, so pointers
		/// read through mcsSymbol or mcsAdditionalSymbolSymbol must not be used after Dispose.
		/// </summary>
		private unsafe CMcSymbolModel* m_mcsSymbol;
		private unsafe CMcSymbolModel* m_mcsAdditionalSymbol;
		private int m_partClassId;
		private string m_rfaParams;
		private string m_symbolId;
		private string m_AdditionalSymbolId;
		private string m_productCode;
		private symbolTemplateType m_twoDtemplateType;

		/// <summary>
		/// Reads familySymbol.Family immediately, so a null symbol throws NullReferenceException.
		/// rfaParams starts as an empty string rather than null, and both flags are reset through
		/// their property setters.
		/// </summary>
		public CRevFamilySymbol(Document prDoc, FamilySymbol familySymbol)
		{
			m_familySymbol = familySymbol;
			m_document = prDoc;
			m_family = m_familySymbol.Family;
			m_twoDSymbolFileName = null;
			m_rfaParams = "";
			isNonBelvilixProduct = false;
			productConflict = false;
		}

		public FamilySymbol familySymbol
		{
			get
			{
				FamilySymbol disposable_ReturnValue = default;
				disposable_ReturnValue = m_familySymbol;
				return disposable_ReturnValue;
			}
			set
			{
				m_familySymbol = value;
			}
		}
		
		public Family family
		{
			get
			{
				Family disposable_ReturnValue = default;
				disposable_ReturnValue = m_family;
				return disposable_ReturnValue;
			}
			set
			{
				m_family = value;
			}
		}

		public string rfaFileName
		{
			get
			{
				string disposable_ReturnValue = default;
				disposable_ReturnValue = m_rfaFileName;
				return disposable_ReturnValue;
			}
		}
		
		public string twoDSymbolFileName
		{
			get
			{
				string disposable_ReturnValue = default;
				disposable_ReturnValue = m_twoDSymbolFileName;
				return disposable_ReturnValue;
			}
		}
		
		public string twoDAdditionalSymbolFileName
		{
			get
			{
				string disposable_ReturnValue = default;
				disposable_ReturnValue = m_twoDAdditionalSymbolFileName;
				return disposable_ReturnValue;
			}
		}

		public string familyName
		{
			get
			{
				string disposable_ReturnValue = default;
				disposable_ReturnValue = m_familyName;
				return disposable_ReturnValue;
			}
		}
		
		public string familySymbolName
		{
			get
			{
				string disposable_ReturnValue = default;
				disposable_ReturnValue = m_familySymbolName;
				return disposable_ReturnValue;
			}
		}

		public string productId
		{
			get
			{
				string disposable_ReturnValue = default;
				disposable_ReturnValue = m_productId;
				return disposable_ReturnValue;
			}
		}
		
		public string productCode
		{
			get
			{
				string disposable_ReturnValue = default;
				disposable_ReturnValue = m_productCode;
				return disposable_ReturnValue;
			}
		}

		public BuiltInCategory category
		{
			get
			{
				BuiltInCategory disposable_ReturnValue = default;
				disposable_ReturnValue = m_category;
				return disposable_ReturnValue;
			}
		}

		public unsafe CMcSymbolModel* mcsSymbol
		{
			get
			{
				CMcSymbolModel* disposable_ReturnValue = default;
				disposable_ReturnValue = m_mcsSymbol;
				return disposable_ReturnValue;
			}
		}

		public unsafe CMcSymbolModel* mcsAdditionalSymbolSymbol
		{
			get
			{
				CMcSymbolModel* disposable_ReturnValue = default;
				disposable_ReturnValue = m_mcsAdditionalSymbol;
				return disposable_ReturnValue;
			}
		}
		
		/// <summary>
		/// True when either a file name or a native model is present: an empty name with a null
		/// pointer gives false, while a non-empty name alone gives true.
		/// </summary>
		public unsafe bool hasMain2DSymbol
		{
			get
			{
				int ret = 0;
				ret = ((string.IsNullOrEmpty(m_twoDSymbolFileName) && m_mcsSymbol == null) ? 0 : 1);
				bool disposable_ReturnValue = default;
				disposable_ReturnValue = ret != 0;
				return disposable_ReturnValue;
			}
		}

		/// <summary>
		/// Applies the same test as hasMain2DSymbol to the additional symbol's file name and native
		/// model.
		/// </summary>
		public unsafe bool hasAdditionalSymbol
		{
			get
			{
				int ret = 0;
				ret = ((string.IsNullOrEmpty(m_twoDAdditionalSymbolFileName) && m_mcsAdditionalSymbol == null) ? 0 : 1);
				bool disposable_ReturnValue = default;
				disposable_ReturnValue = ret != 0;
				return disposable_ReturnValue;
			}
		}

		public int partClassId
		{
			get
			{
				int disposable_ReturnValue = default;
				disposable_ReturnValue = m_partClassId;
				return disposable_ReturnValue;
			}
		}

		public COperatingArea operatingAreaMMDeg
		{
			get
			{
				COperatingArea disposable_ReturnValue = default;
				disposable_ReturnValue = m_operatingAreaMMDeg;
				return disposable_ReturnValue;
			}
			set
			{
				m_operatingAreaMMDeg = value;
			}
		}

		public string rfaParams
		{
			get
			{
				string disposable_ReturnValue = default;
				disposable_ReturnValue = m_rfaParams;
				return disposable_ReturnValue;
			}
		}

		public string symbolId
		{
			get
			{
				string disposable_ReturnValue = default;
				disposable_ReturnValue = m_symbolId;
				return disposable_ReturnValue;
			}
			set
			{
				m_symbolId = value;
			}
		}

		public bool isNonBelvilixProduct
		{
			get
			{
				bool disposable_ReturnValue = default;
				disposable_ReturnValue = m_isNonBelvilixProduct;
				return disposable_ReturnValue;
			}
			set
			{
				m_isNonBelvilixProduct = value;
			}
		}

		public CRevProduct product
		{
			get
			{
				CRevProduct disposable_ReturnValue = default;
				disposable_ReturnValue = m_product;
				return disposable_ReturnValue;
			}
			set
			{
				m_product = value;
			}
		}

		public bool productConflict
		{
			get
			{
				bool disposable_ReturnValue = default;
				disposable_ReturnValue = m_productConflict;
				return disposable_ReturnValue;
			}
			set
			{
				m_productConflict = value;
			}
		}

		/// <summary>
		/// The native models are released only when called with true; with false nothing is freed.
		/// </summary>
		protected virtual void Dispose(bool A_0)
		{
			if (A_0)
			{
				deleteSymbols();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// Tells the runtime not to finalize this object once its native models have been
			// released.
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Pointers are cleared after release, so a second Dispose does not pass the same pointers to
		/// the native call again.
		/// </summary>
		private unsafe void deleteSymbols()
		{
			if (m_mcsSymbol != null)
			{
				Module1.ayxw(m_mcsSymbol, 1u);
				m_mcsSymbol = null;
			}

			if (m_mcsAdditionalSymbol != null)
			{
				Module1.ayxw(m_mcsAdditionalSymbol, 1u);
				m_mcsAdditionalSymbol = null;
			}
			GC.KeepAlive(this);
		}
	}
}
