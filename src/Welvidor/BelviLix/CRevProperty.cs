/*
 * Maps a property id to a Revit parameter and reads its value for either an element instance or an
 * element type, whichever one the constructor received. valueAsString and rawValueAsObject answer
 * a few ids directly from the element and otherwise fall back to the parameter returned by
 * parameter(). That fallback is formatted with the current unit conversion method as text, or
 * returned as its raw storage value. parameterId resolves the built-in parameter first through
 * per-id rules that depend on the element's kind or category, then through the static id table and
 * type-parameter set. parameterGroup looks the id up in a group-name table built once at type
 * initialization.
 */
#region [Using directives]
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using Welvidor;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Unit;
using Welvidor.RevitAPI.Unit.ForgeSupport;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Common.Element;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.RevitAPI.Element;
using Id = CRvtProperty.Id;
#endregion

namespace Welvidor.BelviLix
{
	public partial class CRevProperty
	{
		/// <summary>
		/// parameterId compares these category ids against Category64 to pick insulation- or
		/// lining-specific parameters for properties 462, 485 and 649.
		/// </summary>
		private const long PipeInsulationsCategoryId = -2008122L;
		private const long DuctInsulationsCategoryId = -2008123L;
		private const long DuctLiningsCategoryId = -2008124L;

		/// <summary>
		/// partTypeAsString reads PartTypeParamId from type parameters and FamilyPartTypeParam from
		/// the family of a family instance. A family part type equal to ElbowPartType switches to
		/// bend-angle text, and a first end connector with PipingSystemClassification marks that
		/// bend as pipework.
		/// </summary>
		private const CParamId PartTypeParamId = (CParamId)1015;
		private const BuiltInParameter FamilyPartTypeParam = (BuiltInParameter)(-1114206);
		private const int ElbowPartType = 5;
		private const int PipingSystemClassification = 16;

		/// <summary>
		/// This is the InvalidOperationException message used when a property that needs an element
		/// instance is resolved on an element type.
		/// </summary>
		private const string ElementTypeNotSupported = "This operation cannot be used with an element type";

