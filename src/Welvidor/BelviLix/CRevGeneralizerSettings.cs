/*
 * Holds six independent boolean options, each exposed as a read/write property over a private
 * backing field. Nothing here reads, combines or validates the flags, so their effect depends
 * entirely on the code that consumes a settings instance. A new instance has every flag false,
 * because bool fields default to false and the constructor assigns nothing.
 */
using Autodesk.Revit.DB;
using Welvidor;
using Welvidor.BelviLix;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
    public class CRevGeneralizerSettings
    {
        /// <summary>
        /// Calls only the object base constructor, so the instance starts with all options off.
        /// </summary>
        public CRevGeneralizerSettings() : base()
        {

        }
        public bool removeManufacturerData
        {
            // Every getter and setter in this class marshals its bool as a one-byte U1 value.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // The local starts as false and is immediately replaced by the field, so the
                // getter just returns the stored value.
                bool value = false;
                value = this.m_removeManufacturerData;
                return value;
            }// get
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                // Storing a value has no side effects; no change notification is raised.
                this.m_removeManufacturerData = value;
            }// set
        }// public bool removeManufacturerData ...

        public bool renameFamilyNames
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool value = false;
                value = this.m_renameFamilyNames;
                return value;
            }// get
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_renameFamilyNames = value;
            }// set
        }// public bool renameFamilyNames ...

        public bool renameTypeNames
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool value = false;
                value = this.m_renameTypeNames;
                return value;
            }// get
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_renameTypeNames = value;
            }// set
        }// public bool renameTypeNames ...

        /// <summary>
        /// Stored separately from removeManufacturerData; the class enforces no relation between
        /// the two flags, so both, either or neither may be set.
        /// </summary>
        public bool removeAllManufacturerData
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool value = false;
                value = this.m_removeAllManufacturerData;
                return value;
            }// get
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_removeAllManufacturerData = value;
            }// set
        }// public bool removeAllManufacturerData ...

        /// <summary>
        /// Like the other flags, this is only stored here; setting it does nothing until a consumer
        /// reads it.
        /// </summary>
        public bool removeAllURLLinks
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool value = false;
                value = this.m_removeAllURLLinks;
                return value;
            }// get
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_removeAllURLLinks = value;
            }// set
        }// public bool removeAllURLLinks ...

        public bool removeAllSchneiderElectricData
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool value = false;
                value = m_removeAllSchneiderElectricData;
                return value;
            }// get
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_removeAllSchneiderElectricData = value;
            }// set
        }// public bool removeAllSchneiderElectricData

        #region Members
        /// <summary>
        /// Each backing field is read and written only through its matching property.
        /// </summary>
        private bool m_removeManufacturerData;

        private bool m_renameFamilyNames;

        private bool m_renameTypeNames;

        private bool m_removeAllManufacturerData;

        private bool m_removeAllURLLinks;

        private bool m_removeAllSchneiderElectricData;
        #endregion
    }// class CRevGeneralizerSettings
}// namespace Welvidor.BelviLix
