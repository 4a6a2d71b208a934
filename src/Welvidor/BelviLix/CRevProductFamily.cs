using System;
using System.Drawing;
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// BelviLix product family wrapper class that encapsulates the data from cQpd.
	/// </summary>
	public partial class CRevProductFamily : IRevProductFamily, IRevPropertyObject, ICloneable, IDisposable
	{
		private bool m_isMC;
		private CRevProductClassification m_classification;
		private bool m_owsp;
		private bool m_sli;
		private Autodesk.Revit.DB.FamilySymbol m_pis;
		private unsafe global::CMrvProject* m_mrv;
		private unsafe global::CMcSymbolModel* m_symbol;
		private unsafe global::CMcSymbolModel* m_additionalSymbol;
		private Image m_symbolImage;
		private Image m_additionalSymbolImage;
		private Image m_attachedProductImage;
		private readonly CRevPropertyContainer m_dataProperties;
		private readonly CRevPropertyContainer m_infoProperties;
		private unsafe global::CPrjProduct* m_pr;
		private CRevDocument m_rDoc;
		private CRevProductSizeData m_productsizeData;

		/// <summary>
		/// protected constructor that is used in the creation of the object. 
		/// It houses a CRevProduct object that acts as a template upon wich new sizes are added to the size list.
		/// </summary>
		/// <param name="product">
		/// The first member of the product family
		/// </param>
		/// <param name="familySizingMode">
		/// sizing mode for this product family  
		/// </param>
		protected CRevProductFamily(CRevProduct product, short familySizingMode)
		: base()
		{
			bool oneSize;
			m_dataProperties = new CRevPropertyContainer();
			m_infoProperties = new CRevPropertyContainer();
			// Overwritten at once by the product's classification; the family only holds a
			// reference to it and does not copy it.
			classification = CRevProductClassification.empty;
			classification = product.classification;
			// The template product becomes the active variant of a size data object with no
			// variants. Size data is then built on the first sizeData read.
			m_productsizeData = new CRevProductSizeData((IRevProduct)product);
			m_productsizeData.sizingMode = familySizingMode;
			// Mode 0 is the one-size marker; isEmpty in the size data uses the same rule.
			if ((familySizingMode == 0))
			{ 
				oneSize = true;
			} else
			{ 
				oneSize = false;
			}
			isOneSizeProduct = oneSize;
			sizeListIniatilized = false;
			// Default properties are seeded so that id and description can call ToString on a
			// value. Product code and family name are not seeded here.
			m_dataProperties.setPropertyValue("name", ((string) (string.Empty)));
			m_dataProperties.setPropertyValue("manufacturer", ((string) (string.Empty)));
			m_dataProperties.setPropertyValue("description", ((string) (string.Empty)));
			m_dataProperties.setPropertyValue("usercode", ((string) (string.Empty)));
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// protected constructor that is used in the creation of the object. 
		/// It has a list of products that are or that can be added into the objects size list.
		/// </summary>
		/// <param name="productClassification">
		/// classification of this product
		/// </param>
		/// <param name="familySizingMode">
		/// sizing mode for this product family  
		/// </param>
		/// <param name="variants">
		/// List of variant products that this family containes
		/// </param>
		protected CRevProductFamily(CRevProductClassification productClassification, short familySizingMode, global::System.Collections.Generic.List<IRevProduct> variants)
		: base()
		{
			bool oneSize;
			m_dataProperties = new CRevPropertyContainer();
			m_infoProperties = new CRevPropertyContainer();
			// A non-null list counts as already loaded, even when it has no items, so
			// fetchSizeData is skipped. A null list leaves loading to the first sizeData read.
			sizeListIniatilized = false;
			if ((variants != null))
			{ 
				m_productsizeData = new CRevProductSizeData(variants);
				sizeListIniatilized = true;
			} else
			{
				var emptyVariants = new global::System.Collections.Generic.List<IRevProduct>();
				m_productsizeData = new CRevProductSizeData(emptyVariants);
			}
			m_productsizeData.sizingMode = familySizingMode;
			classification = productClassification;
			if ((familySizingMode == 0))
			{ 
				oneSize = true;
			} else
			{ 
				oneSize = false;
			}
			isOneSizeProduct = oneSize;
			m_dataProperties.setPropertyValue("name", ((string) (string.Empty)));
			m_dataProperties.setPropertyValue("manufacturer", ((string) (string.Empty)));
			m_dataProperties.setPropertyValue("description", ((string) (string.Empty)));
			m_dataProperties.setPropertyValue("usercode", ((string) (string.Empty)));
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// Name/Id property for the family from revit and MC/CAD point of view
		/// </summary>
		public virtual string id
		{
			get
			{ 
				// Depends on the "name" value being set; the constructors seed it as empty.
				string value = dataProperties.propertyValue("name").ToString();
				System.GC.KeepAlive(this);
				string result = value;
				return result;
			}
			set
			{ 
				dataProperties.setPropertyValue("name", ((string) (value)));
				System.GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// property that sets/gets the code for the product family
		/// </summary>
		public virtual string code
		{
			get
			{ 
				// "productcode" is not seeded by the constructors, so reading it first depends on
				// what propertyValue returns for a missing key.
				string value = dataProperties.propertyValue("productcode").ToString();
				System.GC.KeepAlive(this);
				string result = value;
				return result;
			}
			set
			{ 
				dataProperties.setPropertyValue("productcode", ((string) (value)));
				System.GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// property that sets/gets the description for the product family
		/// </summary>
		public virtual string description
		{
			get
			{ 
				string value = dataProperties.propertyValue("description").ToString();
				System.GC.KeepAlive(this);
				string result = value;
				return result;
			}
			set
			{ 
				dataProperties.setPropertyValue("description", ((string) (value)));
				System.GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// property that sets/gets the Part catalog header id (legasy from Autocad)
		/// </summary>
		public virtual string headerId
		{
			get
			{ 
				// "familyname" is not seeded either; the same applies as for code.
				string value = dataProperties.propertyValue("familyname").ToString();
				System.GC.KeepAlive(this);
				string result = value;
				return result;
			}
			set
			{ 
				dataProperties.setPropertyValue("familyname", ((string) (value)));
				System.GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// indicator if this is a magi family or not
		/// </summary>
		public virtual bool isMC
		{
			[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool result = m_isMC;
				return result;
			}
			[param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{ 
				m_isMC = value;
			}
		}

		/// <summary>
		/// The classification of the product
		/// </summary>
		public virtual CRevProductClassification classification
		{
			get
			{
				CRevProductClassification result = m_classification;
				return result;
			}
			set
			{ 
				m_classification = value;
			}
		}
		/// <summary>
		/// size data of this family object
		/// </summary>
		public virtual IRevSizeData sizeData
		{
			get
			{
				// Lazy: the first read calls fetchSizeData, then sets the flag so later reads
				// return the cached data. The flag is not set if fetchSizeData throws, so the next
				// read tries again.
				if ((sizeListIniatilized == false))
				{ 
					fetchSizeData();
					sizeListIniatilized = true;
				}
				IRevSizeData result = m_productsizeData;
				return result;
			}
			set
			{
				// Size data belongs to the family; it can only change through the object returned
				// by the getter.
				throw new global::System.InvalidOperationException("Setting the size data externally not supported.");
			}
		}

		/// <summary>
		/// Property exposing the main symbol image
		/// </summary>
		public virtual unsafe Image symbolImage
		{
			get
			{
				Image result;
				// Images are cached after the first load. With no native symbol this returns null
				// and the cache stays empty, so every later read checks again.
				if ((m_symbolImage != null))
				{ 
					result = m_symbolImage;
				} else
				{
					if (m_symbol != null)
					{
						// The image is built from native memory owned by this object, so the load
						// must happen before the symbol is released on disposal.
						m_symbolImage = CRevImageMngr.commonManager.loadSymbolImage(m_symbol);
					}
					System.GC.KeepAlive(this);
					result = m_symbolImage;
				}
				return result;
			}
		}

		/// <summary>
		/// Property exposing the additional symbol image
		/// </summary>
		public virtual unsafe Image additionalSymbolImage
		{
			get
			{
				Image result;
				if ((m_additionalSymbolImage != null))
				{ 
					result = m_additionalSymbolImage;
				} else
				{
					if (m_additionalSymbol != null)
					{
						m_additionalSymbolImage = CRevImageMngr.commonManager.loadAdditionalSymbolImage(m_additionalSymbol);
					}
					System.GC.KeepAlive(this);
					result = m_additionalSymbolImage;
				}
				return result;
			}
		}
		/// <summary>
		/// Boolean propery that indicates if the current object is a one size product or not
		/// </summary>
		public virtual bool isOneSizeProduct
		{
			[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool result = m_owsp;
				return result;
			}
			[param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				m_owsp = value;
			}
		}

		/// <summary>
		/// indicator of if the list has been initiated or not
		/// </summary>
		public bool sizeListIniatilized
		{
			[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool result = m_sli;
				return result;
			}
			[param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				m_sli = value;
			}
		}
		/// <summary>
		/// Preview image of the product family, from its preview symbol.
		/// </summary>
		public virtual Image previewImage
		{
			get
			{
				Image result = m_rDoc.projectImageManager.loadPreviewImage((int)classification.partClassId, code, string.Empty, isMC, previewImageSymbol);
				System.GC.KeepAlive(this);
				return result;
			}
		}

		/// <summary>
		/// property for the preview symbol
		/// </summary>
		public Autodesk.Revit.DB.FamilySymbol previewImageSymbol
		{
			get
			{
				Autodesk.Revit.DB.FamilySymbol result = m_pis;
				return result;
			}
			set
			{ 
				m_pis = value;
			}
		}
		/// <summary>
		/// Property for the data properties for the product
		/// </summary>
		public virtual CRevPropertyContainer dataProperties
		{
			get
			{
				CRevPropertyContainer result = m_dataProperties;
				return result;
			}
		}

		/// <summary>
		/// property for the info properties for the product
		/// </summary>
		public virtual CRevPropertyContainer infoProperties
		{
			get
			{
				CRevPropertyContainer result = m_infoProperties;
				return result;
			}
		}

		/// <summary>
		/// Property for symbol
		/// </summary>
		public unsafe global::CMcSymbolModel * symbol
		{
			get
			{
				// Returns the raw pointer owned by this family; it is invalid once the family is
				// disposed, and callers must not delete it.
				global::CMcSymbolModel * result = m_symbol;
				return result;
			}
		}

		/// <summary>
		/// Property for additional symbol
		/// </summary>
		public unsafe global::CMcSymbolModel * additionalSymbol
		{
			get
			{
				global::CMcSymbolModel * result = m_additionalSymbol;
				return result;
			}
		}

		/// <summary>
		/// Releases the resources held by this object
		/// </summary>
		private void disposeManaged()
		{
			releaseSymbols();
		}

		/// <summary>
		/// Deletes the native symbol models owned by this object
		/// </summary>
		private unsafe void releaseSymbols()
		{
			if (m_symbol != null)
			{
				// The fields are set to null after deletion, so a second call to Dispose
				// does not delete the same native memory again.
				global::Module1.deleteSymbolModel(m_symbol, 1u);
				m_symbol = null;
			}
			if (m_additionalSymbol != null)
			{
				global::Module1.deleteSymbolModel(m_additionalSymbol, 1u);
				m_additionalSymbol = null;
			}
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// Disposes the object
		/// </summary>
		/// <param name="disposing">
		/// true when called from Dispose, false when called from the finalizer
		/// </param>
		[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			// Both paths free only the native symbols. Managed images are not disposed here.
			if (disposing)
			{
				disposeManaged();
			} else
			{
				releaseSymbols();
			}
		}

		/// <summary>
		/// Disposes the object
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// SuppressFinalize runs only after the native symbols have been freed, so a finalizer
			// cannot free them a second time after a normal Dispose.
			System.GC.SuppressFinalize(this);
			System.GC.KeepAlive(this);
		}
	}
}