		// Property id -> built-in parameter id
		private static readonly Dictionary<int, int> s_builtInParameters = new Dictionary<int, int>
		{
			{ 107, -1002002 }, { 108, -1002001 },
			{ 400, -1001352 }, { 401, -1001364 }, { 402, -1012100 }, { 403, -1012101 },
			{ 407, -1140053 }, { 408, -1140054 }, { 409, -1140055 }, { 410, -1114120 }, { 411, -1002050 },
			{ 412, -1002500 }, { 413, -1002501 }, { 415, -1140240 }, { 416, -1140143 }, { 417, -1140040 },
			{ 418, -1140087 }, { 419, -1140103 }, { 420, -1140085 }, { 421, -1140086 }, { 422, -1114216 },
			{ 423, -1150108 }, { 424, -1010106 }, { 425, -1140278 }, { 426, -1001205 }, { 427, -1140261 },
			{ 428, -1140102 }, { 429, -1140164 }, { 430, -1140165 }, { 431, -1140166 },
			{ 435, -1010103 }, { 436, -1114103 }, { 438, -1150117 }, { 439, -1140064 }, { 440, -1114241 },
			{ 441, -1150126 }, { 442, -1140083 }, { 443, -1114003 }, { 444, -1114127 }, { 445, -1140138 },
			{ 446, -1013405 }, { 449, -1150435 }, { 453, -1140144 }, { 454, -1114102 },
			{ 459, -1150138 }, { 460, -1150102 }, { 461, -1140212 }, { 462, -1150431 }, { 463, -1150430 },
			{ 470, -1140422 }, { 480, -1140264 }, { 481, -1010501 }, { 482, -1004005 }, { 483, -1150139 },
			{ 484, -1150141 }, { 485, -1150433 }, { 486, -1150432 }, { 487, -1140169 },
			{ 493, -1140082 }, { 494, -1140139 }, { 495, -1010108 }, { 496, -1001203 }, { 497, -1140202 },
			{ 498, -1140079 }, { 500, -1140140 }, { 502, -1010109 }, { 503, -1140084 }, { 504, -1140081 },
			{ 508, -1140145 }, { 509, -1140146 }, { 510, -1140147 }, { 511, -1140148 },
			{ 516, -1140238 }, { 517, -1150434 }, { 518, -1140104 }, { 519, -1140078 }, { 520, -1140034 },
			{ 521, -1140277 }, { 523, -1140263 }, { 526, -1114000 }, { 528, -1140260 }, { 531, -1114114 },
			{ 539, -1140279 }, { 540, -1140080 }, { 541, -1114240 }, { 542, -1114167 }, { 543, -1140255 },
			{ 546, -1114002 }, { 547, -1140142 }, { 548, -1140141 }, { 549, -1140110 }, { 550, -1150468 },
			{ 551, -1140325 }, { 552, -1140324 }, { 553, -1140333 }, { 554, -1140152 },
			{ 557, -1140265 }, { 558, -1010505 }, { 559, -1140239 }, { 560, -1140068 }, { 561, -1140151 },
			{ 562, -1140069 }, { 563, -1140153 }, { 565, -1010105 }, { 566, -1001405 }, { 567, -1010104 },
			{ 570, -1010400 }, { 571, -1010500 }, { 572, -1114107 }, { 574, -1114106 }, { 576, -1114101 },
			{ 577, -1010401 }, { 578, -1004005 }, { 579, -1002053 }, { 580, -1140327 }, { 581, -1114142 },
			{ 582, -1010503 },
			{ 602, -1140033 }, { 603, -1140035 }, { 604, -1140029 }, { 605, -1144331 }, { 606, -1140030 },
			{ 607, -1140031 }, { 608, -1140032 }, { 609, -1114221 }, { 610, -1114222 }, { 611, -1114226 },
			{ 612, -1114225 }, { 613, -1114176 }, { 614, -1114180 }, { 615, -1114194 }, { 616, -1114252 },
			{ 617, -1114177 }, { 618, -1114195 }, { 619, -1114178 }, { 620, -1114196 }, { 621, -1154689 },
			{ 622, -1006901 }, { 623, -1006900 }, { 624, -1114328 }, { 625, -1114327 }, { 626, -1002067 },
			{ 627, -1013201 }, { 628, -1012113 }, { 629, -1114300 }, { 630, -1114330 }, { 631, -1114329 },
			{ 632, -1114171 }, { 633, -1114172 }, { 634, -1114251 }, { 635, -1154662 }, { 636, -1154665 },
			{ 637, -1154668 }, { 638, -1154671 }, { 639, -1154687 }, { 640, -1114253 }, { 641, -1114254 },
			{ 642, -1114255 }, { 643, -1114256 }, { 644, -1140218 }, { 645, -1140217 }, { 646, -1140215 },
			{ 647, -1140214 }, { 648, -1140326 }, { 650, -1008000 }, { 651, -1140089 }, { 652, -1140156 },
			{ 653, -1140018 }, { 654, -1140120 }, { 655, -1140179 }, { 656, -1140001 }, { 657, -1140002 },
			{ 658, -1140045 }, { 659, -1140010 }, { 660, -1140049 },
			{ 670, -1140008 }, { 671, -1140039 }, { 672, -1140036 }, { 673, -1140155 }, { 674, -1140038 }
		};

		// Property ids whose parameter is a type parameter
		private static readonly HashSet<int> s_typeParameters = new HashSet<int>
		{
			412, 413, 426, 427, 435, 470, 480, 481, 495, 502, 523, 528, 557, 565, 566, 567, 577, 582
		};

		// Property id -> parameter group name
		private static readonly Dictionary<int, string> s_parameterGroups = createParameterGroups();

