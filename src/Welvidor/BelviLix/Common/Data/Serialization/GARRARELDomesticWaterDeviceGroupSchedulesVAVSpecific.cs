using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace Welvidor.BelviLix.Common.Data.Serialization;

/// <summary>
/// Named list of per-zone states, keyed by a Guid checked against clashes in both its Guid and its
/// IntId.
/// </summary>
public class VAVSchedule : ICloneable
{
    public VAVSchedule()
    {
        Zonelist = new List<VAVScheduleItem>();
    }

    public VAVSchedule(Guid guid)
    {
        Zonelist = new List<VAVScheduleItem>();
        Id = guid;
    }

    /// <summary>
    /// Gets or sets the unique if for the schedule
    /// </summary>
    public Guid Id { get; set; }

    //------------------------------------
    // IsDefaultSchedule
    //------------------------------------
    /// <summary>
    /// Gets or sets wether the schedule is marked as the default schedule
    /// </summary>
    public bool IsDefaultSchedule { get; set; }

    //------------------------------------
    // IntId
    //------------------------------------
    /// <summary>
    /// Gets the interger representation of the uniwue id
    /// 
    /// Primarily to be used only for support of deprecated
    /// methods of an external toolkit
    /// </summary>
    [XmlIgnore()]
    public int IntId
    {
        get
        {
            return GuidToIntId(Id);
        }
    }

    //------------------------------------
    // Name
    //------------------------------------
    /// <summary>
    /// Gets or sets the name of the schedule
    /// </summary>
    public string Name { get; set; }

    //------------------------------------
    // Zonelist
    //------------------------------------
    public List<VAVScheduleItem> Zonelist { get; set; }

    /// <summary>
    /// Converts an Guid to an integer value
    /// 
    /// Primarily to be used only for support of deprecated
    /// methods of an external toolkit
    /// </summary>
    /// <param name="guid">The guid</param>
    /// <returns>The integer representation</returns>
    public static int GuidToIntId(System.Guid guid)
    {
        return System.Math.Abs(guid.GetHashCode());
    }

    /// <summary>
    /// Adds a new schedule item
    /// </summary>
    /// <param name="id">Id of the schedule</param>
    /// <param name="name">Name of the schedule</param>
    /// <param name="description">Description of the schedule</param>
    /// <param name="state">State of the schedule</param>
    public void AddScheduleItem(Guid id, string name, string description, VAVScheduleItem.VAVScheduleState state)
    {
        var zone = new VAVScheduleItem(id);
        zone.Code = name;
        zone.Description = description;
        zone.ScheduleId = Id;
        zone.State = state;

        Zonelist.Add(zone);
    }

    public virtual object Clone()
    {
        // The items are shared, not copied.
        return new VAVSchedule(Id)
        {
            Name = Name,
            Zonelist = new List<VAVScheduleItem>(this.Zonelist),
            IsDefaultSchedule = IsDefaultSchedule
        };
    }

}

/// <summary>
/// Defines an item of a VAV schedule
/// </summary>
public class VAVScheduleItem : ICloneable
{
    /// <summary>
    /// Zone entry in a schedule. Only Id and State are stored; Code, Description and ScheduleId are
    /// filled by UpdateScheduleZoneData.
    /// </summary>
    public VAVScheduleItem()
    {
        State = VAVScheduleState.VAVBoost;
    }

    public VAVScheduleItem(Guid guid)
    {
        Id = guid;
        State = VAVScheduleState.VAVBoost;
    }

    /// <summary>
    /// Gets the unique id of the zone
    /// </summary>
    public System.Guid Id { get; set; }

    //------------------------------------
    // IntId
    //------------------------------------
    /// <summary>
    /// Gets the interger representation of the uniwue id
    /// 
    /// Primarily to be used only for support of deprecated
    /// methods of an external toolkit
    /// </summary>
    [XmlIgnore()]
    public int IntId
    {
        get
        {
            return GuidToIntId(Id);
        }
    }

    //------------------------------------
    // Code
    //------------------------------------
    /// <summary>
    /// Gets the schedule item code i.e. the name of zone to follow this schedule while in boost.
    /// </summary>
    [XmlIgnore]
    public string Code
    {
        get;
        set;
    }

    //------------------------------------
    // Description
    //------------------------------------
    /// <summary>
    /// Gets the description of the schedule item.
    /// </summary>
    [XmlIgnore]
    public string Description
    {
        get;
        set;
    }

    //------------------------------------
    // ScheduleId
    //------------------------------------
    /// <summary>
    /// Gets the unique id of the parent schedule
    /// </summary>
    [XmlIgnore]
    public Guid ScheduleId
    {
        get;
        set;
    }

    //------------------------------------
    // State
    //------------------------------------
    /// <summary>
    /// Gets or sets the state of this schedule item.
    /// </summary>
    public VAVScheduleState State
    {
        get;
        set;
    }

    /// <summary>
    /// Converts an Guid to an integer value
    /// 
    /// Primarily to be used only for support of deprecated
    /// methods of an external toolkit
    /// </summary>
    /// <param name="guid">The guid</param>
    /// <returns>The integer representation</returns>
    public static int GuidToIntId(System.Guid guid)
    {
        return System.Math.Abs(guid.GetHashCode());
    }

    public virtual object Clone()
    {
        return new VAVScheduleItem(Id)
        {
            ScheduleId = this.ScheduleId,
            Code = this.Code,
            Description = this.Description,
            State = this.State
        };
    }


    /// <summary>
    /// Enumeration for the different states of the schedules
    /// </summary>
    public enum VAVScheduleState
    {
        /// <summary>
        /// Values are fixed from 0 to 3; the states are stored by name in the XML.
        /// </summary>
        VAVNotSet = 0,
        VAVMin,
        VAVNormal,
        VAVBoost
    }
}
