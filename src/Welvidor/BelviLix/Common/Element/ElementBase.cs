using System;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Product;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using CQpd;

namespace Welvidor.BelviLix.Common.Element
{
	/// <summary>
	/// Wraps a Revit element with cached category, parameter and type lookups.
	/// </summary>
	public class ElementBase : IElementBased, IGeometrySolidVolume
	{
		private Autodesk.Revit.DB.Element element;
		private partClassId typeQpd = partClassId.PART_CLASS_ID_UNKNOWN;

		/// <summary>
		/// Initializes a new instance of the <see cref="ElementBase"/> class using Revit element
		/// </summary>
		/// <param name="elem">Revit element</param>
		/// <exception cref="ArgumentNullException">A <see langword="null"/> element is passed</exception>
		/// <exception cref="ArgumentException">The document of the given element is <see langword="null"/></exception>
		public ElementBase(Autodesk.Revit.DB.Element elem)
		{
			Document doc;

			if (elem == null)
			{
				throw new ArgumentNullException("elem");
			}

			doc = elem.Document;
			if (doc == null)
			{
				throw new ArgumentException("Element Document is null");
			}

			element = elem;
			OwnerDocument = doc;
		}

		/// <summary>
		/// Initializesa a new instance of the <see cref="ElementBase"/> class using element id
		/// </summary>
		/// <param name="doc">Document where to find the element in</param>
		/// <param name="eId">Element id to find</param>
		/// <exception cref="ArgumentNullException">If <paramref name="doc"/> or <paramref name="eId"/> are null.
		/// The wanted element is not found</exception>
		public ElementBase(Document doc, ElementId eId)
		{
			if (doc == null)
			{
				throw new ArgumentNullException("doc");
			}

			if (eId == null)
			{
				throw new ArgumentNullException("eId");
			}

			// If the element is missing or invalid, construction still succeeds: the wrapper keeps
			// that element and OwnerDocument stays null.
			element = ElementIterGeneric.FetchElement<Autodesk.Revit.DB.Element>(doc, eId);
			if (element == null || !element.IsValidObject)
			{
				return;
			}
			OwnerDocument = element.Document;
		}

		/// <summary>
		/// Lets subclasses set ApiElement and OwnerDocument themselves.
		/// </summary>
		protected ElementBase()
		{ }

		/// <summary>
		/// Returns category id as an integer value
		/// </summary>
		public int Category32 => Category64.ConvertTo32();

		/// <summary>
		/// Cached after the first read; a missing category is stored as -1 so it is not looked up
		/// again.
		/// </summary>
		private long? categoryId = null;
		/// <summary>
		/// Returns category id as an long value
		/// </summary>
		public long Category64
		{
			get
			{
				if (!categoryId.HasValue)
				{
					categoryId = element?.Category?.Id.GetValueOrNull();

					if (!categoryId.HasValue)
					{
						categoryId = -1;
					}
				}
				return categoryId ?? -1;
			}
		}

		public int PartTypeQpd
		{
			get
			{
				// The type value is read once while it is unknown; when the parameter is missing,
				// the enum default is stored instead.
				if (typeQpd == partClassId.PART_CLASS_ID_UNKNOWN && TypeParameters != null)
				{
					int qpdTypeId = 0;
					if (TypeParameters.tryGetValue2<int>(CBuiltinParamId.ModelPartbase_TypeQpd_i, ref qpdTypeId))
					{
						typeQpd = (partClassId)qpdTypeId;
					}
					else
					{
						typeQpd = default(partClassId);
					}
				}

				return (int)typeQpd;
			}
		}

		/// <summary>
		/// Returns actual Revit element
		/// </summary>
		public Autodesk.Revit.DB.Element ApiElement
		{
			get => element;
			protected set => element = value;
		}

		/// <summary>
		/// Returns the document where the element is located
		/// </summary>
		public Document OwnerDocument { get; protected set; }