		/// <summary>
		/// Binds the property to an element type, leaving m_revElem null, so isElementType returns
		/// true and the instance-only cases of parameterId throw. The fields are assigned before
		/// the null check, but a null revElemType still ends construction with
		/// ArgumentNullException.
		/// </summary>
		public CRevProperty(CRvtProperty.Id propertyId, CRevElementType revElemType)
		{
			m_id = propertyId;
			m_revElem = null;
			m_revElemType = revElemType;
			// This is the default valueAsString formatting; callers may change it through
			// unitConversionMethod before reading.
			m_unitConversionMethod = UnitConversionMethod.ConvertToDefaultUnits;
			if (m_revElemType is null)
				throw new ArgumentNullException("revElemType");
		}
		/// <summary>
		/// Binds the property to an element instance. After either constructor succeeds, exactly
		/// one of m_revElem and m_revElemType is non-null, which sourceElement and isElementType
		/// rely on.
		/// </summary>
		public CRevProperty(CRvtProperty.Id propertyId, CRevElement revElem)
		{
			m_id = propertyId;
			m_revElem = revElem;
			m_revElemType = null;
			m_unitConversionMethod = UnitConversionMethod.ConvertToDefaultUnits;
			if (m_revElem is null)
				throw new ArgumentNullException("revElem");
		}
		/// <summary>
		/// Only valueAsString passes this on, to CRevUtil.parameterValueToString; rawValueAsObject
		/// returns the parameter's stored value regardless of it.
		/// </summary>
		public UnitConversionMethod unitConversionMethod
		{
			set { m_unitConversionMethod = value; }
			get { return m_unitConversionMethod; }
		}
		/// <summary>
		/// This convenience overload requests no unit label and discards the hasParam and
		/// unitLabelAdded results.
		/// </summary>
		public string valueAsString()
		{ bool hasParam = false; bool unitLabelAdded = false; return valueAsString(ref hasParam, false, ref unitLabelAdded); }

		/// <summary>
		/// Returns the property as text. hasParam starts true and is set false only when the
		/// fallback parameter is null or has no value, and unitLabelAdded is left for
		/// parameterValueToString to set. addUnitLabel is marshalled as a one-byte bool for interop
		/// callers.
		/// </summary>
		public string valueAsString(ref bool hasParam, [MarshalAs(UnmanagedType.U1)] bool addUnitLabel, ref bool unitLabelAdded)
		{
			string s = null;
			Parameter p = null;
			hasParam = true;

			s = "";
			switch (m_id)
			{
				case Id.ElementId:
					s = sourceElement.Id64.ToString();
					break;
				case Id.Name:
					s = sourceElement.ApiElement.Name;
					break;
				case Id.Enabled:
					s = "1"; // In Revit 3D elements are always enabled
					break;
				case Id.PartType:
					// Part type is not available for all elements. CRevProperty::ValueAsString
					// does not check whether the value is available.
					s = partTypeAsString();
					break;
				case Id.LegendLink:
					s = "Legend component";
					break;
				case Id.MagiImage:
					s = "BelviLix 3D image";
					break;

				case Id.RvtImage:
					s = "Revit 3D image";
					break;

				// ScopeBox uses the parameter's value string only in workshared documents;
				// otherwise s stays empty and the generic parameter path below handles it.
				case Id.ScopeBox:
					if (sourceElement.ApiElement.Document.IsWorkshared == true)
						s = parameter()?.AsValueString();
					break;
			}

			// Any empty result falls through to the parameter lookup, including a null ScopeBox
			// value, an empty Name or an empty part type. For example, a ScopeBox in a
			// non-workshared document ends up formatted by parameterValueToString.
			if (string.IsNullOrEmpty(s))
			{
				p = parameter();
				if (p is null || !(p.HasValue))
					hasParam = false;
				s = CRevUtil.parameterValueToString(p, m_unitConversionMethod, addUnitLabel, ref unitLabelAdded);
			}
			// This keeps this instance reachable until the result is ready; the same call precedes
			// each return in the other members.
			GC.KeepAlive(this);
			return s;
		}
		/// <summary>
		/// Returns the property as a boxed value. Ids handled directly box the element's value as
		/// it is, and otherwise the parameter's storage type decides the boxed type.
		/// </summary>
		public object rawValueAsObject()
		{
			object o = null;
			Parameter p = null;
			ElementId id = null;

