using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.Common.Element;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// More specific LayoutRule for using ObjectIds. Introduced initially for BelviLix Electrical.
	/// </summary>
	public class CRevObjectIdFilterRule : CRevElementFilterRuleBase
	{
		/// <summary>
		/// Project-scoped ids of the accepted elements; the set removes duplicates passed to the
		/// list constructor.
		/// </summary>
		private HashSet<ObjectId> m_ids;

		/// <summary>
		/// Throws if ids is null, because HashSet rejects a null source collection.
		/// </summary>
		public CRevObjectIdFilterRule(List<ObjectId> ids)
		{
			m_ids = new HashSet<ObjectId>(ids);
		}

		public CRevObjectIdFilterRule(ObjectId id)
		{
			m_ids = new HashSet<ObjectId>();

			m_ids.Add(id);
		}

		/// <summary>
		/// With no ids the rule accepts every element and connector until ids are added.
		/// </summary>
		public CRevObjectIdFilterRule()
		{
			m_ids = new HashSet<ObjectId>();
		}

		/// <summary>
		/// A connector is judged by the id of the element that owns it.
		/// </summary>
		protected override bool checkConnectorMatch(CRevConnector con)
		{
			// An empty rule is a pass-all rule, not a reject-all one.
			if (this.m_ids.Count == 0)
				return true;

			// Each id is compared with Equals against the owner's project-scope id; any single
			// match accepts.
			foreach (var item in this.m_ids)
			{
				if (item.Equals(con.owner.GetObjectId(ObjectIdScope.Project)) == true)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Same test as for connectors, applied to the element itself.
		/// </summary>
		protected override bool checkElementMatch(CRevElement revElem)
		{
			if (this.m_ids.Count == 0)
				return true;

			foreach (var item in this.m_ids)
			{
				if (item.Equals(revElem.element.GetObjectId(ObjectIdScope.Project)) == true)
					return true;
			}

			return false;
		}
	}

	/// <summary>
	/// LayoutRule for filtering by element names
	/// </summary>
	public class CRevElementNameFilterRule : CRevStringElementFilterRuleBase
	{
		/// <summary>
		/// Constructor that takes an element name as an LayoutRule.
		/// </summary>
		/// <param name="name">Element name</param>
		public CRevElementNameFilterRule(String name)
			: base(name)
		{ }

		/// <summary>
		/// Constructor that takes no arguments.
		/// </summary>
		public CRevElementNameFilterRule()
		{ }

		/// <summary>
		/// A connector is judged by its owner's name.
		/// </summary>
		protected override bool checkConnectorMatch(CRevConnector con)
		{
			if (this.m_ruleConditions.Count == 0)
				return true;

			// string.Equals is ordinal and case-sensitive, so "Pipe" and "pipe" are different
			// names; any single match accepts.
			foreach (var item in this.m_ruleConditions)
			{
				if (string.Equals(item, con.owner.Name) == true)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Uses the API element's name; an empty condition list accepts everything.
		/// </summary>
		protected override bool checkElementMatch(CRevElement revElem)
		{
			if (this.m_ruleConditions.Count == 0)
				return true;

			foreach (var item in this.m_ruleConditions)
			{
				if (string.Equals(item, revElem.ApiElement.Name) == true)
					return true;
			}

			return false;
		}
	}

	/// <summary>
	/// LayoutRule for filtering by element category
	/// </summary>
	public class CRevCategoryFilterRule : CFilterCondition
	{
		/// <summary>
		/// Constructor that takes a list of BuiltInCatergory objects as an LayoutRule.
		/// </summary>
		/// <param name="cats">List of categories to filter</param>
		public CRevCategoryFilterRule(List<BuiltInCategory> cats)
		{
			// Each category is stored as its long value, so enum categories and raw numbers share
			// one condition list.
			addConditions(cats);
		}

		public CRevCategoryFilterRule(List<long> cats)
			:base(cats)
		{ }

		/// <summary>
		/// Constructor that takes an BuiltInCategory as an LayoutRule.
		/// </summary>
		/// <param name="cat"></param>
		public CRevCategoryFilterRule(BuiltInCategory cat)
			: base((long)cat)
		{}

		/// <summary>
		/// Constructor that takes an element category (as int) as an LayoutRule.
		/// </summary>
		/// <param name="cat"></param>
		public CRevCategoryFilterRule(long cat)
			: base(cat)
		{}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public CRevCategoryFilterRule()
		{}

		/// <summary>
		/// Add condition (category)
		/// </summary>
		/// <param name="classification">Category to add</param>
		/// <returns>True is successful</returns>
		public bool addCondition(BuiltInCategory classification)
		{
			return base.addCondition((long)classification);
		}

		/// <summary>
		/// Add multiple categories
		/// </summary>
		/// <param name="cats">Categories to add</param>
		/// <returns>Number of categories that were added</returns>
		public int addConditions(List<BuiltInCategory> cats)
		{
			int count = 0;
			foreach (var item in cats)
			{
				if (addCondition(item) == true)
				{
					count++;
				}
			}

			return count;
		}


		/// <summary>
		/// Connectors are judged by their owner's category and set no error text on failure.
		/// </summary>
		protected override bool checkConnectorMatch(CRevConnector con)
		{
			if (this.m_ruleConditions.Count == 0)
				return true;

			return this.m_ruleConditions.Contains(con.owner.CategoryOf64());
		}

		/// <summary>
		/// Unlike the connector check, a rejection here leaves a localized reason in errorText for
		/// the caller.
		/// </summary>
		protected override bool checkElementMatch(CRevElement revElem)
		{
			if (this.m_ruleConditions.Count == 0)
				return true;

			if (!this.m_ruleConditions.Contains(revElem.category64))
			{
				this.errorText = CRevString.localStr(22612, "Element belongs to illegal category");
				return false;
			}

			return true;
		}
	}

	/// <summary>
	/// Base class for comparing Revit items using System.Type objects.
	/// </summary>
	public abstract class CRevTypeElementFilterRuleBase : CRevElementFilterRuleBase
	{
		/// <summary>
		/// The filter rule conditions. List of System.Type objects.
		/// </summary>
		protected List<Type> m_ruleConditions;

		/// <summary>
		/// The read-only list of filter rule conditions.
		/// </summary>
		public IList<Type> conditions
		{
			// This is the underlying list itself, not a copy, so changes made through it alter the
			// rule.
			get
			{
				return this.m_ruleConditions;
			}
		}

		/// <summary>
		/// Constructor, takes a list of conditions as an LayoutRule.
		/// </summary>
		/// <param name="conditions">The objects based on which filter items</param>
		protected CRevTypeElementFilterRuleBase(List<Type> conditions)
		{
			// A null list throws; an empty list gives a rule that accepts everything.
			if (conditions == null)
				throw new ArgumentNullException("conditions");

			this.m_ruleConditions = new List<Type>();
			this.m_ruleConditions.AddRange(conditions);
		}

		/// <summary>
		/// Constructor, takes one specific condition.
		/// </summary>
		/// <param name="condition">The object based on which filter items</param>
		protected CRevTypeElementFilterRuleBase(Type condition)
		{
			this.m_ruleConditions = new List<Type>();
			this.m_ruleConditions.Add(condition);
		}

		/// <summary>
		/// Default constructor. When using this constructor the conditions must be added by using the addCondition functions.
		/// </summary>
		protected CRevTypeElementFilterRuleBase()
		{
			this.m_ruleConditions = new List<Type>();
		}
	}

	/// <summary>
	/// LayoutRule for filtering by element instance type (based on Type)
	/// </summary>
	public class CRevElementTypeFilterRule : CRevTypeElementFilterRuleBase
	{
		/// <summary>
		/// Constructor that takes a list of types as an LayoutRule.
		/// </summary>
		/// <param name="types">List of types to filter</param>
		public CRevElementTypeFilterRule(List<Type> types)
			: base(types)
		{}

		/// <summary>
		/// Constructor that takes an Type as an LayoutRule.
		/// </summary>
		/// <param name="type">Type to filter</param>
		public CRevElementTypeFilterRule(Type type)
			: base(type)
		{}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public CRevElementTypeFilterRule()
		{}

		/// <summary>
		/// A connector passes or fails exactly as its owning element would.
		/// </summary>
		protected override bool checkConnectorMatch(CRevConnector con)
		{		
			return checkElementMatch(con.owner);
		}

		/// <summary>
		/// With matchExactly false the element must pass at least one type; with matchExactly true
		/// it must pass every type. An empty list accepts.
		/// </summary>
		private bool checkElementMatch(Element elem)
		{
			if (this.m_ruleConditions.Count == 0)
				return true;

			ElementClassFilter ecf = null;
			for (int i = 0; i < m_ruleConditions.Count; i++)
			{
				// ElementClassFilter also accepts subclasses of the given type, so a base class
				// condition matches derived elements.
				ecf = new ElementClassFilter(m_ruleConditions[i]);
				if (ecf.PassesFilter(elem))
				{
					// Any-match mode: the first passing type is enough.
					if (this.matchExactly == false)
						return true;
				}
				else
				{
					// All-match mode: the first failing type rejects.
					if (this.matchExactly == true)
						return false;
				}
			}

			// Reaching here in any-match mode means no type passed; in all-match mode it means
			// every type passed.
			if (this.matchExactly == false)
				return false;

			return true;
		}

		protected override bool checkElementMatch(CRevElement revElem)
		{
			return checkElementMatch(revElem.element);
		}
	}

	/// <summary>
	/// LayoutRule for filtering by element instance type (based on Type)
	/// </summary>
	public class CRevCurveElementTypeFilterRule : CRevTypeElementFilterRuleBase
	{
		/// <summary>
		/// Constructor that takes a list of types as an LayoutRule.
		/// </summary>
		/// <param name="types">List of types to filter</param>
		public CRevCurveElementTypeFilterRule(List<Type> types)
			: base(types)
		{ }

		/// <summary>
		/// Constructor that takes an Type as an LayoutRule.
		/// </summary>
		/// <param name="type">Type to filter</param>
		public CRevCurveElementTypeFilterRule(Type type)
			: base(type)
		{ }

		/// <summary>
		/// Default constructor.
		/// </summary>
		public CRevCurveElementTypeFilterRule()
		{ }


		protected override bool checkConnectorMatch(CRevConnector con)
		{
			return checkElementMatch(con.owner);
		}

		/// <summary>
		/// Same any/all logic as the element type rule, but curve types take a separate path.
		/// </summary>
		private bool checkElementMatch(Element elem)
		{
			if (this.m_ruleConditions.Count == 0)
				return true;

			ElementClassFilter ecf = null;
			for (int i = 0; i < m_ruleConditions.Count; i++)
			{
				// Curve types are compared by exact runtime type rather than through
				// ElementClassFilter, whose Revit implementation does not accept these curve
				// subclasses.
				if (checkCurveType(m_ruleConditions[i]))
				{
					// Exact comparison: a condition of DetailCurve does not match a DetailLine
					// element.
					if (m_ruleConditions[i] == elem.GetType())
					{
						if (this.matchExactly == false)
							return true;
					}
					else
					{
						if (this.matchExactly == true)
							return false;
					}
				}
				else
				{
					// Non-curve types use the class filter, which also matches subclasses.
					ecf = new ElementClassFilter(m_ruleConditions[i]);
					if (ecf.PassesFilter(elem))
					{
						if (this.matchExactly == false)
							return true;
					}
					else
					{
						if (this.matchExactly == true)
							return false;
					}
				}
			}

			if (this.matchExactly == false)
				return false;

			return true;
		}

		protected override bool checkElementMatch(CRevElement revElem)
		{
			return checkElementMatch(revElem.element);
		}

		/// <summary>
		/// When true, subclasses of the listed curve classes are also routed to the exact-type
		/// comparison. Defaults to false.
		/// </summary>
		public bool allowDerivedClasses { get; set; }

		/// <summary>
		/// Decides only which comparison path a condition type takes, not whether the element
		/// matches.
		/// </summary>
		protected bool checkCurveType(Type type)
		{
			bool retval = false;

			if (allowDerivedClasses)
			{
				retval = typeof(DetailCurve).IsAssignableFrom(type) ||
						typeof(ModelCurve).IsAssignableFrom(type) ||
						typeof(DetailArc).IsAssignableFrom(type) ||
						typeof(DetailEllipse).IsAssignableFrom(type) ||
						typeof(DetailNurbSpline).IsAssignableFrom(type) ||
						typeof(DetailLine).IsAssignableFrom(type);
			}
			else
			{
				retval = 
						type == typeof(DetailCurve) ||
						type == typeof(ModelCurve) ||
						type == typeof(DetailArc) ||
						type == typeof(DetailEllipse) ||
						type == typeof(DetailNurbSpline) ||
						type == typeof(DetailLine);
			}

			return retval;
		}
	}

	/// <summary>
	/// Base class for comparing Revit items using KeyValuePair objects.
	/// </summary>
	public abstract class CRevPairElementFilterRuleBase : CRevElementFilterRuleBase
	{
		/// <summary>
		/// The filter rule conditions. List of System.Collections.Generic.KeyValuePair objects.
		/// </summary>
		protected List<KeyValuePair<string, string>> m_ruleConditions;

		/// <summary>
		/// The read-only list of filter rule conditions.
		/// </summary>
		public IList<KeyValuePair<string, string>> conditions
		{
			// Returns the live condition list; edits through it change the rule.
			get
			{
				IList<KeyValuePair<string, string>> ilist = m_ruleConditions;
				return ilist;
			}
		}

		/// <summary>
		/// Constructor, takes a list of conditions as an LayoutRule.
		/// </summary>
		/// <param name="conditions">The objects based on which filter items</param>
		protected CRevPairElementFilterRuleBase(List<KeyValuePair<string, string>> conditions)
		{
			// A null list throws; an empty list gives a pass-all rule.
			if (conditions == null)
				throw new ArgumentNullException("conditions");

			this.m_ruleConditions = new List<KeyValuePair<string, string>>();
			this.m_ruleConditions.AddRange(conditions);
		}

		/// <summary>
		/// Constructor, takes one specific condition.
		/// </summary>
		/// <param name="condition">The object based on which filter items</param>
		protected CRevPairElementFilterRuleBase(KeyValuePair<string, string> condition)
		{
			this.m_ruleConditions = new List<KeyValuePair<string, string>>();
			this.m_ruleConditions.Add(condition);
		}

		/// <summary>
		/// Default constructor. When using this constructor the conditions must be added by using the addCondition functions.
		/// </summary>
		protected CRevPairElementFilterRuleBase()
		{
			this.m_ruleConditions = new List<KeyValuePair<string, string>>();
		}

	}

	/// <summary>
	/// LayoutRule for filtering based on the values of object parameters. The object MUST contain the parameters in question
	/// in order to be filtered (or retained) with the LayoutRule.
	/// </summary>
	public partial class CRevParameterFilterRule : CRevPairElementFilterRuleBase
	{
		/// <summary>
		/// Constructor that takes a pair of parameter conditions - as strings - as an LayoutRule.
		/// </summary>
		/// <param name="params">The list of parameters names (keys) and their values (values).</param>
		public CRevParameterFilterRule(List<KeyValuePair<string,string>> @params)
			: base(@params)
		{}

		/// <summary>
		/// Constrctor that uses one spcific parameter as an LayoutRule.
		/// </summary>
		/// <param name="param">The name (key) and value parameters.</param>
		public CRevParameterFilterRule(KeyValuePair<string, string> param)
			: base(param)
		{ }

		/// <summary>
		/// Default constructor. 
		/// </summary>
		public CRevParameterFilterRule() : base()
		{}

		/// <summary>
		/// If true is returned by this function-property, valid results may also
		/// be returned even if the parameter is not found from the element for 
		/// example in case when the parameter is used only for finding LayoutRules
		/// and is not found for any component. Default value is false. In this
		/// case none would be found if the parameter does not exist for any object.
		/// </summary>
		public bool allowParamNotFound { get; set; }

		/// <summary>
		/// Parameter values are not checked on connectors, so every connector passes.
		/// </summary>
		protected override bool checkConnectorMatch(CRevConnector con)
		{
			return true;
		}

		/// <summary>
		/// With matchExactly false one satisfied condition is enough; with true every condition
		/// must be satisfied. An empty list accepts.
		/// </summary>
		protected override bool checkElementMatch(CRevElement revElem)
		{
			// Names the value of checkParameterFilter that counts as a satisfied condition.
			const bool paramFound = true;

			if (this.m_ruleConditions.Count == 0)
				return true;

			bool retval = false;

			foreach (var item in this.m_ruleConditions)
			{
				if (checkParameterFilter(revElem, item) == paramFound)
				{
					retval = true;

					// Any-match mode stops at the first hit; all-match mode keeps checking the
					// rest.
					if (matchExactly == false)
						break;
				}
				else
				{
					if (matchExactly == true)
					{
						return false;
					}
				}
			}

			// False only when no condition was satisfied, since all-match failures return early.
			return retval;
		}
	}

	/// <summary>
	/// Base class for comparing Revit items using KeyValuePair objects and an integer LayoutRule condition type.
	/// </summary>
	public abstract class CRevPairElementLogicFilterRuleBase : CRevElementFilterRuleBase
	{
		/// <summary>
		/// The filter rule conditions. List of System.Tuples, containing a long integer, key and value strings.
		/// </summary>
		protected List<Tuple<long, KeyValuePair<string, string>, string>> m_ruleConditions;

		/// <summary>
		/// The read-only list of filter rule conditions.
		/// </summary>
		public IList<Tuple<long, KeyValuePair<string, string>, string>> conditions
		{
			get
			{
				IList<Tuple<long, KeyValuePair<string, string>, string>> ilist = m_ruleConditions;
				return ilist;
			}
		}

		/// <summary>
		/// Constructor, takes a list of conditions as an LayoutRule.
		/// </summary>
		/// <param name="conditions">The objects based on which filter items</param>
		protected CRevPairElementLogicFilterRuleBase(List<Tuple<long, KeyValuePair<string, string>, string>> conditions)
		{
			// A null list throws; an empty list gives a pass-all rule.
			if (conditions == null)
				throw new ArgumentNullException("conditions");

			this.m_ruleConditions = new List<Tuple<long, KeyValuePair<string, string>, string>>();
			this.m_ruleConditions.AddRange(conditions);
		}

		/// <summary>
		/// Constructor, takes one specific condition.
		/// </summary>
		/// <param name="condition">The object based on which filter items</param>
		protected CRevPairElementLogicFilterRuleBase(Tuple<long, KeyValuePair<string, string>, string> condition)
		{
			this.m_ruleConditions = new List<Tuple<long, KeyValuePair<string, string>, string>>();
			this.m_ruleConditions.Add(condition);
		}

		/// <summary>
		/// Default constructor. When using this constructor the conditions must be added by using the addCondition functions.
		/// </summary>
		protected CRevPairElementLogicFilterRuleBase()
		{
			this.m_ruleConditions = new List<Tuple<long, KeyValuePair<string, string>, string>>();
		}
	}

	/// <summary>
	/// LayoutRule for filtering based on parameter values with a logical operator LayoutRule. No operator LayoutRule results in a filter based on equality.
	/// The supported operators can be found from CRevRuleFilterOperators. 
	/// </summary>
	public partial class CRevParameterLogicFilterRule : CRevPairElementLogicFilterRuleBase
	{
		/// <summary>
		/// Constructor that takes a pair of parameter conditions - as strings - as an LayoutRule.
		/// </summary>
		/// <param name="item">The string pairs (key=name of parameter, values=values of parameter)</param>
		public CRevParameterLogicFilterRule(List<Tuple<long, KeyValuePair<string, string>, string>> item)
			: base(item)
		{}

		/// <summary>
		/// Constructor that uses one specific parameter as an LayoutRule, with a logical operator LayoutRule for the value.
		/// </summary>
		/// <param name="item">The name (key) and value parameters.</param>
		public CRevParameterLogicFilterRule(Tuple<long, KeyValuePair<string, string>, string> item)
			: base(item)
		{ }

		/// <summary>
		/// Default constructor. 
		/// </summary>
		public CRevParameterLogicFilterRule()
			: base()
		{}

		/// <summary>
		/// If true is returned by this function-property, valid results may also
		/// be returned even if the parameter is not found from the element for 
		/// example in case when the parameter is used only for finding LayoutRules
		/// and is not found for any component. Default value is false. In this
		/// case none would be found if the parameter does not exist for any object.
		/// </summary>
		public bool allowParamNotFound { get; set; }

		/// <summary>
		/// Connectors are not tested against parameter operators and always pass.
		/// </summary>
		protected override bool checkConnectorMatch(CRevConnector con)
		{
			return true;
		}

		/// <summary>
		/// Same any/all semantics as the plain parameter rule, but each condition is evaluated
		/// through its operator.
		/// </summary>
		protected override bool checkElementMatch(CRevElement revElem)
		{
			Tuple<long, KeyValuePair<string, string>, string> cond = null;

			if (m_ruleConditions.Count == 0)
				return true;

			bool retval = false;
			foreach (var item in m_ruleConditions)
			{
				cond = item;
				var entry = cond.Item2;
				// useOperator receives the operator code, the name/value pair and the extra string
				// of this condition.
				if (this.useOperator(revElem, cond.Item1, entry, cond.Item3))
				{
					retval = true;
					if (this.matchExactly == false)
						break;
				}
				else
				{
					if (this.matchExactly == true)
					{
						return false;
					}
				}
			}
			
			return retval;
		}

		/// <summary>
		/// Each negated check below is the exact inverse of its positive check, so an element that
		/// the positive check rejects for any reason passes here.
		/// </summary>
		protected bool checkParameterDoesNotEquals(CRevElement revElem, ValueType param, string value)
		{
			return !checkParameterEquals(revElem, param, value) ? true : false;
		}

		protected bool checkParameterDoesNotContain(CRevElement revElem, ValueType param, string value)
		{
			return !checkParameterContains(revElem, param, value) ? true : false;
		}

		protected bool checkParameterDoesNotBeginsWith(CRevElement revElem, ValueType param, string value)
		{
			return !checkParameterBeginsWith(revElem, param, value) ? true : false;
		}

		protected bool checkParameterDoesNotEndWith(CRevElement revElem, ValueType param, string value)
		{
			return !checkParameterEndsWith(revElem, param, value) ? true : false;
		}

		/// <summary>
		/// True whenever checkParameterHasValue is false.
		/// </summary>
		protected bool checkParameterHasNoValue(CRevElement revElem, ValueType param)
		{
			return !checkParameterHasValue(revElem, param) ? true : false;
		}
	}

	/// <summary>
	/// Base class for comparing Revit items using integer values.
	/// </summary>
	public abstract class CRevDefinedIntegerElementFilterRuleBase : CRevElementFilterRuleBase
	{
		/// <summary>
		/// The filter rule conditions. List of integers.
		/// </summary>
		protected List<int> m_ruleConditions;

		/// <summary>
		/// The read-only list of filter rule conditions.
		/// </summary>
		public IList<int> conditions
		{
			get
			{
				IList<int> ilist = m_ruleConditions;
				return ilist;
			}
		}

		/// <summary>
		/// Constructor, takes a list of conditions as an LayoutRule.
		/// </summary>
		/// <param name="conditions">The conditions</param>
		protected CRevDefinedIntegerElementFilterRuleBase(List<int> conditions)
		{
			// A null list throws. Duplicates in the list are kept, unlike with addCondition.
			if (conditions == null)
				throw new ArgumentNullException("conditions");

			this.m_ruleConditions = new List<int>();
			this.m_ruleConditions.AddRange(conditions);
		}

		/// <summary>
		/// Constructor, takes one specific condition.
		/// </summary>
		/// <param name="condition">The condition based on which filter items</param>
		protected CRevDefinedIntegerElementFilterRuleBase(int condition)
		{
			this.m_ruleConditions = new List<int>();
			this.m_ruleConditions.Add(condition);
		}

		/// <summary>
		/// Default constructor. When using this constructor the conditions must be added by using the addCondition functions.
		/// </summary>
		protected CRevDefinedIntegerElementFilterRuleBase()
		{
			this.m_ruleConditions = new List<int>();
		}

		/// <summary>
		/// Clear rule conditions.
		/// </summary>
		public void clearConditions()
		{
			m_ruleConditions.Clear();
		}

		/// <summary>
		/// Add condition for the filter rule.
		/// </summary>
		/// <param name="condition">The condition to be added</param>
		/// <returns>True if successful</returns>
		public bool addCondition(int condition)
		{
			if (!m_ruleConditions.Contains(condition))
			{
				m_ruleConditions.Add(condition);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Check if the rule contains a specific condition.
		/// </summary>
		/// <param name="condition">The condition to be checked</param>
		/// <returns>True if the rule contains the condition</returns>
		public bool hasCondition(int condition)
		{
			return m_ruleConditions.Contains(condition);
		}
	}

	/// <summary>
	/// LayoutRule for filtering based on the part class value in Revit item types.
	/// </summary>
	public class CRevPartClassFilterRule : CRevDefinedIntegerElementFilterRuleBase
	{
		/// <summary>
		/// Constructor that takes a list of part classes as an LayoutRule.
		/// </summary>
		/// <param name="partClasses">Part class numbers to filter</param>
		public CRevPartClassFilterRule(List<int> partClasses)
			: base(partClasses)
		{
			// Strict comparison by default: sewer and pipe class numbers are treated as different.
			compareSewerPartsAsPipeParts = false;
		}

		/// <summary>
		/// Constructor that takes a part class number as an LayoutRule.
		/// </summary>
		/// <param name="partClass">Part class number to filter</param>
		public CRevPartClassFilterRule(int partClass)
			: base(partClass)
		{
			compareSewerPartsAsPipeParts = false;
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public CRevPartClassFilterRule()
			: base()
		{
			compareSewerPartsAsPipeParts = false;
		}

		/// <summary>
		/// Part class lives in type parameters of elements, so connectors always pass.
		/// </summary>
		protected override bool checkConnectorMatch(CRevConnector con)
		{
			return true;
		}

		/// <summary>
		/// Conditions are OR-ed: one matching part class accepts. matchExactly is not consulted
		/// here.
		/// </summary>
		protected override bool checkElementMatch(CRevElement revElem)
		{
			if (m_ruleConditions.Count == 0)
				return true;

			foreach (var item in m_ruleConditions)
			{
				if (checkParameterFilter(revElem, item) == true)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// If this flag is true, sewer parts are seen as pipe parts also when comparing item filter LayoutRule details.
		/// The value of this property affects how the filtering algorithm deals with sewers.
		/// Sewer parts and pipe parts have different classification values, even if the parts fulfill the same purpose.
		/// Hence, when this property is true, a check for example for pipe class values will return true also when 
		/// sewer parts are used, *assuming the accepted class number was a pipe class.* If this property is false,
		/// the pipe/sewer part class check is strict and each number must be accurately taken into account in the filter
		/// LayoutRule definitions.
		/// </summary>
		public bool compareSewerPartsAsPipeParts { get; set; }

		/// <summary>
		/// Compares the element type's part class with one condition value.
		/// </summary>
		protected bool checkParameterFilter(CRevElement revElem, int partClass)
		{
			// A condition of 0 also accepts elements whose type has no part class parameter at
			// all.
			if (partClass == 0 && revElem.TypeParameters.paramExists(CParamId.PartTypeQpd) == false)
				return true;

			int revPartClass = 0;
			// Any other condition requires a readable integer part class; a missing or unreadable
			// value rejects.
			if (revElem.TypeParameters.tryGetValue<int>(CParamId.PartTypeQpd, ref revPartClass) == false)
				return false;

			// Only the element's value is converted, so with this flag the conditions should hold
			// pipe class numbers; a sewer number in the conditions would never match a converted
			// value.
			if (compareSewerPartsAsPipeParts)
			{
				revPartClass = CRevDetailedElement.convertSewerFittingToPipeFittings(revPartClass);
			}

			if (revPartClass != partClass)
				return false;

			return true;
		}
	}

	/// <summary>
	/// Base class for comparing Revit items using the CRevProductClassification enumerator.
	/// </summary>
	public abstract class CRevPclassRuleBase : CRevElementFilterRuleBase
	{
		/// <summary>
		/// The filter rule conditions. List of CRevProductClassification objects.
		/// </summary>
		protected List<CRevProductClassification> m_ruleConditions;

		/// <summary>
		/// The read-only list of filter rule conditions.
		/// </summary>
		public IList<CRevProductClassification> conditions
		{
			get
			{
				IList<CRevProductClassification> ilist = m_ruleConditions;
				return ilist;
			}
		}

		/// <summary>
		/// Constructor, takes a list of conditions as an LayoutRule.
		/// </summary>
		/// <param name="conditions">The objects based on which filter items</param>
		protected CRevPclassRuleBase(List<CRevProductClassification> conditions)
		{
			// A null list throws; an empty list gives a pass-all rule.
			if (conditions == null)
				throw new ArgumentNullException("conditions");

			this.m_ruleConditions = new List<CRevProductClassification>();
			this.m_ruleConditions.AddRange(conditions);
		}

		/// <summary>
		/// Constructor, takes one specific condition.
		/// </summary>
		/// <param name="condition">The object based on which filter items</param>
		protected CRevPclassRuleBase(CRevProductClassification condition)
		{
			this.m_ruleConditions = new List<CRevProductClassification>();
			this.m_ruleConditions.Add(condition);
		}

		/// <summary>
		/// Default constructor. When using this constructor the conditions must be added by using the addCondition functions.
		/// </summary>
		protected CRevPclassRuleBase()
		{
			this.m_ruleConditions = new List<CRevProductClassification>();
		}
	}

	/// <summary>
	/// LayoutRule for filtering Revit items by their product classification enumerator value.
	/// </summary>
	public class CRevProductClassificationFilterRule : CRevPclassRuleBase
	{
		/// <summary>
		/// Constructor that takes a list of CRevProductClassification enumerator items as an LayoutRule.
		/// </summary>
		/// <param name="cond">List of CRevProductClassification enumerator items to filter</param>
		public CRevProductClassificationFilterRule(List<CRevProductClassification> cond)
			: base(cond)
		{}

		/// <summary>
		/// Constructor that takes a CRevProductClassification enumerator item as an LayoutRule.
		/// </summary>
		/// <param name="cond">The CRevProductClassification enumerator item to filter</param>
		public CRevProductClassificationFilterRule(CRevProductClassification cond)
			: base(cond)
		{}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public CRevProductClassificationFilterRule()
			: base()
		{}

		/// <summary>
		/// Product classification is derived from the element only, so connectors always pass.
		/// </summary>
		protected override bool checkConnectorMatch(CRevConnector con)
		{
			return true;
		}

		protected override bool checkElementMatch(CRevElement revElem)
		{
			if (m_ruleConditions.Count == 0)
				return true;

			// The element's classification is computed once and must equal one of the listed
			// values.
			CRevProductClassification pclass = CRevProductClassification.create(revElem);
			return m_ruleConditions.Contains(pclass);
		}
	}
}