		/// <summary>
		/// Returns the element id or <see cref="ElementId.InvalidElementId"/> if the Revit element is invalid
		/// </summary>
		public ElementId ElemID
		{
			get
			{
				// Throws if no element was ever set, because element is dereferenced without a
				// null check.
				if (!element.IsValidObject)
				{
					return ElementId.InvalidElementId;
				}
				return element.Id;
			}
		}

		/// <summary>
		/// Returns the element id as integer value (32-bit integer) or <value>0</value> if the Revit element is invalid
		/// </summary>
		public int Id32 => ElemID != null ? ElemID.GetValue32() : 0;

		/// <summary>
		/// Returns the element id as integer value (64-bit integer) or <value>0</value> if the Revit element is invalid
		/// </summary>
		public long Id64 => ElemID != null ? ElemID.GetValue() : 0;
		/// <summary>
		/// Get the content element
		/// </summary>
		/// <returns></returns>
		public Autodesk.Revit.DB.Element TypeElement
		{
			get
			{
				// Throws when the wrapper holds no element.
				ElementId typeId = element.GetTypeId();
				if (typeId == null)
				{
					return null;
				}

				return ApiElement?.Document?.GetElement(typeId);
			}
		}

		/// <summary>
		/// Get the permission to edit element
		/// </summary>
		/// <returns></returns>
		public bool PermissionToEdit => PermissionToEditElement(element.Document, ElemID);

		private CElementParameters parameters = null;
		public CElementParameters Parameters
		{
			get
			{
				if (parameters == null)
				{
					parameters = new CElementParameters(element);
				}
				return parameters;
			}
			protected set => parameters = value;
		}

		private CElementParameters typeParameters = null;
		public CElementParameters TypeParameters
		{
			get
			{
				if (typeParameters == null)
				{
					// An element without a type element uses its own instance parameters as type
					// parameters.
					typeParameters = TypeElement != null ? new CElementParameters(TypeElement) : Parameters;
				}
				return typeParameters;
			}
			protected set => typeParameters = value;
		}

		public bool IsMEP
		{
			get
			{
				// A missing category is -1 and matches no case, so it gives false.
				switch((BuiltInCategory)Category64)
				{
					case BuiltInCategory.OST_PipeCurves:
					case BuiltInCategory.OST_FlexPipeCurves:
					case BuiltInCategory.OST_DuctCurves:
					case BuiltInCategory.OST_FlexDuctCurves:
					case BuiltInCategory.OST_CableTray:
					case BuiltInCategory.OST_Conduit:
					case BuiltInCategory.OST_Wire:
					case BuiltInCategory.OST_DuctInsulations:
					case BuiltInCategory.OST_PipeInsulations:
					case BuiltInCategory.OST_DuctFitting:
					case BuiltInCategory.OST_PipeFitting:
					case BuiltInCategory.OST_CableTrayFitting:
					case BuiltInCategory.OST_ConduitFitting:
					case BuiltInCategory.OST_DuctAccessory:
					case BuiltInCategory.OST_PipeAccessory:
					case BuiltInCategory.OST_DuctTerminal:
					case BuiltInCategory.OST_PlumbingFixtures:
					case BuiltInCategory.OST_Sprinklers:
					case BuiltInCategory.OST_MechanicalEquipment:
					case BuiltInCategory.OST_LightingFixtures:
					case BuiltInCategory.OST_LightingDevices:
					case BuiltInCategory.OST_ElectricalFixtures:
					case BuiltInCategory.OST_ElectricalEquipment:
					case BuiltInCategory.OST_TelephoneDevices:
					case BuiltInCategory.OST_CommunicationDevices:
					case BuiltInCategory.OST_DataDevices:
					case BuiltInCategory.OST_FireAlarmDevices:
					case BuiltInCategory.OST_SecurityDevices:
					case BuiltInCategory.OST_NurseCallDevices:
						return true;
					default:
						return false;
				}
			}
		}