			o = null;
			switch (m_id)
			{
				case Id.ElementId:
					o = sourceElement.Id64;
					break;
				case Id.Name:
					o = sourceElement.ApiElement.Name;
					break;
				case Id.Enabled:
					o = 1; // In Revit 3D elements are always enabled
					break;
				case Id.PartType:
					// Part type is not available for all elements. CRevProperty::ValueAsString
					// does not check whether the value is available.
					o = partTypeAsString();
					break;
				case Id.LegendLink:
					o = "Legend component";
					break;
				case Id.MagiImage:
					o = "BelviLix 3D image";
					break;

				case Id.RvtImage:
					o = "Revit 3D image";
					break;

				case Id.ScopeBox:
					if (sourceElement.ApiElement.Document.IsWorkshared == true)
						o = parameter()?.AsValueString();
					break;
			}

			// Unlike valueAsString, the fallback triggers only on null, so an empty string from
			// partTypeAsString or an empty Name is returned as is rather than replaced by the
			// parameter value.
			if (o is null)
			{
				p = parameter();
				// A null parameter, or a storage type not listed below, leaves the result null.
				if (!(p is null))
				{
					if (p.StorageType == StorageType.Integer)
					{
						// A parameter without a value yields the type's zero: 0 here, and 0.0,
						// string.Empty or 0 in the branches below.
						int temp2 = p.HasValue == true ? p.AsInteger() : 0;
						o = temp2;
					}
					else if (p.StorageType == StorageType.Double)
					{
						double temp3 = p.HasValue == true ? p.AsDouble() : 0.0;
						o = temp3;
					}
					else if (p.StorageType == StorageType.String)
					{
						string temp4 = p.HasValue == true ? p.AsString() : string.Empty;
						o = temp4;
					}

					else if (p.StorageType == StorageType.ElementId)
					{
						// Element ids are returned as a long via ElemId.GetValue, so a missing
						// value and a null id both give 0.
						long temp5 = 0;

						if (p.HasValue == true)
						{
							id = p.AsElementId();
							if (id != null)
								temp5 = ElemId.GetValue(id);
						}
						o = temp5;
					}
				}
			}
			GC.KeepAlive(this);
			return o;
		}


		/// <summary>
		/// typeParam must point to writable storage, because it is always written first. For an id
		/// in s_builtInParameters, typeParam is set only if s_typeParameters also holds it: for
		/// example, 412 gives -1002500 with typeParam true, while 407 gives -1140053 with false. An
		/// id absent from the table gives -1 if it is non-negative, such as 100.
		/// </summary>
		public static unsafe BuiltInParameter parameterId(Id propertyId, bool* typeParam)
		{
			*typeParam = false;
			int value;
			if (s_builtInParameters.TryGetValue((int)propertyId, out value))
			{
				if (s_typeParameters.Contains((int)propertyId))
					*typeParam = true;
				return (BuiltInParameter)value;
			}
			// A negative property id that is not in the table is cast through unchanged as the
			// built-in parameter itself.
			if ((int)propertyId < 0)
				return (BuiltInParameter)propertyId;
			return (BuiltInParameter)(-1);
		}


