using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Welvidor.RevitAPI.Element;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Common.Data.Serialization;
using Element = Autodesk.Revit.DB.Element;

/// <summary>
/// Defines a domestic water device group
/// </summary>
public class DomesticWaterDeviceGroup : ICloneable
{
    /// <summary>
    /// Group of devices tied to model elements, keyed by a Guid. Deserialization relies on the list
    /// created here.
    /// </summary>
    public DomesticWaterDeviceGroup()
    {
        // Parameterless constructor needed for serializing external libraries
        DeviceList = new List<DomesticWaterDevice>();
    }

    public DomesticWaterDeviceGroup( Guid guid )
    {
        DeviceList = new List<DomesticWaterDevice>();
        Id = guid;
    }

    /// <summary>
    /// Gets the unique id of the group
    /// </summary>
    public System.Guid Id { get; set; }

    /// <summary>
    /// Gets the interger representation of the uniwue id
    /// 
    /// Primarily to be used only for support of deprecated
    /// methods of an external toolkit
    /// </summary>
    [XmlIgnore]
    public int IntId
    {
        get
        {
            // The value is derived, not stored, so it changes whenever Id changes.
            return GuidToIntId(Id);
        }
    }

    public string Name { get; set; }
    
    public virtual int Units { get; set; }
    
    public virtual int Type { get; set; }

    /// <summary>
    /// Gets the devices in the group
    /// </summary>
    [XmlArray(ElementName="DeviceList", IsNullable=false)]
    [XmlArrayItem(ElementName="Device", Type=typeof(DomesticWaterDevice), IsNullable=false)]
    [XmlArrayItem(ElementName="VAVDevice", Type=typeof(VAVDevice), IsNullable=false)]
    public List<DomesticWaterDevice> DeviceList { get; set; }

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
        // Abs of the Guid hash. For int.MinValue, Math.Abs throws OverflowException. Different
        // Guids can share a value, which AddGroup guards against.
        return System.Math.Abs(guid.GetHashCode());
    }

    public bool DeviceExists(string elementUniqId)
    {
        // A null or empty id never matches, even against devices whose UniqueId is empty.
        if( string.IsNullOrEmpty(elementUniqId))
            return false;

        return DeviceList.Exists(dev =>
        {
            return string.Equals(dev.ElementUniqueId,
                elementUniqId,
                StringComparison.Ordinal);
        });
    }

    /// <summary>
    /// Adds a device to the group
    /// </summary>
    public void AddDevice(DomesticWaterDevice dev)
    {
        DeviceList?.Add(dev);
    }

    /// <summary>
    /// Removes a device from the group (if present)
    /// </summary>
    /// <param name="elementUniqId">The unique id of the element</param>
    /// <returns>True if successfull operation</returns>
    public bool RemoveDevice(string elementUniqId)
    {
        // Get the domestic water device with the given ID
        DomesticWaterDevice dwd =
            DeviceList.Find( dev =>{
                return string.Equals(dev.ElementUniqueId, elementUniqId, StringComparison.Ordinal);
            });

        // Returns true whether or not the device was present.
        if( null == dwd )
            return true;

        DeviceList.Remove(dwd);
        return true;
    }

    /// <summary>
    /// Mirrors the data of the given group to the current one
    /// </summary>
    /// <param name="g">The data to mirror</param>
    public virtual void UpdateFrom(DomesticWaterDeviceGroup g, FlowUIValueDelegate flowValConverter)
    {
        Name = g.Name;
        Units = g.Units;
        Type = g.Type;
        // Copies references to the source devices, not copies of them, so both groups share the
        // device objects.
        DeviceList.Clear();
        DeviceList.AddRange(g.DeviceList);
    }

    public virtual void UpdateFlowData(FlowUIValueDelegate flowValConverter)
    {

    }

    public delegate string FlowUIValueDelegate(double flow);

    /// <summary>
    /// The new list holds the same device objects, so the clone shares them with this group.
    /// </summary>
    public virtual object Clone()
    {
        return new DomesticWaterDeviceGroup(Id)
        {
            Name = Name?.Clone()?.ToString(),
            Units = Units,
            Type = Type,
            DeviceList = new List<DomesticWaterDevice>( DeviceList )
        };
    }
}

