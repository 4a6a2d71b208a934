/*
 * Holds the update-parameters selections that are saved and loaded as XML under the root element
 * UpdateParamsSelections. It stores one range value and one list of selection trees for each
 * discipline: ventilation, piping, electrical and schematic. The constructor stamps a fixed Format
 * value on every new instance.
 */
using System;
using System.Collections.Generic;

using System.Xml.Serialization;

using Welvidor.BelviLix.Common.Data.Serialization.Selection;

namespace Welvidor.BelviLix
{
	[XmlRoot("UpdateParamsSelections")]
	public class CRevUpdateParametersSelections : SelectionBase
	{
		#region Private fields
		private int m_range;
		/// <summary>
		/// Each of these lists is serialized as repeated elements named directly under the root,
		/// with no wrapping list element; a null list writes no elements.
		/// </summary>
		private List<SelectionItemTree> m_ventilationItems;
		private List<SelectionItemTree> m_pipingItems;
		private List<SelectionItemTree> m_elecItems;
		private List<SelectionItemTree> m_schematicItems;
		#endregion

		#region Constructor
		public CRevUpdateParametersSelections() : base()
		{
			// Set on every new instance, including the one XmlSerializer creates before it fills
			// the other properties.
			this.Format = "210";
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Element range
		/// </summary>
		[XmlElement("Range")]
		public int range
		{
			get { return m_range; }
			set { m_range = value; }
		}

		/// <summary>
		/// Ventilation discipline selections
		/// </summary>
		[XmlElement("Ventilation", IsNullable = false)]
		public List<SelectionItemTree> ventilationItems
		{
			get { return m_ventilationItems; }
			set { m_ventilationItems = value; }
		}

		/// <summary>
		/// Plumbing discipline selections
		/// </summary>
		[XmlElement("Piping", IsNullable = false)]
		public List<SelectionItemTree> pipingItems
		{
			get { return m_pipingItems; }
			set { m_pipingItems = value; }
		}

		/// <summary>
		/// Electrical discipline selections
		/// </summary>
		[XmlElement("Elec", IsNullable = false)]
		public List<SelectionItemTree> elecItems
		{
			get { return m_elecItems; }
			set { m_elecItems = value; }
		}

		/// <summary>
		/// Schematic discipline selections
		/// </summary>
		[XmlElement("Schem", IsNullable = false)]
		public List<SelectionItemTree> schematicItems
		{
			get { return m_schematicItems; }
			set { m_schematicItems = value; }
		}
		#endregion
	}
}