		/// <summary>
		/// A few ids choose a parameter by the element's kind or category. Everything else,
		/// including cases that break out of the switch without a match, goes to the static
		/// overload. Cases that test isElementType throw for element types before touching
		/// m_revElem, while 406, 462, 485 and 649 tolerate a null m_revElem and use their default.
		/// </summary>
		public unsafe BuiltInParameter parameterId(bool* typeParam)
		{
			*typeParam = false;
			switch ((int)m_id)
			{
				case 401:
					if (isElementType() == true)
						throw new InvalidOperationException(ElementTypeNotSupported);
					if (m_revElem.isCurve() == true)
						return (BuiltInParameter)(-1114132);
					return (BuiltInParameter)(-1001364);

				// typeParam is false only for an electrical circuit instance; for an element type
				// m_revElem is null, so it is true.
				case 406:
					*typeParam = !(!(m_revElem is null) && m_revElem.isElectricalCircuit());
					return (BuiltInParameter)(-1140004);

				case 436:
					if (isElementType() == true)
						throw new InvalidOperationException(ElementTypeNotSupported);
					if (m_revElem.isPipe() == true)
						return (BuiltInParameter)(-1140225);
					if (m_revElem.isConduit() == true)
						return (BuiltInParameter)(-1140123);
					return (BuiltInParameter)(-1114103);

				case 446:
					if (isElementType() == true)
						throw new InvalidOperationException(ElementTypeNotSupported);
					if (m_revElem.isPipework() == true)
						return (BuiltInParameter)(-1140213);
					if (m_revElem.isDuctwork() == true)
						return (BuiltInParameter)(-1013405);
					// When the element is neither pipework nor ductwork, this falls to the static
					// table, which maps 446 to -1013405, the same value as the ductwork branch.
					break;

				case 454:
					if (isElementType() == true)
						throw new InvalidOperationException(ElementTypeNotSupported);
					if (m_revElem.isCableTray() == true)
						return (BuiltInParameter)(-1140121);
					return (BuiltInParameter)(-1114102);

				case 461:
					if (isElementType() == true)
						throw new InvalidOperationException(ElementTypeNotSupported);
					if (m_revElem.isConduit() == true)
						return (BuiltInParameter)(-1140126);
					return (BuiltInParameter)(-1140212);

				case 462:
					if (!(m_revElem is null))
					{
						if (m_revElem.Category64 == PipeInsulationsCategoryId)
							return (BuiltInParameter)(-1114359);
						if (m_revElem.Category64 == DuctInsulationsCategoryId)
							return (BuiltInParameter)(-1114358);
					}
					return (BuiltInParameter)(-1150431);

				case 485:
					if (!(m_revElem is null) && m_revElem.Category64 == DuctLiningsCategoryId)
						return (BuiltInParameter)(-1114360);
					return (BuiltInParameter)(-1150433);

				case 516:
					if (isElementType() == true)
						throw new InvalidOperationException(ElementTypeNotSupported);
					if (m_revElem.isConduit() == true)
						return (BuiltInParameter)(-1140127);
					return (BuiltInParameter)(-1140238);

				case 531:
					if (isElementType() == true)
						throw new InvalidOperationException(ElementTypeNotSupported);
					if (m_revElem.isPipe() == true)
						return (BuiltInParameter)(-1140204);
					if (m_revElem.isDuct() == true)
						return (BuiltInParameter)(-1114114);
					break;

				case 543:
					if (isElementType() == true)
						throw new InvalidOperationException(ElementTypeNotSupported);
					if (m_revElem.isPipe() == true)
						return (BuiltInParameter)(-1140256);
					if (m_revElem.isDuct() == true)
						return (BuiltInParameter)(-1140255);
					break;

				case 553:
					if (isElementType() == true)
						throw new InvalidOperationException(ElementTypeNotSupported);
					// The order of tests matters: an element matching isSystem gets -1002050
					// before the pipework and ductwork tests are reached.
					if (m_revElem.isSystem() == true)
						return (BuiltInParameter)(-1002050);
					if (m_revElem.isPipework() == true)
						return (BuiltInParameter)(-1140334);
					if (m_revElem.isDuctwork() == true)
						return (BuiltInParameter)(-1140333);
					break;

				case 572:
					if (isElementType() == true)
						throw new InvalidOperationException(ElementTypeNotSupported);
					if (m_revElem.isPipework() == true)
						return (BuiltInParameter)(-1140207);
					if (m_revElem.isDuctwork() == true)
						return (BuiltInParameter)(-1114107);
					break;

				case 576:
					if (isElementType() == true)
						throw new InvalidOperationException(ElementTypeNotSupported);
					if (m_revElem.isCableTray() == true)
						return (BuiltInParameter)(-1140122);
					return (BuiltInParameter)(-1114101);

				case 581:
					if (isElementType() == true)
						throw new InvalidOperationException(ElementTypeNotSupported);
					if (m_revElem.isPipework() == true)
						return (BuiltInParameter)(-1140242);
					if (m_revElem.isDuctwork() == true)
						return (BuiltInParameter)(-1114142);
					break;

				case 649:
					if (!(m_revElem is null) &&
						(m_revElem.Category64 == PipeInsulationsCategoryId || m_revElem.Category64 == DuctInsulationsCategoryId))
					{
						return (BuiltInParameter)(-1150425);
					}
					return (BuiltInParameter)(-1140253);
			}

			// Apart from case 406, the per-id cases above never set typeParam, so any
			// type-parameter flag comes from this static lookup.
			BuiltInParameter id = parameterId(m_id, typeParam);
			GC.KeepAlive(this);
			return id;
		}

