/*
 * Defines element filter rules. Each rule decides whether a Revit element passes by checking one
 * criterion: discipline, domain, level, fitting part type, system classification, system type,
 * connector count, product part type, family name, instance presence, or horizontal or vertical
 * connector direction. Each rule overrides checkConnectorMatch for a single connector and
 * checkElementMatch for a whole element. Many element checks loop over revElem.endConnectors and
 * use the inherited matchExactly flag to choose between "any connector matches" and "every
 * connector matches". Conditions are kept in the inherited m_ruleConditions or in the rule's own
 * fields. Several rules write a localized errorText when they reject an element.
 */
using System.Collections.Generic;
using System;
using System.Linq;

using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using CQpd;


namespace Welvidor.BelviLix
{
	//
	//FilterRule for disciplines
	//
	public partial class CRevDisciplineFilterRule : CRevElementFilterRuleBase
	{
		/// <summary>
		/// Builds the rule from integer discipline ids through addCondition(Int32). Both
		/// collections are created first, so every constructor leaves them non-null.
		/// </summary>
		public CRevDisciplineFilterRule( List<Int32> disciplines ) :
			base()
		{
			m_partClassFilter = new CRevPartClassFilterRule();
			m_disciplines = new HashSet<Int32>();
			addConditions( disciplines );
		}

		public CRevDisciplineFilterRule( Int32 discipline ) :
			base()
		{
			m_partClassFilter = new CRevPartClassFilterRule();
			m_disciplines = new HashSet<Int32>();
			addCondition( discipline );
		}

		public CRevDisciplineFilterRule( disciplineId discipline ) :
			base()
		{
			m_partClassFilter = new CRevPartClassFilterRule();
			m_disciplines = new HashSet<Int32>();
			addCondition( (Int32)discipline );
		}

		public CRevDisciplineFilterRule() :
			base()
		{
			m_partClassFilter = new CRevPartClassFilterRule();
			m_disciplines = new HashSet<Int32>();
		}

		/// <summary>
		/// Casts the enum to its integer value and delegates to the Int32 overload, so both
		/// overloads store the same key.
		/// </summary>
		public bool addCondition( disciplineId discipline )
		{
			bool ret = addCondition( (Int32)discipline );
			return ret;
		}

		/// <summary>
		/// Returns how many of the given disciplines addCondition(Int32) reported as accepted. A
		/// null list throws in the foreach.
		/// </summary>
		public Int32 addConditions( List<Int32> disciplines )
		{
			Int32 ret = 0;
			foreach( var d in disciplines )
			{
				if( addCondition( d ) )
				{
					ret += 1;
				}
			}
			return ret;
		}

		/// <summary>
		/// Clears the discipline set and the nested part-class filter together, so neither keeps
		/// conditions the other has lost.
		/// </summary>
		public void clearConditions()
		{
			m_disciplines.Clear();
			m_partClassFilter.clearConditions();
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Tests only the discipline set, not the nested part-class filter.
		/// </summary>
		public bool hasCondition( Int32 discipline )
		{
			bool ret = m_disciplines.Contains( discipline );
			GC.KeepAlive(this);
			return ret;
		}

		/// <summary>
		/// Disciplines are not judged per connector, so every connector passes.
		/// </summary>
		protected override bool checkConnectorMatch( CRevConnector con )
		{
			bool ret = true;
			return ret;

		}

		/// <summary>
		/// Unlike the other rules here, an empty discipline set rejects the element. When
		/// disciplines exist, the verdict comes entirely from m_partClassFilter, and m_disciplines
		/// only decides whether that check runs at all.
		/// </summary>
		protected override bool checkElementMatch( CRevElement revElem )
		{
			if( m_disciplines.Count == 0 )
			{
				GC.KeepAlive(this);
				return false;
			}
			bool ret = m_partClassFilter.allowElement( revElem );
			GC.KeepAlive(this);
			return ret;

		}

		CRevPartClassFilterRule m_partClassFilter;
		HashSet<Int32> m_disciplines;
	}

