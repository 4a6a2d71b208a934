/*
 * Holds the product-selection state for one Revit document: a list of product sources, the active
 * source, and the current reference instance, installation options and picked space. Sources are
 * added with addProductSource. The active source is chosen by name through setActiveSource, which
 * relies on productSourceByName. getFamily looks up a product's family in the stored document by
 * family name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interfaces;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// Менеджер источников продуктов
	/// </summary>
	public partial class CRevProductManager
	{
		public CRevProductManager(Document doc)
		{
			m_document = doc;
			m_sources = new List<IRevProductSource>();
		}



		public IRevProductSource activeSource
		{
			get
			{
				return (m_activeProductSource);
			}
			set
			{
				m_activeProductSource = value;
			}
		}



		/// <summary>
		/// Имена всех источников продуктов
		/// </summary>
		public IList<string> productSources
		{
			get
			{
				// A new list is built on each call, in the order the sources were added;
				// duplicates are kept because addProductSource does not check for them.
				List<string> names = new List<string>();

				foreach (IRevProductSource source in m_sources)
				{
					names.Add(source.name);
				}

				GC.KeepAlive(this);
				return (names);
			}
		}



		public Document document
		{
			get
			{
				return (m_document);
			}
		}



		public CRevProductElement referenceInstance
		{
			get
			{
				return (m_referenceInstance);
			}
			set
			{
				m_referenceInstance = value;
			}
		}



		public IRevInstallationOptionProvider installationOptions
		{
			get
			{
				return (m_installationOptions);
			}
			set
			{
				m_installationOptions = value;
			}
		}



		public CRevSpace pickedReferenceSpace
		{
			get
			{
				return (m_pickedReferenceSpace);
			}
			set
			{
				m_pickedReferenceSpace = value;
			}
		}



		public void addProductSource(IRevProductSource source)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			m_sources.Add(source);
			GC.KeepAlive(this);
		}



		/// <summary>
		/// Найти семейство продукта в документе
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool getFamily(CRevProduct product, ref Family fam)
		{
			if (product == null)
				throw new ArgumentNullException("product");

			// An empty family name returns false without touching fam.
			if (string.IsNullOrEmpty(product.familyName))
			{
				GC.KeepAlive(this);
				return (false);
			}

			// fam is overwritten with the lookup result, and the return value only reports whether
			// that result is non-null.
			fam = ElementIter.Family(m_document, product.familyName);
			GC.KeepAlive(this);
			return (fam != null);
		}



		[return: MarshalAs(UnmanagedType.U1)]
		public bool resolveActiveProductSize()
		{
			return (false);
		}



		public void setActiveSource(string sourceName)
		{
			IRevProductSource source = null;

			if (string.IsNullOrEmpty(sourceName))
				throw new ArgumentException("Source name empty", "sourceName");

			source = productSourceByName(sourceName);
			// An unknown name throws, so the active source changes only when the name matches a
			// registered source.
			if (source == null)
				throw new InvalidOperationException("\"" + sourceName + "\" not found");

			activeSource = source;
		}



		private IRevProductSource m_activeProductSource;
		private CRevProductElement m_referenceInstance;
		private IRevInstallationOptionProvider m_installationOptions;
		private CRevSpace m_pickedReferenceSpace;
		private Document m_document;
		private List<IRevProductSource> m_sources;
		private string m_activeSource;
	};
}
