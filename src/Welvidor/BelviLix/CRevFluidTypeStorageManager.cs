/*
 * Holds user-defined fluids as XML-serializable objects and writes them into a Revit document.
 * saveFluidTypes matches each input fluid by name against the document's FluidType elements. It
 * creates missing fluids and rebuilds the temperature table of existing ones that are not in use,
 * converting each entry to Revit internal units. The fluid list is then serialized through
 * CRevFluidTypes and stored as one XML string in the DataStorage element named by datastorageName,
 * via CRevStorageManagerUtils.saveXmlData. FluidType.Create and DataStorage.Create modify the
 * document, so the caller must already have a transaction open.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.ExtensibleStorage;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
	[XmlRootAttribute(ElementName = "CRevFluidTemperatureItem")]
	public class CRevFluidTemperatureItem
	{
		private double m_temperature;		//!< Temperature in celcius
		/// <summary>
		/// Stored and serialized, but saveFluidTypes does not pass it to Revit; FluidTemperature is
		/// built from temperature, viscosity and density only.
		/// </summary>
		private double m_specificheat;
		private double m_density;           //!< Density (kg/m3)
		/// <summary>
		/// Kept in millipascal-seconds; saveFluidTypes divides by 1000 before converting, so 1.0
		/// here becomes 0.001 Pa·s.
		/// </summary>
		private double m_dynviscosity;		//!< Viscosity (mPa*s)

		public CRevFluidTemperatureItem(double temperature, double specificheat, double density, double dynviscosity)
		{
			this.temperature = temperature;
			this.specificheat = specificheat;
			this.density = density;
			this.dynviscosity = dynviscosity;
		}
		/// <summary>
		/// XmlSerializer needs this parameterless constructor to create instances while
		/// deserializing.
		/// </summary>
		public CRevFluidTemperatureItem()
		{ }

		[XmlAttribute(AttributeName = "Temperature")]
		public double temperature
		{
			get { return this.m_temperature; }
			set { this.m_temperature = value; }
		}
		[XmlAttribute(AttributeName = "Specificheat")]
		public double specificheat
		{
			get { return this.m_specificheat; }
			set { this.m_specificheat = value; }
		}
		[XmlAttribute(AttributeName = "Density")]
		public double density
		{
			get { return this.m_density; }
			set { this.m_density = value; }
		}
		[XmlAttribute(AttributeName = "Viscosity")]
		public double dynviscosity
		{
			get { return this.m_dynviscosity; }
			set { this.m_dynviscosity = value; }
		}
		
	}
	[XmlRootAttribute(ElementName = "FluidType")]
	public class CRevFluidType: IRevHexItem
	{
		private int m_id;									//!< Item identifier
		private string m_name;
		private string m_description;
		/// <summary>
		/// Serialized and copied by hexToOptions, but saveFluidTypes does not write it to Revit.
		/// </summary>
		private int m_fluidtype;				//!< Fluid type code
		private List<CRevFluidTemperatureItem> m_itemlist;	//!< List of fluid properties with reference temperature

		public CRevFluidType(int id, string name, string descr )
		{
			this.id = id;
			this.name = name;
			this.description = descr;

			this.m_itemlist = new List<CRevFluidTemperatureItem>();
		}
		/// <summary>
		/// Used by XmlSerializer; it starts with empty strings and an empty temperature list, so a
		/// fresh instance always has a list to fill.
		/// </summary>
		public CRevFluidType()
		{
			this.id = 0;
			this.name = "";
			this.description = "";
			this.m_itemlist = new List<CRevFluidTemperatureItem>();
		}

		[XmlAttribute(AttributeName = "Id")]
		public virtual int id
		{
			get { return this.m_id; }
			set { this.m_id = value; }
		}
		[XmlAttribute(AttributeName = "Name")]
		public virtual string name
		{
			get { return this.m_name; }
			set { this.m_name = value; }
		}
		[XmlAttribute(AttributeName = "Descr")]
		public virtual string description
		{
			get { return this.m_description; }
			set { this.m_description = value; }
		}

		[XmlAttribute(AttributeName = "FluidType")]
		public int fluidType
		{
			get { return this.m_fluidtype; }
			set { this.m_fluidtype = value; }
		}

		/// <summary>
		/// XmlElement on a list flattens it: each entry becomes its own sibling Temperatures
		/// element carrying attributes, with no wrapping container element.
		/// </summary>
		[XmlElement(ElementName = "Temperatures")]
		public List<CRevFluidTemperatureItem> itemlist
		{
			get { return this.m_itemlist; }
			set { this.m_itemlist = value; }
		}

		public unsafe CChBuffer* optionsToHex(CChBuffer* buffer, CMrvProject* prj)
		{
			return CRevHexItemUtil.toHex(this, buffer);
		}

		/// <summary>
		/// Reads a serialized copy and takes over only its fluid code and temperature list, keeping
		/// this instance's id, name and description. Returns false and leaves this object unchanged
		/// when nothing could be read; a copy without a list yields an empty one.
		/// </summary>
		public unsafe bool hexToOptions(CChBuffer* hex)
		{
			CRevFluidType read = CRevHexItemUtil.fromHex<CRevFluidType>(hex);
			if (read == null)
				return false;
			fluidType = read.fluidType;
			itemlist = read.itemlist ?? new List<CRevFluidTemperatureItem>();
			return true;
		}

	}


	[XmlRootAttribute(ElementName = "FluidTypes")]
	public class CRevFluidTypes : CRevSerializeXmlBase
	{
		private List<CRevFluidType> m_itemlist;	//!< List of user-defined fluids

		public CRevFluidTypes(List<CRevFluidType> list)
		{
			if (list != null)
			{
				// Keeps the caller's list object itself, so later changes to that list show in
				// this instance.
				this.itemlist = list;
			}
			else
			{
				this.itemlist = new List<CRevFluidType>();
			}
		}
		public CRevFluidTypes()
		{
			this.m_itemlist = new List<CRevFluidType>();
		}

		/** \brief Property for all fluid types
		*/
		[XmlElement(ElementName = "Type")]
		public List<CRevFluidType> itemlist
		{
			get { return this.m_itemlist; }
			set { this.m_itemlist = value; }
		}

		/// <summary>
		/// Serializes this object through saveToString; the returned operation result is discarded.
		/// </summary>
		public string getXmlString()
		{
			string str = null;
			str = string.Empty;
			this.saveToString(ref str);
			return str;
		}

		/// <summary>
		/// Get from input XML string. If no valid XML, return new CRevFluidTypes.
		/// </summary>
		public static CRevFluidTypes getFluidTypes(string settingsXmlData)
		{
			CRevFluidTypes fluidtypes = null;
			fluidtypes = null;
			// Null on empty input or on XML the serializer rejects; both cases fall back to an
			// empty collection below.
			fluidtypes = CRevSerializeXmlBase.fromXmlString<CRevFluidTypes>(settingsXmlData);

			if (fluidtypes == null)
			{
				fluidtypes = new CRevFluidTypes();
			}

			return fluidtypes;
		}

	}

	public class CRevFluidTypeStorageManager
	{
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool saveFluidTypes(Document doc, List<CRevFluidType> fluidTypes)
		{
			List<CRevFluidType> notExported = new List<CRevFluidType>();
			FluidType ftype = null;
			FluidTemperature currType = null;
			FluidTemperature temperature = null;
			double tempInternal = 0.0;
			double dynviscosityInternal = 0.0;
			double densityInternal = 0.0;

			bool alreadyExisting = false;
			bool doUpdateTemperatures = false;
			List<FluidType> existingFluidTypes = null;
			// Snapshot taken once; fluids created in the loop are not added to it, so two input
			// items with the same new name each reach FluidType.Create.
			existingFluidTypes = new FilteredElementCollector(doc).OfClass(typeof(FluidType)).Cast<FluidType>().ToList();

			foreach (CRevFluidType fluidItem in fluidTypes)
			{
				alreadyExisting = false;
				doUpdateTemperatures = false;
				ftype = null;
				// There is no break, so if several document fluids share the name, the last one in
				// collector order is used; the comparison is case-sensitive.
				foreach (FluidType fItem in existingFluidTypes)
				{
					if (fItem.Name.Equals(fluidItem.name))
					{ alreadyExisting = true; ftype = fItem; }
				}
				if (!alreadyExisting)
				{
					ftype = FluidType.Create(doc, fluidItem.name);
					doUpdateTemperatures = true;
				}
				else
				{
					// A fluid the model uses keeps its current temperature table untouched.
					if (FluidType.IsFluidInUse(doc, ftype.Id) == true)
					{
						notExported.Add(fluidItem);
					}
					else
					{
						// The old table is wiped first, so the result matches the input list
						// rather than merging with existing entries.
						ftype.ClearAllTemperatures();
						doUpdateTemperatures = true;
					}
				}

				if (doUpdateTemperatures == true)
				{
					foreach (CRevFluidTemperatureItem itemTemperature in fluidItem.itemlist)
					{
						tempInternal = UnitUtils.ConvertToInternalUnits(itemTemperature.temperature, UnitTypeId.Celsius);

						// Example: 0.89 mPa·s becomes 0.00089 Pa·s, then is converted to internal
						// units.
						dynviscosityInternal = UnitUtils.ConvertToInternalUnits(itemTemperature.dynviscosity / 1000.0, UnitTypeId.PascalSeconds);
						densityInternal = UnitUtils.ConvertToInternalUnits(itemTemperature.density, UnitTypeId.KilogramsPerCubicMeter);

						temperature = new FluidTemperature(tempInternal, dynviscosityInternal, densityInternal);
						currType = null;
						// Looks up an existing entry at that temperature; if the input lists the
						// same temperature twice, only the first is added.
						currType = ftype.GetTemperature(tempInternal);
						if (currType == null)
						{
							ftype.AddTemperature(temperature);
						}
					}
					notExported.Add(fluidItem);
				}


			}

			string storageDataName = CRevFluidTypeStorageManager.datastorageName();
			// Each branch above adds its input item, so this holds every fluid passed in, in input
			// order, whether or not its Revit element was changed.
			CRevFluidTypes newFluidTypes = new CRevFluidTypes(notExported);
			string strData = newFluidTypes.getXmlString();
			// Returns false if the XML string is empty; otherwise overwrites the Options value of
			// the named storage element.
			return CRevStorageManagerUtils.saveXmlData(doc, storageDataName, strData);


		}


		[return: MarshalAs(UnmanagedType.U1)]
		public static bool saveFluidTypes(Document doc, List<IRevHexItem> list)
		{
			CRevFluidType item = null;
			List<CRevFluidType> fluidTypes = null;
			IRevHexItem itr = null;

			item = null;
			fluidTypes = new List<CRevFluidType>();

			// Entries that are not CRevFluidType, including nulls, are skipped before delegating
			// to the typed overload.
			foreach (IRevHexItem newItr in list)
			{
				itr = newItr;
				item = itr as CRevFluidType;
				if (item != null)
				{
					fluidTypes.Add(item);
				}
			}
			return CRevFluidTypeStorageManager.saveFluidTypes(doc, fluidTypes);
		}
	
		/// <summary>
		/// Name under which the fluid XML is looked up and stored in the document's DataStorage.
		/// </summary>
		public static string datastorageName()
		{
			return Welvidor.BelviLix.Common.Data.DataStorageNames.FluidTypes;
		}
	}
}