	//
	//FilterRule for Domains
	//
	public abstract class CRevElementFilterRuleBaseDomain : CRevElementFilterRuleBase
	{
		/// <summary>
		/// Copies the caller's list, so later changes to that list do not affect the rule. AddRange
		/// keeps any duplicates, while addCondition rejects them.
		/// </summary>
		protected CRevElementFilterRuleBaseDomain( List<Domain> conditions ) :
			base()
		{
			if ( conditions == null )
			{
				throw new System.ArgumentNullException( "conditions" );
			}
			m_ruleConditions = new List<Domain>();
			m_ruleConditions.AddRange( conditions );
			GC.KeepAlive( this );
		}

		protected CRevElementFilterRuleBaseDomain( Domain condition ) :
			base()
		{
			m_ruleConditions = new List<Domain>();
			m_ruleConditions.Add( condition );
			GC.KeepAlive( this );
		}

		protected CRevElementFilterRuleBaseDomain() :
			base()
		{
			m_ruleConditions = new List<Domain>();
		}

		/// <summary>
		/// Returns the live internal list, not a copy, so anything added through it skips the
		/// duplicate check in addCondition.
		/// </summary>
		public IList<Domain> conditions { get => m_ruleConditions; }

		/// <summary>
		/// Returns true only when the domain was not already present; List.Contains makes this a
		/// linear search.
		/// </summary>
		public bool addCondition( Domain condition )
		{
			if( ! m_ruleConditions.Contains( condition ) )
			{
				m_ruleConditions.Add( condition );
				GC.KeepAlive( this );
				return true;
			}
			return false;
		}

		public void clearConditions()
		{
			m_ruleConditions.Clear();
			GC.KeepAlive( this );
		}
		protected List<Domain> m_ruleConditions;
	}

	public class CRevDomainFilterRule : CRevElementFilterRuleBaseDomain
	{
		/// <summary>
		/// These constructors implicitly run the parameterless base constructor, so
		/// m_ruleConditions exists before the discipline-to-domain mapping adds to it.
		/// </summary>
		public CRevDomainFilterRule( List<Int32> disciplines )
		{
			addDisciplines( disciplines );
		}

		public CRevDomainFilterRule( mrvDiscipline.disciplineId discipline )
		{
			addDiscipline( discipline );
		}

		public CRevDomainFilterRule( List<Domain> domains ) :
			base( domains )
		{
		}

		public CRevDomainFilterRule( Domain domain ) :
			base( domain )
		{
		}

		public CRevDomainFilterRule() :
			base()
		{
		}

