using System;
using System.Data.SqlTypes;
using System.Linq;
using Autodesk.Revit.DB;
using CQpd;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// Helper class that is used to group Revit elements according to their type in Magi
	/// </summary>
	public partial class CRevProductClassification : IEquatable<CRevProductClassification>
	{
		private partClassId m_partClassId;

		/// <summary>
		/// BelviLix part class.
		/// </summary>
		public partClassId partClassId { get { return m_partClassId; } set { m_partClassId = value; } }

		/// <summary>
		/// The Revit Category
		/// </summary>
		public BuiltInCategory category { get; set; }

		/// <summary>
		/// BelviLix Device type.
		/// </summary>
		public string deviceType { get; set; }

		/// <summary>
		/// method to determine if this object represents a radiator product
		/// </summary>
		/// <returns>
		/// True for radiator products false otherwise
		/// </returns>
		public bool isRadiator
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				bool result;
				// Only mechanical equipment can count as a radiator; a radiator part class under
				// any other category still yields false.
				if (category == BuiltInCategory.OST_MechanicalEquipment)
				{ 
					// Both water and electrical radiator classes qualify; every other part class
					// is rejected.
					if (partClassId == partClassId.PART_CLASS_RADIATOR_WATER || partClassId == partClassId.PART_CLASS_RADIATOR_ELECTRICAL)
					{ 
						result = true;
					} else
					{
						result = false;
					}
				} else
				{				
					result = false;
				}
				return result;
			}
		}

		/// <summary>
		/// Property for an empty classification object
		/// </summary>
		public static CRevProductClassification empty
		{
			get
			{
				// Always a new instance, never a shared one, so the create methods can set fields
				// on it without changing any other classification.
				CRevProductClassification result = new CRevProductClassification();
				return result;
			}
		}

		/// <summary>
		/// equals as defined by the IEquatable interface
		/// </summary>
		/// <param name="obj">
		/// The object tested against this object
		/// </param>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual bool Equals(CRevProductClassification obj)
		{
			bool result;
			// The object cast forces a reference check, so a null argument gives false instead of
			// calling into the object.
			if ((((object) obj) == null))
			{
				result = false;
			} else
			{
				// Equality compares category, then part class, then device type; the first
				// mismatch decides the result.
				if (category != obj.category)
				{
					System.GC.KeepAlive(this);
					result = false;
				} else
				{
					if (partClassId != obj.partClassId)
					{
						System.GC.KeepAlive(this);
						result = false;
					} else
					{
						if (!string.Equals(deviceType, obj.deviceType))
						{	
							// Null and empty device types count as equal, so a classification
							// built without a device type matches one whose device type was set to
							// null.
							bool bothEmpty = string.IsNullOrEmpty(deviceType) && string.IsNullOrEmpty(obj.deviceType);
							System.GC.KeepAlive(this);
							result = bothEmpty;
						} else
						{
							System.GC.KeepAlive(this);
							result = true;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// equals as overridden from System.Object
		/// </summary>
		/// <param name="obj">
		/// The object tested against this object
		/// </param>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public override bool Equals(object obj)
		{
			CRevProductClassification other = null;
			other = obj as CRevProductClassification;
			bool result = Equals(other);
			return result;
		}

		/// <summary>
		/// Method that generates the hashCode for this object
		/// </summary>
		/// <returns>
		/// int32 hashCide
		/// </returns>
		public override int GetHashCode()
		{
			string type = null;
			type = ((deviceType != null) ? deviceType : string.Empty);
			// Null device type hashes as empty to agree with Equals, where null and empty are
			// equal; otherwise equal objects could hash differently and break dictionary and set
			// lookups.
			System.Tuple<long, int, string> key = System.Tuple.Create<long, int, string>(((long) ((int)category)), ((int) (partClassId)), type);
			int hash = key.GetHashCode();
			System.GC.KeepAlive(this);
			int result = hash;
			return result;
		}

		/// <summary>
		/// method that generates a string representation of the object
		/// </summary>
		/// <returns>
		/// string
		/// </returns>
		public override string ToString()
		{
			System.Text.StringBuilder builder = null;
			// The capacity of 30 is only an initial size; longer output still works.
			builder = new System.Text.StringBuilder(30);
			builder.Append(((System.Enum) (category)).ToString());
			builder.Append(";");
			string result;
			// The part class is written as its integer value, not its enum name.
			int classId = ((int) (partClassId));
			builder.Append(classId.ToString());
			// The separator and device type are left out when the device type is empty, so a key
			// with no device type has only two parts.
			if ((string.IsNullOrEmpty(deviceType) == false))
			{
				builder.Append(";");
				builder.Append(deviceType);
			}
			string text = builder.ToString();
			System.GC.KeepAlive(this);
			result = text;
			return result;
		}

		/// <summary>
		/// Method that generates a classification object from a CRevElement
		/// </summary>
		/// <param name="elem">
		/// the element to be generalised
		/// </param>
		/// <returns>
		/// CRevProductClassification equvalent
		/// </returns>
		public static CRevProductClassification create(CRevElement elem)
		{
			// Throws ArgumentException rather than ArgumentNullException for a null element.
			if ((((object) elem) == null))
			{
				throw new System.ArgumentException("elem is null");
			}
			// Category64 is narrowed to int before the enum cast, so values outside the int range
			// do not map to a valid category.
			CRevProductClassification result = create(((BuiltInCategory) (int)elem.Category64), ((partClassId) (elem.PartTypeQpd)));
			return result;
		}

		/// <summary>
		/// Method that generates a classification object with given category, class type and device type.
		/// </summary>
		/// <param name="cat">
		/// Revit category
		/// </param>
		/// <param name="pcId">
		/// Magi class enum
		/// </param>
		/// <param name="deviceType">
		/// Magi Device type
		/// </param>
		/// <returns>
		/// CRevProductClassification with given information
		/// </returns>
		public static CRevProductClassification create(BuiltInCategory cat, partClassId pcId, string deviceType)
		{
			CRevProductClassification classification = null;
			
			// Starting from empty leaves category INVALID, part class 0 and device type empty for
			// any field the overload does not set.
			classification = empty;
			
			classification.category = cat;
			
			classification.partClassId = pcId;
			
			classification.deviceType = deviceType;
			
			CRevProductClassification result = classification;
			return result;
		}

		/// <summary>
		/// Method that generates a classification object with given category and class type.
		/// </summary>
		/// <param name="cat">
		/// Revit category
		/// </param>
		/// <param name="pcId">
		/// Magi class enum
		/// </param>
		/// <returns>
		/// CRevProductClassification with given information
		/// </returns>
		public static CRevProductClassification create(BuiltInCategory cat, partClassId pcId)
		{
			CRevProductClassification classification = null;
			
			classification = empty;
			
			classification.category = cat;
			
			classification.partClassId = pcId;
			
			CRevProductClassification result = classification;
			return result;
		}

		/// <summary>
		/// Method that generates a classification object with given category.
		/// </summary>
		/// <param name="cat">
		/// Revit category
		/// </param>
		/// <returns>
		/// CRevProductClassification with given information
		/// </returns>
		public static CRevProductClassification create(BuiltInCategory cat)
		{
			CRevProductClassification classification = null;
			
			classification = empty;
			
			classification.category = cat;
			
			CRevProductClassification result = classification;
			return result;
		}

		/// <summary>
		/// Method that generates a classification object with given class type and device type.
		/// </summary>
		/// <param name="pcId">
		/// Magi class enum
		/// </param>
		/// <param name="deviceType">
		/// Magi device type 
		/// </param>
		/// <returns>
		/// CRevProductClassification with given information
		/// </returns>
		public static CRevProductClassification create(partClassId pcId, string deviceType)
		{
			CRevProductClassification classification = null;
			
			// Category stays INVALID, so getCategories skips this result.
			classification = create(pcId);
			
			classification.deviceType = deviceType;
			
			CRevProductClassification result = classification;
			return result;
		}

		/// <summary>
		/// Method that generates a classification object with given class type.
		/// </summary>
		/// <param name="pcId">
		/// Magi class enum
		/// </param>
		/// <returns>
		/// CRevProductClassification with given information
		/// </returns>
		public static CRevProductClassification create(partClassId pcId)
		{
			CRevProductClassification classification = null;
			
			classification = empty;
			
			classification.partClassId = pcId;
			
			CRevProductClassification result = classification;
			return result;
		}

		/// <summary>
		/// Method that generates a distinct list of Revit Categories from a collection of CRevProductClassification objects
		/// </summary>
		/// <param name="pcs">
		/// collection of CRevProductClassification objects
		/// </param>
		/// <returns>
		/// list of categories
		/// </returns>
		public static System.Collections.Generic.List<global::Autodesk.Revit.DB.BuiltInCategory> getCategories(System.Collections.Generic.IEnumerable<CRevProductClassification> pcs)
		{
			// A null collection or a null item throws; a null item throws even after earlier items
			// have been added.
			if ((((object) pcs) == null))
			{
				throw new System.ArgumentException("pcs is null");
			}
			// The HashSet removes duplicate categories; the returned list order follows the set,
			// not the input.
			System.Collections.Generic.HashSet<Autodesk.Revit.DB.BuiltInCategory> categories = new System.Collections.Generic.HashSet<BuiltInCategory>();
			foreach (CRevProductClassification classification in pcs)
			{
				if ((((object) classification) == null))
				{
					throw new System.ArgumentException("null object in the collection");
				}
				// INVALID is the unset category, so classifications without a category add
				// nothing.
				if (classification.category != global::Autodesk.Revit.DB.BuiltInCategory.INVALID)
				{
					categories.Add(classification.category);
				}
			}
			System.Collections.Generic.List<Autodesk.Revit.DB.BuiltInCategory> result = new System.Collections.Generic.List<Autodesk.Revit.DB.BuiltInCategory>(categories);
			return result;
		}

		/// <summary>
		/// Helper method to determine if the object is null or empty. Used to determine if the element is a not-classified element.
		/// </summary>
		/// <param name="classification">
		/// The object to be tested
		/// </param>
		/// <returns>
		/// True if object is null or empty. False otherwise
		/// </returns>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool isNullOrEmpty(CRevProductClassification classification)
		{
			bool result;
			if (((object) classification) == null)
			{
				result = true;
			} else
			{
				// Only an exact empty string counts: a null device type, possible through the
				// setter or create, makes this false.
				if (((classification.category == Autodesk.Revit.DB.BuiltInCategory.INVALID) && (((int) (classification.partClassId)) == 0)) && classification.deviceType == string.Empty)
				{
					result = true;
				} else
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// A private constructor to deny accesss to default constructor
		/// </summary>
		private CRevProductClassification()
		: base()
		{
			// These defaults are the empty state that isNullOrEmpty checks for.
			category = global::Autodesk.Revit.DB.BuiltInCategory.INVALID;
			partClassId = 0;
			deviceType = string.Empty;
		}
	}
}