		/// <summary>
		/// Resolves a property id to its group id through the name table; ids not in any group give
		/// ForgeTypeIds.INVALID_VALUE.
		/// </summary>
		public static ForgeTypeId parameterGroup(Id propertyId)
		{
			string groupName;
			if (s_parameterGroups.TryGetValue((int)propertyId, out groupName))
				return FBuiltInParameterGroup.GetId(groupName);
			return ForgeTypeIds.INVALID_VALUE;
		}

		public ForgeTypeId parameterGroup()
		{
			ForgeTypeId id = parameterGroup(m_id);
			GC.KeepAlive(this);
			return id;
		}

		/// <summary>
		/// Only LEGEND_COMPONENT_GROUP has a name, obtained through CRevString.localStr; every
		/// other group yields an empty string.
		/// </summary>
		public static string customGroupName(CRevitParameterGroup.CustomParamGroup groupId)
		{
			switch (groupId)
			{
				case CRevitParameterGroup.CustomParamGroup.LEGEND_COMPONENT_GROUP: return CRevString.localStr(56728, "Legend");
				default: break;
			}
			return string.Empty;
		}

		/// <summary>
		/// Runs once, from the s_parameterGroups initializer. Dictionary.Add throws on a repeated
		/// key, so each property id may appear in only one group; a duplicate would make the type
		/// initializer fail and the class unusable.
		/// </summary>
		private static Dictionary<int, string> createParameterGroups()
		{
			Dictionary<int, string> groups = new Dictionary<int, string>();
			addGroup(groups, "PG_IDENTITY_DATA", 100, 108, 412, 413, 424, 426, 435, 470, 495, 496, 502, 565, 566, 567, 579,
				622, 623, 624, 625, 626, 627, 629);
			addGroup(groups, "PG_CONSTRAINTS", 400, 401, 443, 526, 543, 546, 574, 650);
			addGroup(groups, "PG_PHASING", 402, 403, 628);
			addGroup(groups, "PG_ELECTRICAL_LOADS", 406, 407, 408, 409, 419, 428, 429, 430, 431, 518, 554, 560, 561, 562, 563,
				609, 610, 611, 612, 651, 653, 654, 655, 656, 657, 658, 659, 660, 670, 671, 672, 673, 674);
			addGroup(groups, "PG_MECHANICAL", 410, 415, 425, 436, 444, 497, 521, 539, 542, 550, 551, 552, 553, 559, 580, 581,
				644, 645, 646, 647, 648, 649);
			addGroup(groups, "PG_ELECTRICAL_CIRCUITING", 416, 418, 420, 421, 439, 440, 445, 453, 493, 494, 498, 500, 503, 508,
				509, 510, 511, 540, 547, 548);
			addGroup(groups, "PG_ELECTRICAL_LIGHTING", 417, 422, 549, 602, 603, 604, 605, 606, 607, 608);
			addGroup(groups, "PG_LIGHT_PHOTOMETRICS", 423, 438, 441, 459, 460, 483, 484, 520, 558);
			addGroup(groups, "PG_FIRE_PROTECTION", 427, 480, 523, 528, 557);
			addGroup(groups, "PG_GENERAL", 442, 487, 504, 519);
			addGroup(groups, "PG_MECHANICAL_AIRFLOW", 446, 572, 613, 614, 615, 616, 617, 618, 619, 620, 621);
			addGroup(groups, "PG_LINING", 449, 485, 486);
			addGroup(groups, "PG_GEOMETRY", 454, 461, 482, 516, 541, 576, 578);
			addGroup(groups, "PG_INSULATION", 462, 463, 517);
			addGroup(groups, "PG_ELECTRICAL", 481, 570, 571, 577, 582, 652);
			addGroup(groups, "PG_CONSTRUCTION", 531);
			addGroup(groups, "PG_ENERGY_ANALYSIS", 630, 631, 632, 633, 634, 635, 636, 637, 638, 639, 640, 641, 642);
			return groups;
		}