/// <summary>
/// Defines a Device in a domestic water group
/// </summary>
[XmlType(TypeName="Device")]
public class DomesticWaterDevice : IEquatable<DomesticWaterDevice>, IEquatable<Autodesk.Revit.DB.Element>
{
    /// <summary>
    /// Device entry; only Id and UniqueId reach the XML, everything else is filled at run time.
    /// </summary>
    public DomesticWaterDevice()
    {
        // Empty constructor needed for deserializing external libraries/data sources
        Type = 0;
        TypeName = string.Empty;
        PartClassName = string.Empty;
    }

    [XmlAttribute(AttributeName="Id")]
    public long ElementWeakId { get; set; }

    [XmlAttribute(AttributeName="UniqueId")]
    public string ElementUniqueId { get; set; }

    [XmlIgnore()]
    public bool ElementWeakIdSpecified
    {
        // Always false, so the XmlSerializer "Specified" pattern never writes the Id attribute;
        // only UniqueId is stored.
        get { return false; }
    }

    [XmlIgnore()]
    public string ElementName { get; set; }

    [XmlIgnore()]
    public int Type { get; set; }

    /// <summary>
    /// Gets or sets the name / type of the element
    /// </summary>
    [XmlIgnore()]
    public string TypeName { get; set; }

    /// <summary>
    /// Gets or sets the space the element reside in
    /// </summary>
    [XmlIgnore()]
    public Space Space { get; set; }

    [XmlIgnore()]
    public bool ElementDataUpdated { get; private set; }

    /// <summary>
    /// Gets the zone the device is residing within
    /// </summary>
    [XmlIgnore()]
    public Zone Zone
    {
        get { return Space?.Zone; }
    }

    [XmlIgnore()]
    public string PartClassName { get; set; }

    /// <summary>
    /// Updates the device based on information in the Revit element
    /// </summary>
    /// <param name="elem">The element to use in the device data update</param>
    public virtual void UpdateElementData(Autodesk.Revit.DB.Element elem)
    {
        // Only one update is allowed per instance, so the hash code cannot change once it has been
        // handed out.
        if (ElementDataUpdated)
            throw new InvalidOperationException("Element data update not allowed to be performed twice.");

        // Set before the validity check, so an invalid or null element still counts as updated and
        // leaves the ids as they were.
        ElementDataUpdated = true;

        if (elem?.IsValidObject != true)
            return;

        ElementUniqueId = elem.UniqueId;
        ElementWeakId = ElemId.GetValue(elem.Id);
        ElementName = elem.Name;
    }

    #region Implementation of IEquatable<DomesticWaterDevice>
    public bool Equals(DomesticWaterDevice other)
    {
        if (other == null)
            return false;

        if (ReferenceEquals(this, other))
            return true;

        // The numeric id is the fallback only when both unique ids are empty.
        if(string.IsNullOrEmpty(ElementUniqueId) && string.IsNullOrEmpty(other.ElementUniqueId))
            return ElementWeakId == other.ElementWeakId;

        return string.Equals(ElementUniqueId, other.ElementUniqueId, StringComparison.Ordinal);
    }
    #endregion

    #region Implementation of IEquatable<Element>
    public bool Equals(Autodesk.Revit.DB.Element other)
    {
        if (other == null)
            return false;

        if (string.IsNullOrEmpty(ElementUniqueId))
            return ElementWeakId == ElemId.GetValue(other.Id);

        return string.Equals(ElementUniqueId, other.UniqueId, StringComparison.Ordinal);
    }
    #endregion

    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;

        if (ReferenceEquals(this, obj))
            return true;

        if(obj.GetType() == GetType())
            return Equals((DomesticWaterDevice)obj);

        // Matches only the exact Element type, not Revit subclasses of it.
        return obj.GetType() == typeof(Autodesk.Revit.DB.Element) && Equals((Autodesk.Revit.DB.Element) obj);
    }

    /// <summary>
    /// Throws until UpdateElementData has run, so devices from XML cannot go into hashed sets
    /// before they are bound to an element.
    /// </summary>
    public override int GetHashCode()
    {
        // Fail if updateelementdata hasn't been called prior generating a hashcode
        if(!ElementDataUpdated)
            throw new InvalidOperationException("Hash code generation not allowed prior calling the UpdateElementData()");

        if (!string.IsNullOrEmpty(ElementUniqueId))
            return ElementUniqueId.GetHashCode();

        return ElementWeakId.GetHashCode();
    }
}