		/// <summary>
		/// Returns false only when CRevUtil.getDomainOfMrvDiscipline yields null. Domains already
		/// present are skipped silently, and the method still returns true.
		/// </summary>
		public bool addDiscipline( mrvDiscipline.disciplineId condition )
		{
			List<Domain> domains = null;
			domains = CRevUtil.getDomainOfMrvDiscipline( condition );

			if( domains != null )
			{
				foreach( var domain in domains )
				{
					addCondition( domain );
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Each integer is cast to the enum without a range check. The result is true whether or
		/// not any discipline mapped to a domain.
		/// </summary>
		public bool addDisciplines( List<Int32> disciplines )
		{
			foreach( Int32 d in disciplines )
			{
				addDiscipline( (mrvDiscipline.disciplineId)d );
			}
			return true;
		}

		/// <summary>
		/// No conditions means any connector passes; otherwise the connector's Revit Domain must be
		/// one of them.
		/// </summary>
		protected override bool checkConnectorMatch( CRevConnector con )
		{
			if( m_ruleConditions.Count == 0 )
			{
				GC.KeepAlive(this);
				return true;
			}
			bool ret = m_ruleConditions.Contains( con.connector.Domain );
			GC.KeepAlive(this);
			return ret;
		}

		/// <summary>
		/// An element is judged on one of three paths. If it has end connectors, they are checked.
		/// If it has none but has a nonzero PartTypeQpd, that part type is checked. Otherwise the
		/// element counts as DomainUndefined.
		/// </summary>
		protected override bool checkElementMatch( CRevElement revElem )
		{
			if( m_ruleConditions.Count == 0 )
			{
				GC.KeepAlive(this);
				return true;
			}

			bool ret = false;
			// Without matchExactly, the first matching connector decides true; with it, the first
			// mismatch decides false. Example: connector domains HVAC then Piping with conditions
			// {HVAC} gives true in the loose mode and false in the exact mode.
			if( revElem.endConnectors.size > 0 )
			{
				foreach( CRevConnector revCon in revElem.endConnectors )
				{
					if( checkConnectorMatch( revCon ) )
					{
						ret = true;
						if( !matchExactly )
						{
							break;
						}
					}
					else
					{
						if( matchExactly )
						{
							ret = false;
							break;
						}
					}
				}
			}
			else if( revElem.PartTypeQpd != 0 )
			{
				// The part type is turned into a discipline by Module1.bdwf and then into a single
				// domain, which must be in the conditions.
				var disc = Module1.bdwf( (partClassId)revElem.PartTypeQpd );
				var dom = CRevUtil.getDomainOfDiscipline( disc );
				ret = m_ruleConditions.Contains( dom );
			}
			else
			{
				// An element with neither connectors nor a part type passes only when
				// DomainUndefined was added as a condition.
				ret = m_ruleConditions.Contains( Domain.DomainUndefined );
			}

			// errorText is written on rejection but not reset on success, so it can hold text from
			// an earlier failed check.
			if( !ret )
			{
				this.errorText = CRevString.localStr( 49122, "Element belongs to illegal domain" );
			}

			GC.KeepAlive(this);
			return ret;
		}
	}

	//
	//FilterRule for level
	//
	public class CRevLevelFilterRule : CFilterCondition
	{
		/// <summary>
		/// Null levels are skipped. Each level is stored as the value ElemId.GetValue gives for its
		/// Id, the same form checkElementMatch compares against.
		/// </summary>
		public CRevLevelFilterRule( List<Level> levels )
		{
			Level lvl = null;

			foreach( var lvl1 in levels )
			{
				lvl = lvl1;
				if( lvl == null )
				{
					continue;
				}
				m_ruleConditions.Add( ElemId.GetValue( lvl.Id) );
			}
			GC.KeepAlive(this);
		}

		public CRevLevelFilterRule( List<long> levels ) :
			base( levels )
		{
		}

		public CRevLevelFilterRule( long level ) :
			base( level )
		{
		}

		public CRevLevelFilterRule() :
			base()
		{
		}

		/// <summary>
		/// Level is judged only per element; calling this connector check throws.
		/// </summary>
		protected override bool checkConnectorMatch( CRevConnector con )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// The level property is tried first, and element.LevelId is read only when that property
		/// is null. If neither path sets ret, the element fails with the "Level not found." text.
		/// </summary>
		protected override bool checkElementMatch( CRevElement revElem )
		{
			if( m_ruleConditions.Count == 0 )
			{
				GC.KeepAlive(this);
				return true;
			}

			bool ret = false;
			Level lvl = null;
			lvl = revElem.level;
			if( lvl != null )
			{
				ret = m_ruleConditions.Contains( ElemId.GetValue( lvl.Id) );
			}
			else if( revElem.element.LevelId != null )
			{
				ret = m_ruleConditions.Contains( ElemId.GetValue( revElem.element.LevelId ) );
			}

			if( !ret )
			{
				this.errorText = CRevString.localStr( 28456, "Level not found." );
			}

			GC.KeepAlive(this);
			return ret;
		}
	}

	//
	//FilterRule for fitting types
	//
	public class CRevFittingTypeFilterRule : CRevElementFilterRuleBaseInts
	{
		public CRevFittingTypeFilterRule( List<Int32> types ) :
			base( types )
		{
		}

		public CRevFittingTypeFilterRule( Autodesk.Revit.DB.PartType type ) :
			base( (Int32)type )
		{
		}

		public CRevFittingTypeFilterRule() :
			base()
		{
		}

		/// <summary>
		/// Fitting type is judged only per element, so every connector passes.
		/// </summary>
		protected override bool checkConnectorMatch( CRevConnector con )
		{
			return true;
		}

		/// <summary>
		/// For fittings, the part type of a detailed element built by CRevElementFactory must be in
		/// the conditions. Non-fittings pass unless matchExactly is set.
		/// </summary>
		protected override bool checkElementMatch( CRevElement revElem )
		{
			if( m_ruleConditions.Count == 0 )
			{
				GC.KeepAlive(this);
				return true;
			}

			if( revElem.isFitting() )
			{
				// A new detailed element is created on each check of a fitting.
				var detailedElement = CRevElementFactory.instance.createDetailedElement( revElem.element );
				bool ret = m_ruleConditions.Contains( detailedElement.partType );
				GC.KeepAlive(this);
				return ret;
			}
			else
			{
				GC.KeepAlive(this);
				return matchExactly ? false : true;
			}
		}
	}

	/// <summary>
	/// Just tells if the system classification of one of connectors matches
	/// </summary>
	public class CRevSystemClassificationFilterRule : CRevElementFilterRuleBaseInts
	{
		/// <summary>
		/// Adds the enum values through addConditions, which casts each value to Int32 for the base
		/// condition list.
		/// </summary>
		public CRevSystemClassificationFilterRule( List<MEPSystemClassification> classifications )
		{
			addConditions( classifications );
		}
		public CRevSystemClassificationFilterRule( List<Int32> classifications ) :
			base( classifications )
		{
		}
		public CRevSystemClassificationFilterRule( MEPSystemClassification classification ) :
			base( (Int32)classification )
		{
		}
		public CRevSystemClassificationFilterRule( Int32 classification ) :
			base( classification )
		{
		}
		public CRevSystemClassificationFilterRule() :
			base()
		{
		}

		public bool addCondition( MEPSystemClassification classification )
		{
			bool ret = base.addCondition( (Int32)classification );
			return ret;
		}

		public Int32 addConditions( List<MEPSystemClassification> classifications )
		{
			Int32 ret = 0;
			foreach( var cl in classifications )
			{
				if( addCondition( cl ) )
				{
					ret += 1;
				}
			}
			return ret;
		}

		/// <summary>
		/// The connector's system classification, as an integer, must be one of the conditions; no
		/// conditions means it passes.
		/// </summary>
		protected override bool checkConnectorMatch( CRevConnector con )
		{
			if( m_ruleConditions.Count == 0 )
			{
				GC.KeepAlive(this);
				return true;
			}
			Int32 sc = con.systemClassification();
			bool ret = m_ruleConditions.Contains( sc );
			GC.KeepAlive(this);
			return ret;
		}

		/// <summary>
		/// With conditions present, an element with no end connectors fails, because ret starts
		/// false and the loop never runs.
		/// </summary>
		protected override bool checkElementMatch( CRevElement revElem )
		{
			if( m_ruleConditions.Count == 0 )
			{
				GC.KeepAlive(this);
				return true;
			}

			bool ret = false;
			// In exact mode, the loop stops at the first non-matching connector. Otherwise it
			// stops at the first matching one. checkConnectorMatch can run twice for the same
			// connector.
			foreach( CRevConnector revCon in revElem.endConnectors)
			{
				if( matchExactly && ! checkConnectorMatch( revCon ) )
				{
					ret = false;
					break;
				}
				if( checkConnectorMatch( revCon ) == true )
				{
					ret = true;
					if( ! matchExactly )
					{
						break;
					}
				}
			}

			if( ! ret )
			{
				this.errorText = CRevString.localStr( 22584, "Element belongs to illegal system classification" );
			}

			GC.KeepAlive(this);
			return ret;
		}
	}

	//
	//FilterRule for system type qpd
	//
	public class CRevSystemTypeQpdFilterRule : CRevElementFilterRuleBaseInts
	{
		public CRevSystemTypeQpdFilterRule( List<Int32> systemTypeQpdList ) :
			base( systemTypeQpdList )
		{
		}

		public CRevSystemTypeQpdFilterRule( systemTypeId systemTypeQpd ) :
			base( (Int32)systemTypeQpd )
		{
		}

		public CRevSystemTypeQpdFilterRule( Int32 systemTypeQpd ) :
			base( systemTypeQpd )
		{
		}

		public CRevSystemTypeQpdFilterRule() :
			base()
		{
		}

		protected override bool checkConnectorMatch( CRevConnector con )
		{
			if( m_ruleConditions.Count == 0 )
			{
				GC.KeepAlive(this);
				return true;
			}
			// The connector's system type value is compared as an integer against the stored
			// conditions.
			Int32 sc = con.systemTypeQpd( false );
			bool ret = m_ruleConditions.Contains( sc );
			GC.KeepAlive(this);
			return ret;
		}

		/// <summary>
		/// Follows the same any-or-all connector logic as the system classification rule, but
		/// writes no errorText on failure.
		/// </summary>
		protected override bool checkElementMatch( CRevElement revElem )
		{
			if( m_ruleConditions.Count == 0 )
			{
				GC.KeepAlive(this);
				return true;
			}
			bool ret = false;

			foreach( CRevConnector revCon in revElem.endConnectors)
			{
				if( matchExactly && ! checkConnectorMatch( revCon ) )
				{
					ret = false;
					break;
				}
				if( checkConnectorMatch( revCon ) == true )
				{
					ret = true;
					if( ! matchExactly )
					{
						break;
					}
				}
			}
			GC.KeepAlive(this);
			return ret;
		}
	}

	//
	//FilterRule for connector count
	//
	public class CRevConnectorCountFilterRule : CRevElementFilterRuleBaseInts
	{
		/// <summary>
		/// The count becomes the only condition. matchExactly defaults to true, so the filtered
		/// connector count must equal it; clearing matchExactly turns the count into a minimum.
		/// </summary>
		public CRevConnectorCountFilterRule( Int32 count, CRevConnectionState conState ) :
			base( count )
		{
			matchExactly = true;
			connectorDomain = Domain.DomainUndefined;
			connectionSate = conState;
			componentPassTrough = false;
		}

		public CRevConnectorCountFilterRule( Int32 count ) :
			base( count )
		{
			matchExactly = true;
			connectorDomain = Domain.DomainUndefined;
			connectionSate = CRevConnectionState.Undefined;
			componentPassTrough = false;
		}

		public Domain connectorDomain { get => m_connectorDomain; set => m_connectorDomain = value; }
		public CRevConnectionState connectionSate { get => m_conState; set => m_conState = value; }
		public bool componentPassTrough { get => m_componentPassTrough; set => m_componentPassTrough = value; }

		protected override bool checkConnectorMatch( CRevConnector con )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// A null connector set passes only when 0 is a condition. Otherwise the connectors are
		/// narrowed by connection state and then optionally by domain. The remaining count is
		/// compared against the conditions.
		/// </summary>
		protected override bool checkElementMatch( CRevElement revElem )
		{
			CRevConnectorSet conSet = null;
			if( revElem.endConnectors == null )
			{
				GC.KeepAlive(this);
				return hasCondition( 0 );
			}
			conSet = revElem.endConnectors;

			if ( connectionSate != CRevConnectionState.Undefined )
			{
				var conSetCon = conSet.connectorsByConnectionState( connectionSate );
				// In pass-through mode for UnConnected, connectors that are connected but have an
				// open neighbour also count. Connectors whose bool conversion is false are
				// skipped.
				if( componentPassTrough && ( connectionSate == CRevConnectionState.UnConnected ) )
				{
					foreach( CRevConnector c in conSet )
					{
						if( ( (bool)c ) == false )
						{
							continue;
						}

						if( c.connector.IsConnected == false )
						{
							continue;
						}

						if( c.hasOpenNeighbour( true ) == false )
						{
							continue;
						}
						conSetCon.addConnector( c );
					}
				}
				else if( ( ! matchExactly ) && ( connectionSate == CRevConnectionState.ConnectedPairs ) )
				{
					// In loose ConnectedPairs mode, connectors that have no pair in the set are
					// counted as well.
					foreach( CRevConnector c in conSet )
					{
						if( ( (bool)c ) == false )
						{
							continue;
						}
						var pairCon = conSet.connectorPair( c );
						if( pairCon == null )
						{
							conSetCon.addConnector( c );
						}
					}
				}
				else if( componentPassTrough && ( connectionSate == CRevConnectionState.UnConnectedPairs ) )
				{
					// A pair is added when both of its connectors are unconnected or have an open
					// neighbour. An unpaired connector is added under the same test only when
					// matchExactly is off.
					foreach( CRevConnector c in conSet )
					{
						if( ( (bool)c ) == false )
						{
							continue;
						}
						var pairCon = conSet.connectorPair( c );
						if( (bool)pairCon )
						{
							if( c.connector.IsConnected == false || c.hasOpenNeighbour( true ) )
							{
								if( pairCon.connector.IsConnected == false || pairCon.hasOpenNeighbour( true ) )
								{
									conSetCon.addConnector( c );
									conSetCon.addConnector( pairCon );
								}
							}
						}
						else if( ! matchExactly )
						{
							if( c.connector.IsConnected == false || c.hasOpenNeighbour( true ) )
							{
								conSetCon.addConnector( c );
							}
						}
					}
				}
				// The filtered set replaces the full set, so the domain filter and the count below
				// work only on the selected connectors.
				conSet = conSetCon;
			}
			Int32 count = 0;
			// DomainUndefined means connectors of any domain are counted.
			if( connectorDomain == Domain.DomainUndefined )
			{
				count = conSet.size;
			}
			else
			{
				count = conSet.connectorsByDomain( connectorDomain ).size;
			}

			// Exact mode needs the count to be one of the conditions. Loose mode compares only
			// against the first condition as a minimum: condition 2 with 3 connectors fails
			// exactly but passes loosely.
			if( matchExactly )
			{
				bool r = hasCondition( count );
				return r;
			}
			else
			{
				Int32 condition = conditions[0];
				GC.KeepAlive(this);
				return count >= condition ? true : false ;
			}
		}

		Domain m_connectorDomain;
		CRevConnectionState m_conState;
		bool m_componentPassTrough;
	}

	//
	//FilterRule for product part types
	//
	public class CRevMCProductFilterRule : CRevElementFilterRuleBase
	{
		/// <summary>
		/// Reads parameter (CParamId)1015 from the owner's type element. If tryGetValue leaves
		/// partType at 0, isPartTypeMcProduct rejects it because 0 is below 101. An owner with no
		/// type element fails.
		/// </summary>
		protected override bool checkConnectorMatch( CRevConnector con )
		{
			Element el = null;
			ElementId id = null;
			el = con.owner;
			id = el.GetTypeId();

			if( id != null )
			{
				Element t1 = el.Document.GetElement( id );
				if( t1 != null )
				{
					using( CElementParameters elemP = new CElementParameters( t1 ) )
					{
						Int32 partType = 0;
						elemP.tryGetValue( (CParamId)1015, ref partType );
						GC.KeepAlive(this);
						return isPartTypeMcProduct( partType );
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Only elements that have an instance are checked, using their PartTypeQpd.
		/// </summary>
		protected override bool checkElementMatch( CRevElement revElem )
		{
			if( revElem.hasInstance() == true )
			{
				bool ret = isPartTypeMcProduct( revElem.PartTypeQpd );
				GC.KeepAlive(this);
				return ret;
			}

			GC.KeepAlive(this);
			return false;
		}

		/// <summary>
		/// Accepts 101 to 800 except 314, plus 1300 and above. For example, 500 and 1300 pass,
		/// while 314, 801 and 1299 fail.
		/// </summary>
		private bool isPartTypeMcProduct( Int32 pType )
		{
			if( pType < 101 || ( pType > 800 && pType < 1300 ) || pType == 314 )
			{
				return false;
			}

			return true;
		}
	}

	//
	//FilterRule for family's name
	//
	public class CRevFamilyNameFilterRule : CRevElementFilterRuleBase
	{
		protected override bool checkConnectorMatch( CRevConnector con )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// No filter texts means every element passes. A null element, or one whose type is not a
		/// FamilySymbol, fails.
		/// </summary>
		protected override bool checkElementMatch( CRevElement revElem )
		{
			if( m_filterTexts.Count == 0 )
			{
				GC.KeepAlive(this);
				return true;
			}

			if( revElem == null )
			{
				return false;
			}

			FamilySymbol sym = revElem.TypeElement as FamilySymbol;

			if( sym == null )
			{
				GC.KeepAlive(this);
				return false;
			}

			// A single non-empty text is compared against the family name: with matchExactly it
			// must equal the name under current-culture comparison, and otherwise it must occur in
			// the name as an ordinal substring.
			if( m_filterTexts.Count == 1 &&
				!string.IsNullOrEmpty( m_filterTexts[0] ) )
			{
				if( matchExactly )
				{
					bool ret = String.Equals( m_filterTexts[0], sym.Family.Name, StringComparison.CurrentCulture );
					GC.KeepAlive(this);
					return ret;
				}
				else
				{
					bool ret = sym.Family.Name.Contains( m_filterTexts[0] );
					GC.KeepAlive(this);
					return ret;
				}
			}

			// With several texts, each is tested as a substring of the family name. matchExactly
			// requires all of them to occur, and otherwise any one is enough.
			bool retb = false;
			foreach( var t in m_filterTexts )
			{
				if( sym.Family.Name.Contains( t ) )
				{
					retb = true;
				}
				else if( matchExactly )
				{
					GC.KeepAlive(this);
					return false;
				}
			}
			return retb;
		}

		/// <summary>
		/// Texts are appended without a duplicate or null check.
		/// </summary>
		public void addFilterText( string str )
		{
			m_filterTexts.Add( str );
			GC.KeepAlive(this);
		}

		private readonly List<string> m_filterTexts = new List<string>();
	}

	//
	//FilterRule for instances
	//
	public class CRevInstanceFilterRule : CRevElementFilterRuleBase
	{
		protected override bool checkConnectorMatch( CRevConnector con )
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Passes exactly when the element has an instance; no conditions are involved.
		/// </summary>
		protected override bool checkElementMatch( CRevElement revElem )
		{
			if( revElem.hasInstance() )
			{
				GC.KeepAlive(this);
				return true;
			}
			else
			{
				return false;
			}
		}
	}

	//
	//FilterRule for horizontal
	//
	public class CRevHorizontalConnectorRule : CRevElementFilterRuleBase
	{
		/// <summary>
		/// matchExactly is set to true here, so by default every end connector must be horizontal
		/// within the tolerance.
		/// </summary>
		public CRevHorizontalConnectorRule( double toleranceDeg ) :
			base()
		{
			m_toleranceDeg = toleranceDeg;
			matchExactly = true;
		}

		protected override bool checkConnectorMatch( CRevConnector con )
		{
			bool ret = CRevGeomUtils.isHorizontal( con.direction, m_toleranceDeg );
			GC.KeepAlive(this);
			return ret;
		}

		/// <summary>
		/// In exact mode, an element with no end connectors passes. In loose mode, such an element
		/// fails, because no connector can match.
		/// </summary>
		protected override bool checkElementMatch( CRevElement revElem )
		{
			if( matchExactly == true )
			{
				foreach( CRevConnector revCon in revElem.endConnectors)
				{
					if( ! checkConnectorMatch( revCon ) )
					{
						GC.KeepAlive(this);
						return false;
					}
				}
				GC.KeepAlive(this);
				return true;
			}
			else
			{
				foreach( CRevConnector revCon in revElem.endConnectors)
				{
					if( checkConnectorMatch( revCon ) == true )
					{
						GC.KeepAlive(this);
						return true;
					}
				}
				GC.KeepAlive(this);
				return false;
			}
		}
		/// <summary>
		/// Angle tolerance in degrees, passed unchanged to CRevGeomUtils.isHorizontal.
		/// </summary>
		double m_toleranceDeg;
	}

	//
	//FilterRule for vertical
	//
	public class CRevVerticalConnectorRule : CRevElementFilterRuleBase
	{
		public CRevVerticalConnectorRule( double toleranceDeg ) :
			base()
		{
			m_toleranceDeg = toleranceDeg;
		}

		protected override bool checkConnectorMatch( CRevConnector con )
		{
			bool ret = CRevGeomUtils.isVertical( con.direction, m_toleranceDeg );
			GC.KeepAlive(this);
			return ret;
		}

		/// <summary>
		/// matchExactly is not read here, so every end connector must be vertical. An element with
		/// no end connectors passes.
		/// </summary>
		protected override bool checkElementMatch( CRevElement revElem )
		{
			foreach( CRevConnector revCon in revElem.endConnectors)
			{
				if( ! checkConnectorMatch( revCon ) )
				{
					GC.KeepAlive(this);
					return false;
				}
			}
			GC.KeepAlive(this);
			return true;
		}
		/// <summary>
		/// Angle tolerance in degrees, passed unchanged to CRevGeomUtils.isVertical.
		/// </summary>
		double m_toleranceDeg;
	}
}