		private static void addGroup(Dictionary<int, string> groups, string groupName, params int[] propertyIds)
		{
			foreach (int propertyId in propertyIds)
				groups.Add(propertyId, groupName);
		}

		/// <summary>
		/// Checks these sources in order: the type's part type parameter for element types, and the
		/// bend angle for family instances whose family part type is ElbowPartType. Next come the
		/// part type in the instance's type parameters and, for curves only, the detailed element's
		/// curvePartType. Each miss returns string.Empty, as for a non-curve element without the
		/// type parameter.
		/// </summary>
		protected string partTypeAsString()
		{
			string r;
			int partClass = 0;

			if (isElementType())
			{
				if (!m_revElemType.Parameters.tryGetValue<int>(PartTypeParamId, ref partClass))
				{
					GC.KeepAlive(this);
					return string.Empty;
				}
				r = CRevUtil.getPartClassName(partClass);
				GC.KeepAlive(this);
				return r;
			}

			if (!(m_revElem.famInstance is null))
			{
				int partType = 0;
				using (CElementParameters p = new CElementParameters(m_revElem.famInstance.Symbol.Family))
				{
					// The return value is ignored: if the family lacks this parameter, partType
					// stays 0, which does not equal ElbowPartType, so the code moves on to the
					// type parameter.
					p.tryGetValue<int>(FamilyPartTypeParam, ref partType);
				}
				if (partType == ElbowPartType)
				{
					CRevProductElement rp;

					bool isPipework = false;
					rp = new CRevProductElement(m_revElem.element);
					// With no end connectors the elbow is treated as not pipework; otherwise only
					// the first connector's system classification decides.
					if (rp.endConnectors.size != 0)
						isPipework = rp.endConnectors.connectorAt(0).systemClassification() == PipingSystemClassification;

					string bendAngle = CRevUtil.bendAngleStr(rp.angle, isPipework);
					GC.KeepAlive(this);
					return bendAngle;
				}
			}
			if (m_revElem.TypeParameters.tryGetValue<int>(PartTypeParamId, ref partClass) == true)
			{
				r = CRevUtil.getPartClassName(partClass);
				GC.KeepAlive(this);
				return r;
			}
			else if (!m_revElem.isCurve())
			{
				GC.KeepAlive(this);
				return string.Empty;
			}

			using (CRevDetailedElement re = new CRevDetailedElement(m_revElem.element))
			{
				partClass = re.curvePartType;
				// A curvePartType of 0 is treated as having no part type and gives an empty string
				// rather than a class name.
				if (partClass == 0)
				{
					GC.KeepAlive(this);
					return string.Empty;
				}
				r = CRevUtil.getPartClassName(partClass);
			}
			GC.KeepAlive(this);
			return r;
		}

		/// <summary>
		/// Returns whichever of the element or element type the constructor received, and throws
		/// InvalidOperationException when both are null.
		/// </summary>
		protected ElementBase sourceElement
		{
			get
			{
				if (!(m_revElem is null))
					return m_revElem;
				else if (!(m_revElemType is null))
					return m_revElemType;
				else
					throw new InvalidOperationException("Object is not properly initialized");
			}
		}

		/// <summary>
		/// True when bound to an element type; the result is marshalled as a one-byte bool.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected Boolean isElementType()
		{
			return !(m_revElemType is null);
		}

		/// <summary>
		/// Selects the cases in valueAsString, rawValueAsObject and parameterId.
		/// </summary>
		protected Id m_id;
		/// <summary>
		/// Set only by the instance constructor; null for element types.
		/// </summary>
		protected CRevElement m_revElem;
		/// <summary>
		/// Set only by the element-type constructor; its being non-null is what isElementType
		/// tests.
		/// </summary>
		protected CRevElementType m_revElemType;
		protected UnitConversionMethod m_unitConversionMethod;
	}
}