/// <summary>
/// Defines structure for domestic water device groups
/// </summary>
public class DomesticWaterDeviceGroups : SerializeXmlBase
{
    /// <summary>
    /// Root document of device groups. The discipline is not stored in the XML and chooses the type
    /// of new groups.
    /// </summary>
    public DomesticWaterDeviceGroups(string app, string version, ViewDiscipline discipline)
        : base(app, version)
    {
        GroupList = new List<DomesticWaterDeviceGroup>();
        Discipline = discipline;
    }

    public DomesticWaterDeviceGroups(string app, string version)
        : this(app, version, ViewDiscipline.Plumbing)
    {
    }

    public DomesticWaterDeviceGroups()
    {
        GroupList = new List<DomesticWaterDeviceGroup>();
        Discipline = ViewDiscipline.Plumbing;
    }

    /// <summary>
    /// Gets the groups in the model
    /// </summary>
    [XmlElement(typeof(VAVZone), ElementName="Zone", IsNullable=false)]
    [XmlElement(typeof(DomesticWaterDeviceGroup), ElementName="Group", IsNullable=false)]
    public List<DomesticWaterDeviceGroup> GroupList { get; set; }

    [XmlIgnore()]
    public ViewDiscipline Discipline { get; set; }

    /// <summary>
    /// Attempts to find the group with the given id
    /// </summary>
    /// <param name="id">The id</param>
    /// <returns>The group, if found</returns>
    public DomesticWaterDeviceGroup FindGroup(Guid id)
    {
        return GroupList?.Find(group => group.Id.Equals(id));
    }

    /// <summary>
    /// Attempts to find the group containing the element with the given unique id
    /// </summary>
    /// <param name="elementUniqId">The unique id of the element</param>
    /// <returns>The group, if found</returns>
    public DomesticWaterDeviceGroup FindGroup(string elementUniqId)
    {
        return GroupList?.Find(group => group.DeviceExists(elementUniqId));
    }

    /// <summary>
    /// Adds a device to the group
    /// </summary>
    /// <param name="dev">The device to add</param>
    /// <returns></returns>
    public bool AddDevice(Guid groupId, DomesticWaterDevice dev)
    {
        var group = FindGroup(groupId);

        if (group == null)
            return false;
        
        group.AddDevice(dev);
            
        return true;
    }

    /// <summary>
    /// Removes a separate element from every group
    /// </summary>
    /// <param name="elementUniqId">The unique id of the element to remove</param>
    /// <returns>True if successfull operation</returns>
    public bool RemoveDevice(string elementUniqId)
    {
        // Find the group containing the element
        DomesticWaterDeviceGroup dwdg = FindGroup(elementUniqId);

        // Removes the device only from the first group holding it. A missing device still returns
        // true.
        return dwdg == null || dwdg.RemoveDevice(elementUniqId);
    }

    /// <summary>
    /// Removes a group
    /// </summary>
    /// <param name="groupId">The group id to remove</param>
    /// <returns>True on success</returns>
    public bool RemoveGroup(Guid groupId)
    {
        var group = FindGroup(groupId);

        // A missing group counts as success.
        return group == null || GroupList.Remove(group);
    }

    public DomesticWaterDeviceGroup AddGroup()
    {
        DomesticWaterDeviceGroup newGroup = null;

        var newGuid = Guid.NewGuid();

        int i = 0;
        // Tries up to 10 more Guids while one clashes with an existing Id or IntId. If every try
        // clashes, no group is added and null is returned.
        for(; !AcceptableGuid(newGuid) && i < 10; newGuid = Guid.NewGuid(), i++);

        if (i < 10)
        {
            newGroup = GroupObjectFactory.NewGroup(newGuid, Discipline);
            GroupList.Add(newGroup);
        }

        return newGroup;
    }

    private bool AcceptableGuid(Guid newGuid)
    {
        return !GroupList.Exists(group =>
        {
            return group.Id.Equals(newGuid) ||
                   group.IntId.Equals(DomesticWaterDeviceGroup.GuidToIntId(newGuid));
        });
    }
}
