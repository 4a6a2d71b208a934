/*
 * Holds one system's classification, name and code together with its system type's number, name,
 * discipline and id. Either constructor sets all eight values. After that, only the name, the
 * system type name and the two ids can be changed.
 */
namespace Welvidor.BelviLix
{
	public partial class CRevSystemData
	{
		/// <summary>
		/// Copies each of the eight fields one by one, so any field added to the class must also be
		/// copied here. A null argument throws NullReferenceException.
		/// </summary>
		public CRevSystemData(CRevSystemData data)
		{
			this.m_classification = data.m_classification;
			this.m_name = data.m_name;
			this.m_code = data.m_code;
			this.m_systemTypeQpd = data.m_systemTypeQpd;
			this.m_systemTypeName = data.m_systemTypeName;
			this.m_systemTypeDisciplineId = data.m_systemTypeDisciplineId;
			this.m_id = data.m_id;
			this.m_systemTypeId = data.m_systemTypeId;
		}

		/// <summary>
		/// The last two arguments come in the order type id, then system id. Swapping them at a
		/// call site still compiles, because both are long.
		/// </summary>
		public CRevSystemData(short classification, string name, string code, int systemTypeQpd, string systemTypeName, int systemTypeDisciplineId, long systemTypeId, long systemId)
		{
			this.m_classification = classification;
			this.m_name = name;
			this.m_code = code;
			this.m_systemTypeQpd = systemTypeQpd;
			this.m_systemTypeName = systemTypeName;
			this.m_systemTypeDisciplineId = systemTypeDisciplineId;
			this.m_id = systemId;
			this.m_systemTypeId = systemTypeId;
		}

		public short classification
		{
			get
			{
				return this.m_classification;
			}
		}

		public string name
		{
			get
			{
				return this.m_name;
			}
			set
			{
				this.m_name = value;
			}
		}

		public string code
		{
			get
			{
				return this.m_code;
			}
		}

		public int systemTypeQpd
		{
			get
			{
				return this.m_systemTypeQpd;
			}
		}

		public string systemTypeName
		{
			get
			{
				return this.m_systemTypeName;
			}
			set
			{
				this.m_systemTypeName = value;
			}
		}

		public int systemTypeDisciplineId
		{
			get
			{
				return this.m_systemTypeDisciplineId;
			}
		}

		/// <summary>
		/// The system id is kept in the field m_id.
		/// </summary>
		public long systemId
		{
			get
			{
				return this.m_id;
			}
			set
			{
				this.m_id = value;
			}
		}

		public long systemTypeId
		{
			get
			{
				return this.m_systemTypeId;
			}
			set
			{
				this.m_systemTypeId = value;
			}
		}

		short m_classification;

		string m_name;

		string m_code;

		int m_systemTypeQpd;

		string m_systemTypeName;

		int m_systemTypeDisciplineId;

		long m_id;

		long m_systemTypeId;
	}
}
