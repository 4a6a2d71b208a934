/*
 * Packs the cables chosen for each tray slot and draws the tray walls and cable cross-sections as
 * wireframe curves. Cables are collected per slot from the system-code lookup and sorted widest
 * first. A binary-tree packer then places them, trying taller slot heights until all fit or a
 * limit is reached, and each placed cable is drawn as a circle or rectangle. Sizes stay in
 * millimetres, scaled by a positive config factor, and are converted to Revit internal units only
 * when drawn; every curve passes through the horizontal and then the vertical rotation in
 * addCurve.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
	public class CRevCableTrayPacker
	{
		private Common.Data.Serialization.CableTrayFillingConfigItem m_config;
		/// <summary>
		/// Cables per system code; getCablesOfSlot silently skips any code missing here.
		/// </summary>
		private Dictionary<string, List<CableData>> m_cables;
		private Transform m_horizontalRotation;
		private Transform m_verticalRotation;
		private double m_trayThickness_mm = 20.0;
		
		public CRevCableTrayPacker(CableTrayFillingConfigItem configItem, Dictionary<string, List<CableData>> cables)
		{
			m_config = configItem;
			m_cables = cables;
		}

		/// <summary>
		/// A zero or negative ScaleFactor leaves values 1:1; for example 200 with factor 0.5 gives
		/// 100.
		/// </summary>
		private double scaledValue(double val)
		{
			if (m_config.ScaleFactor > 0)
			{
				return val * m_config.ScaleFactor;
			}

			return val;
		}
		
		/// <summary>
		/// Appends the slot's cables to cables and adds their weights to weightPerMeter, which is
		/// only ever added to. Returns false with both left untouched when the slot is unused,
		/// otherwise true even if no code matched.
		/// </summary>
		private bool getCablesOfSlot(CableTraySlotItem slotItem, List<CCable> cables, ref double weightPerMeter)
		{
			if (!slotItem.SlotInUse)
			{
				return false;
			}
			foreach (var cableSelection in slotItem.SelectedSystemCodes)
			{
				List<CableData> systemCables = null;
				if (m_cables.TryGetValue(cableSelection, out systemCables))
				{
					foreach (var cableData in systemCables)
					{
						double weight = cableData.weight;
						double width = cableData.width;
						double height = cableData.height;

						// Cables without a width are dropped and their weight is not counted.
						if (width == 0)
						{
							continue;
						}

						// Zero height means a round cable: width 10, height 0 becomes 10 × 10,
						// which drawSlotToProject draws as a circle.
						if (height == 0)
						{
							height = width;
						}
						
						// Spacing multiplies both dimensions and is clamped to at least 1: spacing
						// 1.2 on a 10 mm cable gives a 12 × 12 footprint.
						double spacing = slotItem.Spacing >= 1 ? slotItem.Spacing : 1.0;
						cables.Add(new CCable(width, height, spacing));
						
						weightPerMeter = weightPerMeter + weight;
					}
				}
			}

			// packCables takes its start height from the first cable and its height step from the
			// last, so this order matters.
			cables.Sort(new CCableComparer());
			return true;
		}
		
		/// <summary>
		/// If Line.CreateBound rejects a side, such as a zero-length one, the exception is
		/// swallowed and the sides after it are skipped.
		/// </summary>
		private void drawRectangle(XYZ origin, double width, double height, WireframeBuilder shapeBuilder)
		{
			Line line = null;
			try
			{
				line = Line.CreateBound(origin, new XYZ(origin.X + width, origin.Y, origin.Z));
				addCurve(shapeBuilder, line);

				line = Line.CreateBound(new XYZ(origin.X + width, origin.Y, origin.Z), new XYZ(origin.X + width, origin.Y + height, origin.Z));
				addCurve(shapeBuilder, line);

				line = Line.CreateBound(new XYZ(origin.X, origin.Y + height, origin.Z), new XYZ(origin.X + width, origin.Y + height, origin.Z));
				addCurve(shapeBuilder, line);

				line = Line.CreateBound(new XYZ(origin.X, origin.Y, origin.Z), new XYZ(origin.X, origin.Y + height, origin.Z));
				addCurve(shapeBuilder, line);
			}
			catch (ArgumentsInconsistentException)
			{
			}
		}

		/// <summary>
		/// Shape 1 draws a base plate between two walls slotHeight + thickness tall. Shape 0 lifts
		/// the plate by one thickness and makes the walls slotHeight + 2 × thickness tall. Any
		/// other value also adds a top plate, closing the box. With width 100 and thickness 20, the
		/// walls span x 0–20 and 120–140 and the plates 20–120 from location.
		/// </summary>
		private void drawTrayToProject(XYZ location, WireframeBuilder shapeBuilder)
		{
			XYZ origin = null;
			
			double slotWidth = UnitUtils.ConvertToInternalUnits(scaledValue(m_config.EffectiveWidth), UnitTypeId.Millimeters);
			double slotHeight = UnitUtils.ConvertToInternalUnits(scaledValue(m_config.EffectiveHeight), UnitTypeId.Millimeters);
			
			double thickness = UnitUtils.ConvertToInternalUnits(scaledValue(m_trayThickness_mm), UnitTypeId.Millimeters);
			
			if (m_config.Shape == 1)
			{
				origin = new XYZ(location.X + thickness, location.Y, location.Z);
				drawRectangle(origin, slotWidth, thickness, shapeBuilder);
				
				origin = new XYZ(location.X, location.Y, location.Z);
				drawRectangle(origin, thickness, slotHeight + thickness, shapeBuilder);
				
				origin = new XYZ(location.X + slotWidth + thickness, location.Y, location.Z);
				drawRectangle(origin, thickness, slotHeight + thickness, shapeBuilder);
			}
			else if (m_config.Shape == 0)
			{
				origin = new XYZ(location.X + thickness, location.Y + thickness, location.Z);
				drawRectangle(origin, slotWidth, thickness, shapeBuilder);

				origin = new XYZ(location.X, location.Y, location.Z);
				drawRectangle(origin, thickness, slotHeight + thickness * 2, shapeBuilder);
				
				origin = new XYZ(location.X + slotWidth + thickness, location.Y, location.Z);
				drawRectangle(origin, thickness, slotHeight + thickness * 2, shapeBuilder);
			}
			else
			{
				origin = new XYZ(location.X + thickness, location.Y, location.Z);
				drawRectangle(origin, slotWidth, thickness, shapeBuilder);

				origin = new XYZ(location.X + thickness, location.Y + slotHeight + thickness, location.Z);
				drawRectangle(origin, slotWidth, thickness, shapeBuilder);
				
				origin = new XYZ(location.X, location.Y, location.Z);
				drawRectangle(origin, thickness, slotHeight + thickness * 2, shapeBuilder);

				origin = new XYZ(location.X + slotWidth + thickness, location.Y, location.Z);
				drawRectangle(origin, thickness, slotHeight + thickness * 2, shapeBuilder);
			}
		}

		/// <summary>
		/// Packs in unscaled millimetres from (0, 0), then scales each placed cable and offsets it
		/// by slotOrigin; cables left without a node are not drawn. Ends with a vertical line at
		/// the slot's right edge as tall as the tray's effective height, and always returns true.
		/// </summary>
		private bool drawSlotToProject(XYZ slotOrigin, CableTraySlotItem slotItem, List<CCable> cables, WireframeBuilder shapeBuilder)
		{
			CCable cable = null;
			XYZ origin = null;
			double weight = 0;
			Line line = null;
			XYZ point = null;
			XYZ point1 = null;
			XYZ point2 = null;
			Arc curve = null;
			
			packCables(slotItem, new UV(0, 0), cables);
			
			foreach (var cable_loopVariable in cables)
			{
				cable = cable_loopVariable;
				if (cable.node != null)
				{
					// Scaling the cable also scales its node, keeping position and size consistent
					// after packing in unscaled units.
					cable.scale(m_config.ScaleFactor);

					if (cable.width == cable.height)
					{
						double radius = UnitUtils.ConvertToInternalUnits(cable.width / 2, UnitTypeId.Millimeters);
						double startAngle = 0.0;
						double endAngle = 6.280043714525997;

						// The centre is the node corner plus half the size: a 10 mm cable at node
						// (20, 0) is centred at (25, 5) mm from slotOrigin.
						point = new XYZ(slotOrigin.X + UnitUtils.ConvertToInternalUnits(cable.node.x + cable.width / 2, UnitTypeId.Millimeters), slotOrigin.Y + UnitUtils.ConvertToInternalUnits(cable.node.y + cable.height / 2, UnitTypeId.Millimeters), slotOrigin.Z);
						point1 = new XYZ(1, 0, 0);
						point2 = new XYZ(0, 1, 0);

						try
						{
							curve = Arc.Create(point, radius, startAngle, endAngle, point1, point2);
							addCurve(shapeBuilder, curve);
						}
						catch (ArgumentsInconsistentException)
						{
						}
					}
					else
					{
						point = new XYZ(slotOrigin.X + UnitUtils.ConvertToInternalUnits(cable.node.x, UnitTypeId.Millimeters), slotOrigin.Y + UnitUtils.ConvertToInternalUnits(cable.node.y, UnitTypeId.Millimeters), slotOrigin.Z);
						drawRectangle(point, UnitUtils.ConvertToInternalUnits(cable.width, UnitTypeId.Millimeters), UnitUtils.ConvertToInternalUnits(cable.height, UnitTypeId.Millimeters), shapeBuilder);
					}
				}
				
				weight = weight + cable.totalArea;
			}

			origin = new XYZ(slotOrigin.X + UnitUtils.ConvertToInternalUnits(scaledValue(slotItem.Width), UnitTypeId.Millimeters), slotOrigin.Y, slotOrigin.Z);
			
			XYZ lastPoint = new XYZ(origin.X, origin.Y + UnitUtils.ConvertToInternalUnits(scaledValue(m_config.EffectiveHeight), UnitTypeId.Millimeters), origin.Z);

			line = Line.CreateBound(origin, lastPoint);
			addCurve(shapeBuilder, line);

			return true;
		}

		/// <summary>
		/// Every drawn curve goes through here, getting the horizontal rotation first and then the
		/// vertical one.
		/// </summary>
		private void addCurve(WireframeBuilder shapeBuilder, Curve curve)
		{
			Curve c = null;
			c = curve.CreateTransformed(m_horizontalRotation);
			
			shapeBuilder.AddCurve(c.CreateTransformed(m_verticalRotation));
			GC.KeepAlive(this);
		}

		/// <summary>
		/// When the document lacks the named multi-category tag family, it is loaded from the path
		/// returned by Module1.bbga followed by \Design\ and familyName.rfa. The symbol named
		/// exactly symbolName is used, or else the result of fam.LookupSymbol. Nothing is created
		/// if the family or the symbol is still missing.
		/// </summary>
		unsafe void addTag(View view, Reference host, string familyName, string symbolName, XYZ location)
		{
			FamilySymbol symbol = null;
			Family fam = null;
			string filePath = null;
			fam = ElementIter.Family(view.Document, BuiltInCategory.OST_MultiCategoryTags, familyName);
			if (fam == null)
			{
				filePath = new string(Module1.bbga());
				filePath = filePath + "\\Design\\" + familyName + ".rfa";
				
				fam = CRevFamilyLoader.loadFamily(view.Document, filePath);
			}

			if (fam != null)
			{
				symbol = null;
				foreach (var symbol_loopVariable in fam.Symbols())
				{
					if (symbol_loopVariable.Name.Equals(symbolName) == true)
					{
						symbol = symbol_loopVariable;
						break;
					}
				}

				if (symbol == null)
				{
					symbol = fam.LookupSymbol();
				}

				if (symbol != null)
				{
					// Unlike curves in addCurve, the tag point gets only the horizontal rotation.
					var rot_loc = m_horizontalRotation.OfPoint(location);
					IndependentTag tag = IndependentTag.Create(view.Document, view.Id, host, false, TagMode.TM_ADDBY_CATEGORY, TagOrientation.Horizontal, rot_loc);
					
					if (tag.Id != symbol.Id)
					{
						tag.ChangeTypeId(symbol.Id);
					}
				}
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Tries heights starting at the first cable's totalHeight, in steps of the last cable's
		/// totalHeight, up to the first height × count. It rebuilds the block tree on each try and
		/// stops once every cable fits; with totalHeights 12, 12 and 6 it tries 12, 18, 24, 30 and
		/// 36. If no height fits, each cable keeps the node from the latest attempt that placed it.
		/// </summary>
		private void packCables(CableTraySlotItem slotItem, UV slotOrigin, List<CCable> cables)
		{
			CCable cable = null;
			CBlock node = null;
			double h = 0;
			
			if (cables.Count == 0)
			{
				return;
			}
			
			h = cables[0].totalHeight;
			double heightStep = cables[cables.Count - 1].totalHeight;
			double maxHeight = h * cables.Count;

			while (h <= maxHeight)
			{
				bool packed = true;

				node = new CBlock(slotOrigin.U, slotOrigin.V, slotItem.Width, h);

				foreach (var cable_loopVariable in cables)
				{
					cable = cable_loopVariable;
					CBlock fitNode = findNode(node, cable.totalWidth, cable.totalHeight, cable.width);

					if (fitNode != null)
					{
						// Fit is tested on the bare width, so the spacing margin may overhang; the
						// reserved width is then clipped to the slot edge. For slot width 100,
						// node x 92, width 8 and totalWidth 9.6, only 8 is reserved.
						if (fitNode.x + cable.totalWidth > slotOrigin.U + slotItem.Width)
						{
							double width = (slotOrigin.U + slotItem.Width) - fitNode.x;
							cable.node = splitNode(fitNode, width, cable.totalHeight);
						}
						else
						{
							cable.node = splitNode(fitNode, cable.totalWidth, cable.totalHeight);
						}
					}
					else
					{
						packed = false;
						break;
					}
				}
				
				if (packed == true)
				{
					break;
				}

				h = h + heightStep;
			}
		}

		/// <summary>
		/// Searches depth first, trying the right branch of a used block before its up branch, and
		/// returns the first free block at least effectiveWidth wide and totalHeight tall. Used
		/// blocks always have both children, since only splitNode sets isUsed, so the recursion
		/// never reaches null.
		/// </summary>
		private CBlock findNode(CBlock block, double totalWidth, double totalHeight, double effectiveWidth)
		{
			if (block.isUsed == true)
			{
				CBlock node = findNode(block.right, totalWidth, totalHeight, effectiveWidth);
				if (node == null)
				{
					node = findNode(block.up, totalWidth, totalHeight, effectiveWidth);
				}

				return node;
			}
			else if (effectiveWidth <= block.width && totalHeight <= block.height)
			{
				return block;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Up covers the placed width above the item; right covers the rest of the width at full
		/// node height. Placing 20 × 12 in a 100 × 30 block at (0, 0) gives up at (0, 12) 20 × 18
		/// and right at (20, 0) 80 × 30.
		/// </summary>
		private CBlock splitNode(CBlock node, double width, double height)
		{
			node.isUsed = true;
			node.up = new CBlock(node.x, node.y + height, width, node.height - height);
			node.right = new CBlock(node.x + width, node.y, node.width - width, node.height);

			return node;
		}
	}

	/// <summary>
	/// Orders cables widest first, then tallest first; a null on either side compares equal.
	/// </summary>
	class CCableComparer : IComparer<CCable>
	{
		public virtual int Compare(CCable a, CCable b)
		{
			if (a == null)
			{
				return 0;
			}
			if (b == null)
			{
				return 0;
			}
			if (a.width > b.width)
			{
				return -1;
			}
			if (b.width > a.width)
			{
				return 1;
			}
			if (a.height > b.height)
			{
				return -1;
			}
			if (b.height > a.height)
			{
				return 1;
			}

			return 0;
		}
	}

	/// <summary>
	/// Width and height are the bare size, the totals include the spacing multiplier, and node
	/// stays null until packCables places the cable.
	/// </summary>
	internal class CCable
	{
		public double width;
		public double height;
		public double totalWidth;
		public double totalHeight;
		public double totalArea;
		
		public CBlock node;

		public CCable(double width, double height, double spacing)
		{
			this.width = width;
			this.height = height;
			totalWidth = width * spacing;
			totalHeight = height * spacing;
			totalArea = totalWidth * totalHeight;
			node = null;
		}
		
		/// <summary>
		/// Non-positive factors change nothing; totalArea is recomputed from the scaled totals.
		/// </summary>
		public void scale(double scaleFactor)
		{
			if (scaleFactor > 0)
			{
				width = width * scaleFactor;
				height = height * scaleFactor;
				totalWidth = totalWidth * scaleFactor;
				totalHeight = totalHeight * scaleFactor;
				totalArea = totalWidth * totalHeight;
				
				if (node != null)
				{
					node.scale(scaleFactor);
				}
			}
			
			GC.KeepAlive(this);
		}
	}

	/// <summary>
	/// Packing tree node: a free rectangle at (x, y) or, once used, one split into right and up
	/// children.
	/// </summary>
	class CBlock
	{
		public double x;
		public double y;
		public double width;
		public double height;
		public bool isUsed;
		public CBlock right;
		public CBlock up;

		public CBlock(double x, double y, double width, double height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
			isUsed = false;
			right = null;
			up = null;
		}
		
		/// <summary>
		/// Only this block's position and size are scaled, not its children.
		/// </summary>
		public void scale(double scaleFactor)
		{
			if (scaleFactor > 0 )
			{
				x = x * scaleFactor;
				y = y * scaleFactor;
				width = width * scaleFactor;
				height = height * scaleFactor;
			}
		}
	}
}
