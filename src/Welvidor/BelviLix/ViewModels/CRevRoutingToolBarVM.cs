/*
 * View model for a routing toolbar where the user picks a size, a reference level, an offset, a
 * justification and, for cable trays, a bend radius for drawing curves. The constructor creates
 * the observable collections first. It then fills sizes, levels and justification choices from the
 * selected curve type and its document. It sets useAbsoluteHeightLevels last, because that setter
 * needs offsetValue. Each property setter stores its value, then calls a handler that writes the
 * choice back. Offsets go to the curve dialog data, alignment and bend radius to the reference
 * level instance, and level id and justifications to static fields of CRevReferenceLevelData.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.RevitAPI.Common;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.ViewModels
{
	public partial class CRevRoutingToolBarVM : CRevToolBarVM
	{
		/// <summary>
		/// Shared drawing settings: selectedCurveType decides the size lists and bend radius
		/// visibility, and selectedOffset receives offset edits.
		/// </summary>
		private CRevCurveDialogData m_dialogData;
		/// <summary>
		/// This instance receives alignment and bend radius values, while the level id and
		/// justifications go through static members of its class. Several methods treat a null here
		/// as no reference level data and skip their work.
		/// </summary>
		private CRevReferenceLevelData m_referenceLevelData;

		public CRevRoutingToolBarVM(string title, string templateName, CRevCurveDialogData curveDrawingData, CRevReferenceLevelData refLevelData)
			: base(title, templateName)
		{
			// Collections are registered before anything fills them; createLevelList, for one,
			// reads levelList through PropertyValue and clears it.
			SetPropertyValue("circSizes", new ObservableCollection<double>());
			SetPropertyValue("widthSizes", new ObservableCollection<double>());
			SetPropertyValue("heightSizes", new ObservableCollection<double>());
			SetPropertyValue("levelList", new ObservableCollection<SimpleItemVM>());
			m_dialogData = curveDrawingData;
			m_referenceLevelData = refLevelData;
			// Decides which text inputs activeSize parses: width and height for rectangular or
			// oval profiles, the diameter for any other shape.
			isRectOvalSerieSelected = m_dialogData.selectedCurveType.shape() == ConnectorProfileType.Rectangular || m_dialogData.selectedCurveType.shape() == ConnectorProfileType.Oval;
			isBendRadiusVisible = m_dialogData.selectedCurveType.category == BuiltInCategory.OST_CableTray;
			string invalidFormatErrorString = CRevString.localStr(60554, "Invalid format");
			// The starting offset is the stored offset rounded to one decimal, e.g. 2750.46
			// becomes 2750.5.
			offsetValue = new CRevInputInputFieldWithOffsetVM<double>(invalidFormatErrorString, Math.Round(m_dialogData.selectedOffset, 1));
			offsetValue.ValueChanged += onOffsetValueChanged;
			alignmentValue = new InputFieldVM<double>(invalidFormatErrorString, 0);
			alignmentValue.ValueChanged += onAlignmentValueChanged;
			bendRadius = new InputFieldVM<double>(invalidFormatErrorString, 0);
			bendRadius.ValueChanged += onBendRadiusChanged;
			isOffsetEnable = true;
			isApplyButtonVisible = false;
			isJustificationEnable = true;
			createSizeList();
			createLevelList();
			offsetLable = CRevString.localStr(66944, "Offset:");
			// The justification lists must exist before createJustificationOptions clears and
			// fills them.
			SetPropertyValue("horizontalJustificationOptions", new ObservableCollection<string>());
			SetPropertyValue("verticalJustificationOptions", new ObservableCollection<string>());
			createJustificationOptions();
			// Set last because its setter runs setLevelElevationOffset, which needs offsetValue
			// and the level data already in place.
			useAbsoluteHeightLevels = curveDrawingData.useAbsoluteHeightLevels;
			GC.KeepAlive(this);
		}

		public virtual ObservableCollection<double> circSizes
		{
			get
			{
				ObservableCollection<double> propertyValue = PropertyValue<ObservableCollection<double>>("circSizes");
				return propertyValue;
			}
		}

		public virtual ObservableCollection<double> widthSizes
		{
			get
			{
				ObservableCollection<double> propertyValue = PropertyValue<ObservableCollection<double>>("widthSizes");
				return propertyValue;
			}
		}

		public virtual ObservableCollection<double> heightSizes
		{
			get
			{
				ObservableCollection<double> propertyValue = PropertyValue<ObservableCollection<double>>("heightSizes");
				return propertyValue;
			}
		}

		public virtual ObservableCollection<SimpleItemVM> levelList
		{
			get
			{
				ObservableCollection<SimpleItemVM> propertyValue = PropertyValue<ObservableCollection<SimpleItemVM>>("levelList");
				return propertyValue;
			}
		}

		/// <summary>
		/// Sizes are kept as text and parsed by activeSize. The attributes require at least one
		/// character and a number from 1 through 999999.
		/// </summary>
		[Range(1.0, 999999.0)]
		[MinLength(1)]
		[RestorableProperty]
		[CustomValidation(typeof(CRevNumberInputValidator), "isValidNumberInput")]
		public virtual string selectedDiameter
		{
			get
			{
				string propertyValue = PropertyValue<string>("selectedDiameter");
				return propertyValue;
			}
			set
			{
				SetPropertyValue<string>("selectedDiameter", value);
				onDiameterChanged();
			}
		}

		[CustomValidation(typeof(CRevNumberInputValidator), "isValidNumberInput")]
		[Range(1.0, 999999.0)]
		[MinLength(1)]
		[RestorableProperty]
		public virtual string selectedWidth
		{
			get
			{
				string propertyValue = PropertyValue<string>("selectedWidth");
				return propertyValue;
			}
			set
			{
				SetPropertyValue<string>("selectedWidth", value);
				onWidthChanged();
			}
		}

		[CustomValidation(typeof(CRevNumberInputValidator), "isValidNumberInput")]
		[Range(1.0, 999999.0)]
		[MinLength(1)]
		[RestorableProperty]
		public virtual string selectedHeight
		{
			get
			{
				string propertyValue = PropertyValue<string>("selectedHeight");
				return propertyValue;
			}
			set
			{
				SetPropertyValue<string>("selectedHeight", value);
				onHeightChanged();
			}
		}

		/// <summary>
		/// Holds the level name; onLevelSelectionChanged maps the name back to its element id
		/// through levelList.
		/// </summary>
		[RestorableProperty]
		public virtual string selectedLevel
		{
			get
			{
				string propertyValue = PropertyValue<string>("selectedLevel");
				return propertyValue;
			}
			set
			{
				SetPropertyValue<string>("selectedLevel", value);
				onLevelSelectionChanged();
			}
		}

		public virtual string offsetLable
		{
			get
			{
				string propertyValue = PropertyValue<string>("offsetLable");
				return propertyValue;
			}
			set
			{
				SetPropertyValue("offsetLable", value);
			}
		}

		public virtual CRevInputInputFieldWithOffsetVM<double> offsetValue
		{
			get
			{
				CRevInputInputFieldWithOffsetVM<double> propertyValue = PropertyValue<CRevInputInputFieldWithOffsetVM<double>>("offsetValue");
				return propertyValue;
			}
			set
			{
				SetPropertyValue("offsetValue", value);
			}
		}

		public virtual bool isRectOvalSerieSelected
		{
			get
			{
				bool propertyValue = PropertyValue<bool>("isRectOvalSerieSelected");
				return propertyValue;
			}
			set
			{
				SetPropertyValue("isRectOvalSerieSelected", value);
			}
		}

		public virtual bool isOffsetEnable
		{
			get
			{
				bool propertyValue = PropertyValue<bool>("isOffsetEnable");
				return propertyValue;
			}
			set
			{
				SetPropertyValue("isOffsetEnable", value);
			}
		}

		public virtual bool isApplyButtonVisible
		{
			get
			{
				bool propertyValue = PropertyValue<bool>("isApplyButtonVisible");
				return propertyValue;
			}
			set
			{
				SetPropertyValue("isApplyButtonVisible", value);
			}
		}

		public virtual bool isJustificationEnable
		{
			get
			{
				bool propertyValue = PropertyValue<bool>("isJustificationEnable");
				return propertyValue;
			}
			set
			{
				SetPropertyValue("isJustificationEnable", value);
			}
		}

		public virtual InputFieldVM<double> alignmentValue
		{
			get
			{
				InputFieldVM<double> propertyValue = PropertyValue<InputFieldVM<double>>("alignmentValue");
				return propertyValue;
			}
			set
			{
				SetPropertyValue("alignmentValue", value);
			}
		}

		public virtual ObservableCollection<string> horizontalJustificationOptions
		{
			get
			{
				ObservableCollection<string> propertyValue = PropertyValue<ObservableCollection<string>>("horizontalJustificationOptions");
				return propertyValue;
			}
		}

		public virtual ObservableCollection<string> verticalJustificationOptions
		{
			get
			{
				ObservableCollection<string> propertyValue = PropertyValue<ObservableCollection<string>>("verticalJustificationOptions");
				return propertyValue;
			}
		}

		/// <summary>
		/// Index into horizontalJustificationOptions; onHorizontalJustificationChanged casts it
		/// straight to HorizontalJustification, so the option order must match the enum values.
		/// </summary>
		public virtual int horizontalJustificationSelectedIndex
		{
			get
			{
				int propertyValue = PropertyValue<int>("horizontalJustificationSelectedIndex");
				return propertyValue;
			}
			set
			{
				SetPropertyValue("horizontalJustificationSelectedIndex", value);
				onHorizontalJustificationChanged();
			}
		}

		public virtual int verticalJustificationSelectedIndex
		{
			get
			{
				int propertyValue = PropertyValue<int>("verticalJustificationSelectedIndex");
				return propertyValue;
			}
			set
			{
				SetPropertyValue("verticalJustificationSelectedIndex", value);
				onVerticalJustificationChanged();
			}
		}

		public virtual bool isBendRadiusVisible
		{
			get
			{
				bool propertyValue = PropertyValue<bool>("isBendRadiusVisible");
				return propertyValue;
			}
			set
			{
				SetPropertyValue("isBendRadiusVisible", value);
			}
		}

		public virtual InputFieldVM<double> bendRadius
		{
			get
			{
				InputFieldVM<double> propertyValue = PropertyValue<InputFieldVM<double>>("bendRadius");
				return propertyValue;
			}
			set
			{
				SetPropertyValue("bendRadius", value);
			}
		}

		public virtual bool useAbsoluteHeightLevels
		{
			get
			{
				bool propertyValue = PropertyValue<bool>("useAbsoluteHeightLevels");
				return propertyValue;
			}
			set
			{
				SetPropertyValue<bool>("useAbsoluteHeightLevels", value);
				onUseAbsoluteHeightLevelsChange();
			}
		}

		/// <summary>
		/// Returns null when either data object is missing, when the curve type has no document, or
		/// when the id does not resolve to a Level. The id comes from the static reference level
		/// field, not from the selectedLevel text.
		/// </summary>
		public Autodesk.Revit.DB.Level currentSelectedLevel()
		{
			Document document = null;
			CRevCurveType revCurveType;
			if (m_referenceLevelData != null && m_dialogData != null)
			{
				revCurveType = this.m_dialogData.selectedCurveType;
				document = revCurveType.curveType.Document;
				if (document != null)
				{
					Autodesk.Revit.DB.Level result;
					result = (document.GetElement(ElemId.Create(CRevReferenceLevelData.m_referenceLevelId)) as Autodesk.Revit.DB.Level);
					GC.KeepAlive(this);
					return result;
				}
			}
			GC.KeepAlive(this);
			return null;
		}

		/// <summary>
		/// For rectangular or oval series both width and height must parse; otherwise only the
		/// diameter is read. Any failed parse returns null rather than a partial size.
		/// </summary>
		public DimensionData activeSize()
		{
			double? diameter = null;
			DimensionData result;
			double? width;
			double? height;
			if (isRectOvalSerieSelected)
			{
				width = StaticDialogUtils.DoubleFromString(selectedWidth);
				height = StaticDialogUtils.DoubleFromString(selectedHeight);
				if (width.HasValue && height.HasValue)
				{
					DimensionData result2 = new DimensionData(width.Value, height.Value);
					GC.KeepAlive(this);
					result = result2;
				}
				else
				{
					GC.KeepAlive(this);
					result = null;
				}
			}
			else
			{
				diameter = StaticDialogUtils.DoubleFromString(selectedDiameter);
				if (diameter.HasValue)
				{
					DimensionData result3 = new DimensionData(diameter.Value);
					GC.KeepAlive(this);
					result = result3;
				}
				else
				{
					GC.KeepAlive(this);
					result = null;
				}
			}
			return result;
		}

		/// <summary>
		/// Called from the useAbsoluteHeightLevels setter so the offset is re-expressed for the new
		/// mode.
		/// </summary>
		public void onUseAbsoluteHeightLevelsChange()
		{
			setLevelElevationOffset();
		}

		/// <summary>
		/// The project's levels from the lowest up; the reference level is shown as selected.
		/// </summary>
		private void createLevelList()
		{
			Document document = m_dialogData.selectedCurveType.curveType.Document;
			ObservableCollection<SimpleItemVM> collection = PropertyValue<ObservableCollection<SimpleItemVM>>("levelList");
			collection.Clear();
			List<Autodesk.Revit.DB.Level> levels = new List<Autodesk.Revit.DB.Level>();
			// Collects every Level in the curve type's document. The list is cleared first, so
			// repeated calls do not duplicate entries.
			foreach (Element element in new FilteredElementCollector(document).OfClass(typeof(Autodesk.Revit.DB.Level)))
			{
				levels.Add((Autodesk.Revit.DB.Level)element);
			}
			levels.Sort((a, b) => a.Elevation.CompareTo(b.Elevation));
			foreach (Autodesk.Revit.DB.Level level in levels)
			{
				collection.Add(new SimpleItemVM(level.Name, ElemId.GetValue(level.Id)));
				if (ElemId.GetValue(level.Id) == CRevReferenceLevelData.m_referenceLevelId)
				{
					// Written through SetPropertyValue rather than the setter, so filling the list
					// does not run onLevelSelectionChanged and shift the offset.
					SetPropertyValue<string>("selectedLevel", level.Name);
				}
			}
		}

		/// <summary>
		/// Only duct, pipe, cable tray and conduit categories fill a size list; any other category
		/// leaves the lists as created.
		/// </summary>
		private void createSizeList()
		{
			BuiltInCategory category = BuiltInCategory.INVALID;
			CRevCurveType revCurveType = null;
			revCurveType = this.m_dialogData.selectedCurveType;
			category = revCurveType.category;
			if (category == BuiltInCategory.OST_DuctCurves)
			{
				createSizeListForDuct();
			}
			else if (category == BuiltInCategory.OST_PipeCurves)
			{
				createSizeListForPipe();
			}
			else if (category == BuiltInCategory.OST_CableTray)
			{
				createSizeListForCableTray();
			}
			else if (category == BuiltInCategory.OST_Conduit)
			{
				createSizeListForConduit();
			}
		}

		private void createJustificationOptions()
		{
			ObservableCollection<string> collection = null;
			ObservableCollection<string> collection2 = null;
			collection = PropertyValue<ObservableCollection<string>>("horizontalJustificationOptions");
			collection.Clear();
			collection.Add(CRevString.localStr(66952, "Center"));
			collection.Add(CRevString.localStr(66954, "Left"));
			collection.Add(CRevString.localStr(66956, "Right"));
			collection2 = PropertyValue<ObservableCollection<string>>("verticalJustificationOptions");
			collection2.Clear();
			collection2.Add(CRevString.localStr(66958, "Middle"));
			collection2.Add(CRevString.localStr(66960, "Bottom"));
			collection2.Add(CRevString.localStr(66962, "Top"));
			// With reference level data present, the indices are restored from the static
			// justification fields. Their setters then write the same values back and update the
			// offset label.
			if (m_referenceLevelData != null)
			{
				horizontalJustificationSelectedIndex = (int)CRevReferenceLevelData.m_horizontalJustification;
				verticalJustificationSelectedIndex = (int)CRevReferenceLevelData.m_verticalJustification;
			}
		}

		private void onDiameterChanged()
		{
			onSizeSelectionChanged();
		}

		private void onWidthChanged()
		{
			Parameter parameter = null;
			onSizeSelectionChanged();
			// For cable trays the bend radius follows the width: the width times the type's radius
			// parameter, rounded to one decimal, e.g. 300 and 1.5 give 450.0. Without that
			// parameter the radius equals the width. The width is read from selectedSize after
			// onSizeSelectionChanged has run.
			if (m_dialogData.selectedCurveType.category == BuiltInCategory.OST_CableTray)
			{
				parameter = m_dialogData.selectedCurveType.curveType.get_Parameter(BuiltInParameter.ELEM_TYPE_RADIUS_PARAM);
				if (parameter != null)
				{
					bendRadius.Value = Math.Round(m_dialogData.selectedSize.Width * parameter.AsDouble(), 1);
				}
				else
				{
					bendRadius.Value = m_dialogData.selectedSize.Width;
				}
			}
			GC.KeepAlive(this);
		}

		private void onHeightChanged()
		{
			onSizeSelectionChanged();
		}

		private void onHorizontalJustificationChanged()
		{
			if (m_referenceLevelData != null)
			{
				CRevReferenceLevelData.m_horizontalJustification = (HorizontalJustification)horizontalJustificationSelectedIndex;
			}
		}

		private void onVerticalJustificationChanged()
		{
			if (m_referenceLevelData != null)
			{
				CRevReferenceLevelData.m_verticalJustification = (VerticalJustification)verticalJustificationSelectedIndex;
				// The label follows the vertical justification; any other value leaves it
				// unchanged.
				if (CRevReferenceLevelData.m_verticalJustification == VerticalJustification.Middle)
				{
					offsetLable = CRevString.localStr(66944, "Offset:");
				}
				else if (CRevReferenceLevelData.m_verticalJustification == VerticalJustification.Bottom)
				{
					offsetLable = CRevString.localStr(66946, "Bottom Offset:");
				}
				else if (CRevReferenceLevelData.m_verticalJustification == VerticalJustification.Top)
				{
					offsetLable = CRevString.localStr(66948, "Top Offset:");
				}
			}
			GC.KeepAlive(this);
		}

		private void onLevelSelectionChanged()
		{
			Autodesk.Revit.DB.Level level = null;
			Document document = null;
			Autodesk.Revit.DB.Level level2 = null;
			IEnumerator<SimpleItemVM> enumerator = null;
			SimpleItemVM enumItem = null;
			double referenceLevelElevation = 0.0;
			ObservableCollection<SimpleItemVM> collection;
			CRevCurveType cRevCurveType = null;
			document = null;
			level = null;
			collection = null;
			enumerator = null;
			enumItem = null;
			level2 = null;
			cRevCurveType = this.m_dialogData.selectedCurveType;
			document = cRevCurveType.curveType.Document;
			// Elevation of the previous reference level, read before the loop replaces the static
			// id.
			level = (document.GetElement(ElemId.Create(CRevReferenceLevelData.m_referenceLevelId)) as Autodesk.Revit.DB.Level);
			referenceLevelElevation = 0.0;
			if (level != null)
			{
				referenceLevelElevation = level.Elevation;
			}
			double selectedLevelElevation = 0.0;
			collection = PropertyValue<ObservableCollection<SimpleItemVM>>("levelList");
			enumerator = collection.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					enumItem = enumerator.Current;
					// Names are matched exactly and the first match wins. Because the list is
					// sorted by elevation, levels sharing a name resolve to the lower one.
					if (string.Equals(selectedLevel, enumItem.Text1))
					{
						CRevReferenceLevelData.m_referenceLevelId = enumItem.Id;
						level2 = (document.GetElement(ElemId.Create(CRevReferenceLevelData.m_referenceLevelId)) as Autodesk.Revit.DB.Level);
						selectedLevelElevation = level2.Elevation;
						break;
					}
				}
			}
			finally
			{
				IEnumerator<SimpleItemVM> enumerator2;
				if (enumerator != null)
				{
					enumerator2 = enumerator;
					enumerator2.Dispose();
				}
			}
			if (offsetValue != null)
			{
				// Keeps the same physical height when the level changes: the elevation gap is
				// scaled by 304.8 and added to the relative value. Example: moving from elevation
				// 10 to 13 with relative value 500 gives (10 - 13) * 304.8 + 500 = -414.4. With no
				// matching name, the selected elevation stays 0.
				double newOffset = (referenceLevelElevation - selectedLevelElevation) * 304.8 + offsetValue.ValueRelativeToOffset;
				offsetValue.ValueRelativeToOffset = Math.Round(newOffset, 1);
			}
			GC.KeepAlive(this);
		}

		private void onOffsetValueChanged(object sender, EventArgs e)
		{
			if (offsetValue != null)
			{
				// Saves ValueRelativeToOffset, not Value, into the dialog data.
				m_dialogData.selectedOffset = offsetValue.ValueRelativeToOffset;
			}
			GC.KeepAlive(this);
		}

		private void onAlignmentValueChanged(object sender, EventArgs e)
		{
			if (alignmentValue != null)
			{
				m_referenceLevelData.m_alignmentValue = alignmentValue.Value;
			}
			GC.KeepAlive(this);
		}

		private void onBendRadiusChanged(object sender, EventArgs e)
		{
			// The bend radius is recorded only for cable trays, matching isBendRadiusVisible.
			if (bendRadius != null && m_dialogData.selectedCurveType.category == BuiltInCategory.OST_CableTray)
			{
				m_referenceLevelData.m_bendRadiusOfCableTray = bendRadius.Value;
			}
			GC.KeepAlive(this);
		}

		private void setLevelElevationOffset()
		{
			Autodesk.Revit.DB.Level level2 = null;
			level2 = currentSelectedLevel();
			// Relative mode, or no resolvable level: removes any existing Offset from the shown
			// value and zeroes it, e.g. Value 4500 with Offset 4000 becomes 500. Nothing changes
			// when Offset is already zero.
			if (!useAbsoluteHeightLevels || level2 == null)
			{
				if (offsetValue.Offset != 0.0)
				{
					offsetValue.Value = Math.Round(offsetValue.Value - offsetValue.Offset);
					offsetValue.Offset = Math.Round(0.0, 1);
				}
			}
			else if (useAbsoluteHeightLevels)
			{
				// Absolute mode: strips the old Offset, then adds the level elevation converted to
				// millimetres. Math.Round without digits rounds to whole numbers. Example: Value
				// 3500, Offset 3000 and a level at 4000 mm give 500, then 4500.
				offsetValue.Value = Math.Round(offsetValue.Value - offsetValue.Offset);
				double level = 0.0;
				level = UnitUtils.ConvertFromInternalUnits(level2.Elevation, UnitTypeId.Millimeters);
				offsetValue.Offset = Math.Round(level);
				offsetValue.Value = Math.Round(offsetValue.Value + offsetValue.Offset);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Orders levels with nulls first, then by ProjectElevation. Ties break by element id, so
		/// levels at the same height still sort consistently.
		/// </summary>
		private static int CompareLevelByHeight(Autodesk.Revit.DB.Level level1, Autodesk.Revit.DB.Level level2)
		{
			int compResult = 0;
			if (level1 == null)
			{
				if (level2 == null)
				{
					compResult = 0;
				}
				else
				{
					compResult = -1;
				}
			}
			else if (level2 == null)
			{
				compResult = 1;
			}
			else
			{
				int compByHeiht = 0;
				compByHeiht = level1.ProjectElevation.CompareTo(level2.ProjectElevation);
				if (compByHeiht != 0)
				{
					compResult = compByHeiht;
				}
				else
				{
					compResult = level1.Id.Compare(level2.Id);
				}
			}
			return compResult;
		}
	}
}