		public ElementId InstanceLevelId
		{
			get
			{
				if (!ApiElement.IsInstance())
				{
					return ElementId.InvalidElementId;
				}

				// Elements without a level id fall back to the family level parameter.
				if (ApiElement.LevelId != ElementId.InvalidElementId)
				{
					return ApiElement.LevelId;
				}
				
				var project = ApiElement.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM);
				if (project != null)
				{
					return project.AsElementId();
				}

				return ElementId.InvalidElementId;
			}
		}

		/// <summary>
		/// Cast operator for getting real element
		/// </summary>
		/// <param name="eb"></param>
		/// <returns></returns>
		public static explicit operator Autodesk.Revit.DB.Element(ElementBase eb)
		{
			if (eb == null)
			{
				return null;
			}
			return eb.element;
		}

		/// <summary>
		/// Returns true if object is identified as element
		/// </summary>
		/// <param name="eb"></param>
		/// <returns></returns>
		public static explicit operator bool(ElementBase eb)
		{
			return eb != null;
		}

		/// <summary>
		/// Checks if the user has the permission to modify the given element.
		/// </summary>
		/// <param name="doc">The document where the element resides.</param>
		/// <param name="elemId">Id of the element which permission is requested. If ElementId.InvalidElementId is given, the method returns always <c>true</c></param>
		public static bool PermissionToEditElement(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.ElementId elemId)
		{
			return doc.PermissionToEditElement(elemId);
		}

		public static int CategoryOf32(Autodesk.Revit.DB.Element elem)
		{
			return elem.CategoryOf32();
		}

		public static long CategoryOf64(Autodesk.Revit.DB.Element elem)
		{
			return elem.CategoryOf64();
		}

		public static bool IsInstance(Autodesk.Revit.DB.Element elem)
		{
			return elem.IsInstance();
		}

		public override bool Equals(object obj)
		{
			ElementBase objAsElementBase = obj as ElementBase;

			if(objAsElementBase == null)
			{
				return false;
			}

			// Equality and hashing use the unique id, so two wrappers of one element are equal;
			// both throw if the element is null.
			return element.UniqueId.Equals(objAsElementBase.element.UniqueId);
		}

		public override int GetHashCode()
		{
			return element.UniqueId.GetHashCode();
		}

		/// <summary>
		/// Gets element parameter. First instance specific parameter is tried and then from content
		/// </summary>
		/// <remarks>
		/// Note: Only parameters that <see cref="CBaseParameter.hasValue"/> is <c>true</c> are returned
		/// </remarks>
		/// <param name="guid">Parameter guid</param>
		/// <returns>Parameter if exists or <c>null</c></returns>
		public CParameter GetParameter(Guid guid)
		{
			// An instance parameter is used only if it exists and has a value; otherwise the type
			// parameter is returned even without a value, or null.
			CParameter param = Parameters.parameter(guid);

			if (param != null && param.paramExists && param.hasValue)
			{
				return param;
			}

			return TypeParameters.parameter(guid);
		}

		/// <summary>
		/// Gets element parameter. First instance specific parameter is tried and then from content
		/// </summary>
		/// <remarks>
		/// Note: Only parameters that <see cref="CBaseParameter.hasValue"/> is <c>true</c> are returned
		/// </remarks>
		/// <param name="guid">Parameter guid</param>
		/// <returns>Parameter if exists or <c>null</c></returns>
		public CParameter GetParameter(Guid guid, string name)
		{
			CParameter param = Parameters.parameter(guid, name);

			if (param != null && param.paramExists && param.hasValue)
			{
				return param;
			}

			return TypeParameters.parameter(guid, name);
		}

		/// <summary>
		/// Gets the total solid volume
		/// </summary>
		/// <returns></returns>
		public virtual long TotalSolidVolumeCMM()
		{
			return 0;
		}

		/// <summary>
		/// Disposes both cached parameter sets so the next access reads them again from the
		/// element.
		/// </summary>
		public void ResetParameters()
		{
			if (parameters != null)
			{
				parameters.Dispose();
				parameters = null;
			}

			if (typeParameters != null)
			{
				typeParameters.Dispose();
				typeParameters = null;
			}
		}
	}
}
