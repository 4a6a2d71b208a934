using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Welvidor.BelviLix.Interfaces;
using Welvidor.RevitAPI.Common;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// Size data for BelviLix Revit products. The data is added to the CRevProduct class and through that to the whole family. 
	/// </summary>
	public partial class CRevProductSizeData : IRevSizeData
	{
		private string m_width;
		private string m_height;
		private string m_diameter;
		private List<IRevProduct> m_variants;
		private List<string> m_widths;
		private List<string> m_heights;
		private List<string> m_diameters;
		private short m_sm;
		private IRevProduct m_activeSize;

		/// <summary>
		/// constructor for the size data
		/// </summary>
		/// <param name="variants">
		/// variations of product for each size in the variation list. NOTE: The list must be generated in the same order as the sizes are listed in the list (sizes/widths/heights)
		/// </param>
		public CRevProductSizeData(List<IRevProduct> variants)
		: base()
		{
			// The list is stored by reference, not copied, so later changes by the caller show up
			// here.
			this.variants = variants;
		}

		/// <summary>
		/// constructor for the size data in one size products 
		/// </summary>
		/// <param name="activeSize">
		/// assing product to active variant
		/// </param>
		public CRevProductSizeData(IRevProduct activeSize)
		: base()
		{
			m_activeSize = activeSize;
			// A one-size product has an empty variant list; its active variant is the product
			// passed in.
			variants = new global::System.Collections.Generic.List<Welvidor.BelviLix.Interfaces.IRevProduct>();
		}

		/// <summary>
		/// property that gets the active variant 
		/// </summary>
		public virtual IRevProduct activeVariant
		{
			get
			{
				IRevProduct result = m_activeSize;
				return result;
			}
		}

		/// <summary>
		/// Makes the variant with the product id the active one; false when there is none.
		/// </summary>
		public virtual bool setActiveVariant(string productId)
		{
			IRevProduct variant = variants?.Find(v => v.id == productId);
			if (variant == null)
				return false;
			m_activeSize = variant;
			return true;
		}

		/// <summary>
		/// property that sets the active width as string value (variants are trying to get autodims from this and active with)
		/// </summary>
		public virtual string activeWidth
		{
			get
			{
				string result = m_width;
				return result;
			}
			set
			{ 
				m_width = value;
			}
		}

		/// <summary>
		/// property that sets the active height as string value (variants are trying to get autodims from this and active heights)
		/// </summary>
		public virtual string activeheight
		{
			get
			{ 
				string result = m_height;
				return result;
			}
			set
			{ 
				m_height = value;
			}
		}

		/// <summary>
		/// property that sets the active diameter as string value (variants are trying to get autodims from this and active diameters)
		/// </summary>
		public virtual string activeDiameter
		{
			get
			{
				string result = m_diameter;
				return result;
			}
			set
			{ 
				m_diameter = value;
			}
		}

		/// <summary>
		/// property that gets the active size in dimension object
		/// </summary>
		public virtual DimensionData activeSize
		{
			get
			{
				DimensionData dimension = null;
				// Only modes above 2 produce a size; otherwise this returns null.
				short first = 0;
				bool hasSecond = false;
				short second = 0;
				if (isDimensionDriven)
				{ 
					// A second value means a rectangle built from two values; one value means a
					// round size from one diameter.
					getActiveDimension(ref first, ref second, ref hasSecond);
					if (hasSecond)
					{ 
						dimension = new DimensionData(System.Convert.ToDouble(first), System.Convert.ToDouble(second));
					} else
					{ 
						dimension = new DimensionData(System.Convert.ToDouble(first));
					}
				}
				DimensionData result = dimension;
				return result;
			}
		}

		/// <summary>
		/// property that determines if the product is dimension driven or not
		/// </summary>
		public virtual bool isDimensionDriven
		{
			[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				// Modes 1 and 2 use listed variants; modes 3 and above use dimensions: 3 and 5
				// take width and height, 4 takes a diameter.
				bool result = sizingMode > 2;
				return result;
			}
		}

		/// <summary>
		/// determines if the size data is empty
		/// </summary>
		public virtual bool isEmpty
		{
			[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool result = false;
				// Mode 0 marks a one-size family and always counts as empty, whatever lists are
				// set.
				if ((sizingMode == 0))
				{ 
					result = true;
				} else
				{
					if (isDimensionDriven)
					{
						// A dimension-driven family is empty only when widths, heights and
						// diameters are all null or empty.
						if (((widths == null) || (widths.Count == 0)))
						{
							if (((heights == null) || (heights.Count == 0)))
							{
								if (((diameters == null) || (diameters.Count == 0)))
								{ 
									System.GC.KeepAlive(this);
									result = true;
								} else
								{ 
									result = false;
								}
							} else
							{ 
								result = false;
							}
						} else
						{ 
							result = false;
						}
					} else
					{
						// A variant-driven family is empty when its variant list is null or has no
						// items.
						if ((variants == null))
						{ 
							result = true;
						} else
						{
							if ((variants.Count == 0))
							{ 
								System.GC.KeepAlive(this);
								result = true;
							} else
							{ 
								result = false;
							}
						}
					}
				}
				return result;
			}
		}

		/// <summary>
		/// property to access/set the variants list
		/// </summary>
		public virtual List<IRevProduct> variants
		{
			get
			{
				List<IRevProduct> result = m_variants;
				return result;
			}
			set
			{ 
				m_variants = value;
			}
		}

		/// <summary>
		/// the list of widths as strings
		/// </summary>
		public virtual List<string> widths
		{
			get
			{
				List<string> result = m_widths;
				return result;
			}
			set
			{ 
				m_widths = value;
			}
		}

		/// <summary>
		/// the list of heights as strings
		/// </summary>
		public virtual List<string> heights
		{
			get
			{
				List<string> result = m_heights;
				return result;
			}
			set
			{ 
				m_heights = value;
			}
		}

		/// <summary>
		/// the diameters as strings
		/// </summary>
		public virtual List<string> diameters
		{
			get
			{
				List<string> result = m_diameters;
				return result;
			}
			set
			{ 
				m_diameters = value;
			}
		}

		/// <summary>
		/// The sizing mode variable
		/// </summary>
		public virtual short sizingMode
		{
			get
			{
				short result = m_sm;
				return result;
			}
			set
			{ 
				m_sm = value;
			}
		}


		/// <summary>
		/// If possible, sets the first item as the active size
		/// </summary>
		public virtual void setDefaultActiveSize()
		{
			// In modes 1 and 2 the first variant becomes active; with no variants the active size
			// is left as it was.
			if (((sizingMode == 1) || (sizingMode == 2)))
			{
				if (((variants != null) && (variants.Count > 0)))
				{ 
					m_activeSize = variants[0];
				}
			} else
			{
				if ((((sizingMode == 3) || (sizingMode == 5))))
				{ 
					// Both lists must have items; width 0 pairs with height 0, so the lists are
					// expected to be in matching order.
					if (((((widths != null) && (widths.Count > 0))) && (((heights != null) && (heights.Count > 0)))))
					{ 
						setActiveSize(widths[0], heights[0]);
					}
				} else
				{
					// In any other mode, 0 included, nothing changes.
					if ((((sizingMode == 4) && (diameters != null))))
					{ 
						if ((diameters.Count > 0))
						{ 
							setActiveSize(diameters[0]);
						}
					}
				}
			}
			System.GC.KeepAlive(this);
		}

		/// <summary>
		/// sets the current active size
		/// </summary>
		/// <param name="dim">
		/// new size for the product
		/// </param>
		[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual bool setActiveSize(DimensionData dim)
		{
			bool result = false;
			// Round sizes go to the diameter setter, others to width and height; all values are
			// formatted with no decimals.
			if (dim.IsRound())
			{ 
				double diameter = dim.Diameter;
				bool roundResult;
				// F0 rounds to a whole number, so a diameter of 99.6 is stored as "100". The
				// string uses the current culture.
				roundResult = setActiveSize(diameter.ToString("F0"));
				System.GC.KeepAlive(this);
				result = roundResult;
			} else
			{ 
				double height = dim.Height;
				double width = dim.Width;
				bool rectangularResult;
				rectangularResult = setActiveSize(width.ToString("F0"), height.ToString("F0"));
				System.GC.KeepAlive(this);
				result = rectangularResult;
			}
			return result;
		}
		
		/// <summary>
		/// sets the current active size
		/// </summary>
		/// <param name="diameter">
		/// new diameter for the product
		/// </param>
		[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual bool setActiveSize(string diameter)
		{
			// Throws for every mode up to 2, not only mode 2. Otherwise it always returns true;
			// the value is not checked against the lists.
			if ((isDimensionDriven == false))
			{
				throw new global::System.InvalidOperationException("Setting active dimensions to SM 2 not allowed");
			}
			activeDiameter = diameter;
			return true;
		}

		/// <summary>
		/// sets the current active size
		/// </summary>
		/// <param name="width">
		/// new width for the product
		/// </param>
		/// <param name="height">
		/// new height for the product
		/// </param>
		[return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual bool setActiveSize(string width, string height)
		{
			if ((isDimensionDriven == false))
			{
				throw new global::System.InvalidOperationException("Setting active dimensions to SM 2 not allowed");
			}
			// Width and height are set as a pair with no rollback; a failure between them is not
			// possible here since both are plain field writes.
			activeWidth = width;
			activeheight = height;
			return true;
		}
	}
}
