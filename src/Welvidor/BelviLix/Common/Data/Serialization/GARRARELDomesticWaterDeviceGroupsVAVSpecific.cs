/*
 * Mechanical-discipline versions of the domestic water group model: VAV devices that carry supply
 * and extract air flows, VAV zones that total those flows, and a zone collection that also holds
 * schedules. GroupObjectFactory picks the plumbing or the mechanical type from a ViewDiscipline,
 * so both creation and XML loading go through one switch. Zone totals are recomputed on every
 * read, but their UI strings change only when UpdateFlowData runs with a converter. Schedules
 * mirror the zone list, so they must be brought back in step with UpdateScheduleZoneData after
 * zones are added, renamed or removed.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization;
//--------------------------------------------
//- VAV specific classes here
//--------------------------------------------

/// <summary>
/// Defines a VAV device
/// </summary>
[XmlType("VAVDevice")]
public class VAVDevice : DomesticWaterDevice
{
    public VAVDevice()
    {
        SupplyAirFlow = 0.0;
        ExtractAirFlow = 0.0;
        SupplyAirFlowUI = "0";
        ExtractAirFlowUI = "0";
        // IsVAVDevice is XmlIgnore and is set only here, so every device built by this constructor
        // reports true. That includes the ones the serializer creates for VAVDevice elements.
        IsVAVDevice = true;
    }

    /// <summary>
    /// The flows and their UI strings are all XmlIgnore, so they never reach the saved XML and
    /// start at zero or "0" after loading.
    /// </summary>
    [XmlIgnore]
    public double SupplyAirFlow
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets ExtractAirFlow
    /// </summary>
    [XmlIgnore]
    public double ExtractAirFlow
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the UI string value of the Supply Air Flow
    /// </summary>
    [XmlIgnore]
    public string SupplyAirFlowUI
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the UI string value of the Extract Air Flow
    /// </summary>
    [XmlIgnore]
    public string ExtractAirFlowUI
    {
        get;
        set;
    }

    // Implemented to enable writing/reading VAV zone requests to and from
    // the sendout data set more easily
    [XmlIgnore]
    public bool IsVAVDevice
    {
        get; set;
    }
}

/// <summary>
/// Defines a domestic water device group
/// </summary>
[XmlType("VAVZone")]
public class VAVZone : DomesticWaterDeviceGroup
{
    public VAVZone()
    {
    }

    public VAVZone( System.Guid guid) : base(guid)
    {
    }

    public string Description { get; set; }

    [XmlIgnore()]
    public double SupplyAirFlowTotal
    {
        // Sums SupplyAirFlow over DeviceList and expects each entry to be a VAVDevice. For
        // example, devices of 0.2 and 0.35 give 0.55, and an empty list gives 0.0.
        get
        {
            double flows = 0.0;

            DeviceList.ForEach(item =>
            {
                flows += (item as VAVDevice).SupplyAirFlow;
            });

            return flows;
        }
    }

    [XmlIgnore]
    public double ExtractAirFlowTotal
    {
        // Same summation as SupplyAirFlowTotal, but over ExtractAirFlow.
        get
        {
            double flows = 0.0;
            DeviceList.ForEach(item =>
            {
                flows += (item as VAVDevice).ExtractAirFlow;
            });

            return flows;
        }
    }

    /// <summary>
    /// Gets or sets the UI string value of the Supply Air Flow total
    /// </summary>
    [XmlIgnore()]
    public string SupplyAirFlowTotalUI
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the UI string value of the Extract Air Flow total
    /// </summary>
    [XmlIgnore()]
    public string ExtractAirFlowTotalUI
    {
        get;
        set;
    }

    /// <summary>
    /// Updates the VAVZone with the new data
    /// </summary>
    /// <param name="g"></param>
    public override void UpdateFrom(DomesticWaterDeviceGroup g, FlowUIValueDelegate flowValConverter)
    {
        base.UpdateFrom(g, flowValConverter);

        // The base call has already replaced Name, Units, Type and the device list, so the totals
        // formatted below use the devices of g. g is expected to be a VAVZone, since its
        // Description is copied.
        var zone = g as VAVZone;

        Description = zone.Description;
            
        UpdateFlowData(flowValConverter);
    }

    public override void UpdateFlowData(FlowUIValueDelegate flowValConverter)
    {
        // With a null converter the UI total strings keep their previous values.
        if (null != flowValConverter)
        {
            SupplyAirFlowTotalUI = flowValConverter(SupplyAirFlowTotal);
            ExtractAirFlowTotalUI = flowValConverter(ExtractAirFlowTotal);
        }

    }

    public override object Clone()
    {
        // The copy gets a new list that holds the same device objects. Adding or removing devices
        // in either zone does not affect the other, but edits to a device show in both.
        return new VAVZone(Id)
        {
            Name = Name,
            Units = Units,
            Type = Type,
            DeviceList = new List<DomesticWaterDevice>(this.DeviceList),
            Description = Description
        };
    }

}

/// <summary>
/// Returns new instances of group and device objects based on the view discipline.
/// </summary>
public static class GroupObjectFactory
{
    public static DomesticWaterDeviceGroups NewGroups(string appCode, string currentXMLFormat, ViewDiscipline discipline)
    {
        // Only Mechanical selects the VAV types, and every other discipline falls back to the
        // domestic water types. Each factory method below follows the same rule.
        if (discipline == ViewDiscipline.Mechanical)
        {
            return new VAVZones(appCode, currentXMLFormat);
        }
        else
        {
            return new DomesticWaterDeviceGroups(appCode, currentXMLFormat);
        }
    }

    public static DomesticWaterDeviceGroups NewGroups(string xmlData, ViewDiscipline discipline)
    {
        // Returns null when xmlData is null or empty, or when the XML cannot be deserialized into
        // the chosen type.
        if (discipline == ViewDiscipline.Mechanical)
        {
            return SerializeXmlBase.FromXmlString<VAVZones>(xmlData);
        }
        else
        {
            return SerializeXmlBase.FromXmlString<DomesticWaterDeviceGroups>(xmlData);
        }
    }

    public static DomesticWaterDeviceGroup NewGroup(ViewDiscipline discipline)
    {
        if (discipline == ViewDiscipline.Mechanical)
        {
            return new VAVZone();
        }
        else
        {
            return new DomesticWaterDeviceGroup();
        }
    }

    public static DomesticWaterDeviceGroup NewGroup(Guid newId, ViewDiscipline discipline)
    {
        if (discipline == ViewDiscipline.Mechanical)
        {
            return new VAVZone(newId);
        }
        else
        {
            return new DomesticWaterDeviceGroup( newId );
        }
    }

    public static DomesticWaterDevice NewDevice(ViewDiscipline discipline)
    {
        if (discipline == ViewDiscipline.Mechanical)
        {
            return new VAVDevice();
        }
        else
        {
            return new DomesticWaterDevice();
        }
    }

}


/// <summary>
/// Group collection for the Mechanical discipline. It adds a list of VAV schedules, each of which
/// carries one item per zone.
/// </summary>
public class VAVZones : DomesticWaterDeviceGroups
{
    public VAVZones(string app, string version) : base(app, version, ViewDiscipline.Mechanical)
    {
        Schedules = new List<VAVSchedule>();
    }

    public VAVZones() : base()
    {
        // The base constructor sets Plumbing, so this overwrites it with Mechanical. AddGroup
        // relies on this to create VAVZone groups through the factory.
        Discipline = ViewDiscipline.Mechanical;
    }

    public List<VAVSchedule> Schedules { get; set; }

    public VAVSchedule AddNewSchedule(string name)
    {
        return AddNewSchedule(name, false);
    }

    public VAVSchedule AddNewSchedule(string name, bool isDefaultSchedule)
    {
        VAVSchedule schedule = null;

        var newGuid = Guid.NewGuid();
        int i = 0;
        // Draws a new GUID, up to ten times, while AcceptableScheduleGuid rejects the current one.
        // The schedule is created only if an acceptable GUID turns up before i reaches 10;
        // otherwise null is returned and nothing is added.
        for(; !AcceptableScheduleGuid(newGuid) && i < 10; newGuid = Guid.NewGuid(), i++);

        if (i < 10)
        {
            schedule = new VAVSchedule(newGuid);
            schedule.Name = name;
            schedule.IsDefaultSchedule = isDefaultSchedule;

            // Seeds one item per existing zone, in GroupList order, all in the VAVBoost state.
            // Each item takes its Code from the zone name and gets this schedule's Id as
            // ScheduleId.
            GroupList.ForEach(item =>
            {
                var zone = item as VAVZone;
                schedule.AddScheduleItem(item.Id, item.Name, zone.Description, VAVScheduleItem.VAVScheduleState.VAVBoost);
            });

            Schedules.Add(schedule);
        }

        return schedule;
    }

    public void UpdateScheduleZoneData()
    {
        var nameDict = new Dictionary<Guid, VAVZone>();

        // Indexes the zones by Id; Dictionary.Add throws ArgumentException if two groups share an
        // Id.
        GroupList.ForEach(item => nameDict.Add(item.Id, item as VAVZone));

        Schedules.ForEach(schedule =>
        {
            HashSet<Guid> foundZones = new HashSet<Guid>();
            List<VAVScheduleItem> deletedZones = new List<VAVScheduleItem>();

            // Find updated or deleted zones
            schedule.Zonelist.ForEach(zone =>
            {
                // ScheduleId, Code and Description are XmlIgnore, so after loading they are
                // restored here from the owning schedule and the matching zone. The item's State
                // is left as it is.
                zone.ScheduleId = schedule.Id;
                if (nameDict.TryGetValue(zone.Id, out VAVZone foundZone))
                {
                    zone.Code = foundZone.Name;
                    zone.Description = foundZone.Description;
                    foundZones.Add(zone.Id);
                }
                else
                {
                    // Removal waits until after the loop because List.ForEach throws if the list
                    // changes during the iteration.
                    deletedZones.Add(zone);
                }
            });

            // Delete removed zones from the schedule
            deletedZones.ForEach(zone => schedule.Zonelist.Remove(zone));

            // If new zone(s) added, add them to the schedule
            if (schedule.Zonelist.Count != GroupList.Count)
            {
                // Example: a schedule with items A, B and C checked against zones A, C and D. B is
                // removed above, the count of 2 differs from 3, and D is appended here in the
                // VAVBoost state.
                GroupList.ForEach(zone =>
                {
                    if(!foundZones.Contains(zone.Id))
                    {
                        var existingZone = zone as VAVZone;
                        schedule.AddScheduleItem(zone.Id, zone.Name, existingZone.Description, VAVScheduleItem.VAVScheduleState.VAVBoost);
                    }
                });
            }

        });
    }

    private bool AcceptableScheduleGuid(Guid newGuid)
    {
        // Rejects a GUID that matches an existing schedule Id. Because different GUIDs can share a
        // hash, it also rejects one whose IntId matches an existing schedule's IntId.
        return !Schedules.Exists(scheduleItem =>
        {
            return scheduleItem.Id.Equals(newGuid) || 
                   scheduleItem.IntId.Equals(VAVSchedule.GuidToIntId(newGuid));
        });
    }
}
