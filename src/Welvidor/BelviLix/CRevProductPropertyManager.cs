/*
 * Manages the properties used when a product is placed in a Revit document. The constructor places
 * a temporary family instance of the product's family symbol, called the dummy element here. Later
 * queries read it for connector counts, suspension length, shared parameters and part type, and
 * Dispose deletes it again. fetchInstallationProperties builds the property groups,
 * copyPropertyValuesFromReference seeds those groups and the connections from an existing
 * reference instance, and applyToElement writes connections and groups onto a target element. The
 * offset provider is created lazily from the dummy element and the level captured when the dummy
 * was placed. Two static fields keep the last installation offset per family name and the last
 * face offset across all instances, so they outlive any single manager.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using CQpd;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix
{
    /// <summary>	<para>This class represents a manager for product properties.</para> </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public partial class CRevProductPropertyManager : Interfaces.IRevInstallationOffsetOptions, Interfaces.IRevElementApplicable, IDisposable
    {
        /// <summary>
        /// Source element for copyPropertyValuesFromReference; while it is null that method returns
        /// false and changes nothing.
        /// </summary>
        private CRevProductElement m_referenceInstance;
        /// <summary>
        /// Backing stores for givenOffset, givenFaceOffset and givenCollarLength; their accessors
        /// add no logic of their own.
        /// </summary>
        private double m_givenOffset;
        private double m_givenFaceOffset;
        private double m_givenCollarLength;

        /// <summary>	<para>Object for API document.</para> </summary>
        private Document m_document;

        /// <summary>	<para>Object for product.</para> </summary>
        private CRevProduct m_product;

        /// <summary>
        /// Temporary instance placed by createDummyElement. It stays null when the product has no
        /// family symbol, and every query in this class that depends on it first checks it, except
        /// givenTempDiffParamExists and refreshOffsetProvider.
        /// </summary>
        private CRevElement m_dummyElement;

        private List<CRevProductConnection> m_conList;

        /// <summary>
        /// propertyAfterCheck reads this field directly, while the other methods here go through
        /// installationPropertyGroups.
        /// </summary>
        private List<CRevProductPropertyGroup> m_installationPropertyGroups;

        private List<CRevProductPropertyBase> m_installationProperties;

        /// <summary>
        /// Backing flags for the checkbox properties below; they are stored and returned with no
        /// validation or side effects.
        /// </summary>
        private bool m_topOffsetEnabled;

        private bool m_bottomOffsetEnabled;

        private bool m_installationOffsetEnabled;

        private bool m_topOffsetCollarLockingEnabled;

        private bool m_isCollarLengthEnabled;

        /// <summary>
        /// Cached by the offsetProvider getter. It is left null when init fails, so the next access
        /// tries to create the provider again.
        /// </summary>
        private CRevProductOffsetProvider m_offsetProvider;

        /// <summary>
        /// Set by createDummyElement only when the active view has a generating level; otherwise it
        /// keeps its previous value, null after construction. It is passed to the offset provider's
        /// init.
        /// </summary>
        private Level m_level;

        /// <summary>
        /// Static, so every manager shares one face offset; it starts at 50.0 and holds whatever
        /// productInstallationFaceOffset last stored.
        /// </summary>
        private static double sm_previousFaceOffset = 50.0;

        /// <summary>
        /// Static map from family name to the last installation offset. It is created on the first
        /// write, so it is null until productInstallationOffset is set once.
        /// </summary>
        private static Dictionary<string, double> sm_previousOffsets;

        /// <summary>	<para>Class constructor.</para> </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CRevProductPropertyManager(Document doc, CRevProduct pr)
        {
            // Only used to flag gas-operated substations once the dummy element exists.
            CRevSubstation cRevSubstation = null;
            m_document = doc;
            m_product = pr;
            m_level = null;
            // The fields are assigned before the null checks, but a thrown exception aborts
            // construction, so those assignments are never observed.
            if (m_document is null)
            {
                throw new ArgumentNullException("doc");
            }
            if (m_product is null)
            {
                throw new ArgumentNullException("product");
            }
            // Placing the dummy element changes the document, so when the product has a family
            // symbol the constructor must run inside an open Revit transaction.
            if (m_product.familySymbol is not null)
            {
                createDummyElement();
            }
            // With no family symbol the dummy element is null and gas-operated detection is
            // skipped entirely.
            if ((bool)m_dummyElement)
            {
                bool isGasOperated;
                isGasOperated = m_dummyElement.isGasOperatedSubstation();
                // The flag is only ever raised to true here; an existing true value on a
                // substation is never reset to false.
                if (isGasOperated)
                {
                    // The as-cast leaves products that are not CRevSubstation untouched, even when
                    // the dummy element reports gas operation.
                    cRevSubstation = m_product as CRevSubstation;
                    if (cRevSubstation is not null)
                    {
                        cRevSubstation.isGasOperated = isGasOperated;
                    }
                }
            }
            // Keeps this instance reachable until the end of the constructor, a pattern repeated
            // in most methods below.
            GC.KeepAlive(this);
        }

        /// <summary>	<para>Removes the dummy element.</para> </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void removeDummyElement()
        {
            Autodesk.Revit.DB.Element element = null;
            if ((bool)m_dummyElement)
            {
                element = null;
                // Once the wrapped Revit object is no longer valid, the element is looked up again
                // by its stored id so that it can still be deleted.
                if (!m_dummyElement.element.IsValidObject)
                {
                    element = m_document.GetElement(m_dummyElement.ElemID);
                }
                else
                {
                    element = m_dummyElement.element;
                }
                // Deleting requires an open transaction, as placing did. After a successful delete
                // the field is cleared, so the wrapper below is disposed only when no element
                // could be found.
                if (element is not null)
                {
                    m_document.Delete(element.Id);
                    m_dummyElement = null;
                }
                CRevElement cRevElement;
                // The local copy is taken after the field may have been cleared, which decides
                // whether Dispose is reached.
                cRevElement = m_dummyElement;
                if (cRevElement is not null)
                {
                    ((IDisposable)cRevElement).Dispose();
                }
            }
            GC.KeepAlive(this);
            return;
        }
        /// <summary>	<para>Gets the product.</para> </summary>
        /// <value>	<para>The product.</para> </value>
        public CRevProduct product
        {
            // Returns the product given to the constructor; it is never null after construction.
            get
            {
                CRevProduct cProduct;
                cProduct = m_product;
                return (CRevProduct)cProduct;
            }
        }

        /// <summary>	<para>Gets the document.</para> </summary>
        /// <value>	<para>The document.</para> </value>
        public Document document
        {
            // Returns the document given to the constructor; it is never null after construction.
            get
            {
                Document activeDocument;
                activeDocument = m_document;
                return (Document)activeDocument;
            }
        }

        /// <summary>	<para>Gets or sets the reference instance.</para> </summary>
        /// <value>	<para>The reference instance.</para> </value>
        public CRevProductElement referenceInstance
        {
            // The caller assigns this before calling copyPropertyValuesFromReference, which reads
            // it repeatedly.
            get
            {
                CRevProductElement elementForModification;
                elementForModification = m_referenceInstance;
                return (CRevProductElement)elementForModification;
            }
            set
            {
                m_referenceInstance = value;
            }
        }

        /// <summary>	<para>Gets or sets the given end connector offset.</para> </summary>
        /// <value>	<para>The given offset.</para> </value>
        public double givenOffset
        {
            // Plain stored value; nothing in this class computes or validates it.
            get
            {
                double offset;
                offset = m_givenOffset;
                return (double)offset;
            }
            set
            {
                m_givenOffset = value;
            }
        }

        /// <summary>	<para>Gets or sets the given end connector face offset.</para> </summary>
        /// <value>	<para>The given face offset.</para> </value>
        public double givenFaceOffset
        {
            get
            {
                double faceOffset;
                faceOffset = m_givenFaceOffset;
                return (double)faceOffset;
            }
            set
            {
                m_givenFaceOffset = value;
            }
        }

        /// <summary>	<para>Gets or sets the given collar length.</para> </summary>
        /// <value>	<para>The given collar length.</para> </value>
        public double givenCollarLength
        {
            get
            {
                double collarLength;
                collarLength = m_givenCollarLength;
                return (double)collarLength;
            }
            set
            {
                m_givenCollarLength = value;
            }
        }

        /// <summary>	<para>Applies to element.</para> </summary>
        /// <param name="element">	<para>The element.</para> </param>
        /// <returns>	<para>true if it succeeds, false if it fails.</para> </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool applyToElement(Autodesk.Revit.DB.Element element)
        {
            // Writes every connection and every eligible installation property onto the given
            // element and reports whether all of them succeeded.
            CRevProductPropertyBase cRevProductPropertyBase;
            bool allApplied;
            byte b;
            bool result;
            CRevProductPropertyGroup cRevProductPropertyGroup;
            CRevProductConnection cConnection = null;
            cRevProductPropertyGroup = null;
            cRevProductPropertyBase = null;
            // A null element throws before any connection or property is touched.
            if (element is null)
            {
                throw new ArgumentNullException("element");
            }
            // Starts true, so with no connections and no property groups the method returns true.
            allApplied = true;
            IEnumerator<CRevProductConnection> enumerator = connections.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    cConnection = enumerator.Current;
                    // The non-short-circuit &= means every connection is still applied after one
                    // fails; only the combined result records the failure.
                    allApplied &= cConnection.applyToElement(element);
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    ((IDisposable)enumerator).Dispose();
                }
            }
            // installationPropertyGroups is walked group by group, and each group's properties are
            // walked in list order.
            IEnumerator<CRevProductPropertyGroup> enumerator2 = installationPropertyGroups.GetEnumerator();
            try
            {
                bool applied;
                while (enumerator2.MoveNext())
                {
                    cRevProductPropertyGroup = enumerator2.Current;
                    IEnumerator<CRevProductPropertyBase> enumerator3 = cRevProductPropertyGroup.properties.GetEnumerator();
                    try
                    {
                        while (enumerator3.MoveNext())
                        {
                            cRevProductPropertyBase = enumerator3.Current;
                            // Skips UI-only properties and any property whose updateMode is
                            // neither Always nor the zero value of PropertyUpdateMode.
                            if (cRevProductPropertyBase.isUIPropertyOnly || (cRevProductPropertyBase.updateMode != PropertyUpdateMode.Always && cRevProductPropertyBase.updateMode != 0))
                            {
                                continue;
                            }
                            applied = cRevProductPropertyBase.applyToElement(element);
                            allApplied &= applied;
                            // A linked reference property is applied only after its main property
                            // succeeded, and its own result does not affect allApplied.
                            if (applied)
                            {
                                if (cRevProductPropertyBase.referenceProperty is not null)
                                {
                                    // b is only a flag for whether a reference property exists.
                                    b = 1;
                                }
                                else
                                {
                                    b = 0;
                                }
                                if (b != 0)
                                {
                                    cRevProductPropertyBase.referenceProperty.applyToElement(element);
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (enumerator3 != null)
                        {
                            ((IDisposable)enumerator3).Dispose();
                        }
                    }
                }
            }
            finally
            {
                if (enumerator2 != null)
                {
                    ((IDisposable)enumerator2).Dispose();
                }
            }
            // The result is the AND of every connection and applied property result; a single
            // false from any of them makes it false.
            GC.KeepAlive(this);
            result = allApplied;
            return result;
        }

        /// <summary>	<para>Is there connection offset available.</para> </summary>
        /// <value>	<para>true if connection offset available, false
        /// if not.</para> </value>
        public virtual bool isConnectionOffsetAvailable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Stays false when there is no dummy element.
                bool result = false;
                if ((bool)m_dummyElement)
                {
                    // An electrical element with exactly one end connector offers the offset
                    // unless it has an adjustable suspension length. In every other case the
                    // offset is available when exactly one non-electrical end connector remains.
                    // Example: an element with one duct and one electrical connector has two end
                    // connectors, skips the first branch, and leaves one after excluding the
                    // electrical domain, so the result is true.
                    if (m_dummyElement.isElectrical() && m_dummyElement.endConnectors.size == 1)
                    {
                        result = !m_dummyElement.hasAdjustableSuspensionLength;
                    }
                    else if (m_dummyElement.endConnectors.connectorsExcludingDomain(Autodesk.Revit.DB.Domain.DomainElectrical).size == 1)
                    {
                        result = true;
                    }
                }
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// when product is fitting placement, then this is true when user checks box row collar 
        /// at the row <para/>
        /// in "install product properties" 
        /// </summary>
        /// <value></value>
        public virtual bool isTopOffsetEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;
                // Plain flag; the setter stores the value without any checks.
                result = m_topOffsetEnabled;
                return result;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_topOffsetEnabled = value;
            }
        }
        /// <summary>
        /// when product is fitting placement, then this is true when user checks box Lock column 
        /// at the row <para/>
        /// in "install product properties" 
        /// </summary>
        /// <value></value>
        public virtual bool isTopOffsetCollarLockingEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;
                // Plain flag; the setter stores the value without any checks.
                result = m_topOffsetCollarLockingEnabled;
                return result;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_topOffsetCollarLockingEnabled = value;
            }
        }
        /// <summary>
        /// when product is fitting placement, then this is true when user checks box bottom collar 
        /// at the row <para/>
        /// in "install product properties" 
        /// </summary>
        /// <value></value>
        public virtual bool isBottomOffsetEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;
                // Plain flag; the setter stores the value without any checks.
                result = m_bottomOffsetEnabled;
                return result;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_bottomOffsetEnabled = value;
            }
        }

        /// <summary>	<para>Gets or sets a value indicating whether the installation
        /// offset is enabled.</para> </summary>
        /// <value>	<para>true if installation offset enabled, false if not.</para></value>
        public virtual bool isInstallationOffsetEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;
                // Plain flag; the setter stores the value without any checks.
                result = m_installationOffsetEnabled;
                return result;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_installationOffsetEnabled = value;
            }
        }

        /// <summary>
        /// Placement type is "in shaft" on fitting or containment manager <para/>
        /// in "install product properties" 
        /// This is true when user checks "Set collar length manually"<para/>
        /// </summary>
        /// <value></value>
        public virtual bool isCollarLengthEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;
                // Plain flag; the setter stores the value without any checks.
                result = m_isCollarLengthEnabled;
                return result;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_isCollarLengthEnabled = value;
            }
        }

        /// <summary>	<para>Is this an electrical device.</para> </summary>
        /// <value>	<para>true if electrical device, false if not.</para> </value>
        public virtual bool isElectricalDevice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;
                // True when the product is in either the electrical or the data discipline; the
                // dummy element is not consulted.
                if (m_product.isElectricalDiscipline() || m_product.isDataDiscipline())
                {
                    GC.KeepAlive(this);
                    result = true;
                }
                else
                {
                    result = false;
                }
                return result;
            }
        }

        /// <summary>	<para>Sets the product installation offset.</para> </summary>
        /// <value>	<para>The product installation offset.</para> </value>
        public virtual double productInstallationOffset
        {
            // The offset last entered for this family in the session; 0 before any.
            get
            {
                double offset;
                // Reads with TryGetValue, so a family never set returns 0.0 without adding an
                // entry to the map.
                return sm_previousOffsets != null && sm_previousOffsets.TryGetValue(m_product.familyName, out offset) ? offset : 0.0;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The map is created lazily on the first write, which is why the getter also has
                // to handle null.
                if (sm_previousOffsets is null)
                {
                    sm_previousOffsets = new Dictionary<string, double>();
                }
                // Keyed by family name, so every manager whose product shares a family sees and
                // overwrites the same value; the latest write wins.
                sm_previousOffsets[m_product.familyName] = value;
                GC.KeepAlive(this);
            }
        }

        /// <summary>	<para>Gets or sets the product installation face offset.</para></summary>
        /// <value>	<para>The product installation face offset.</para> </value>
        public virtual double productInstallationFaceOffset
        {
            get
            {
                // Reads the shared static value, so a value set through any manager is seen by all
                // others; it is 50.0 until the first set.
                double num;
                num = sm_previousFaceOffset;
                return (double)num;
            }
            set
            {
                sm_previousFaceOffset = value;
            }
        }

        /// <summary>	<para>Gets the offset provider.</para> </summary>
        /// <value>	<para>The offset provider.</para> </value>
        public virtual unsafe CRevProductOffsetProvider offsetProvider
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Lazily creates, seeds and caches the offset provider. A failed init leaves the
                // cache empty, so the property returns null and callers must handle that, as
                // copyPropertyValuesFromReference does with ?. and null checks.
                CRevProductProperty<double> heightProperty;
                CRevProductOffsetProvider provider;
                CRevProductPropertyBase property = null;
                heightProperty = null;
                // After the first successful creation the cached provider is returned without
                // re-seeding.
                if (m_offsetProvider is not null)
                {
                    provider = (CRevProductOffsetProvider)m_offsetProvider;
                }
                else
                {
                    // The provider needs the dummy element; a product without a family symbol
                    // makes this getter throw InvalidOperationException instead of returning null.
                    if (m_dummyElement is null)
                    {
                        throw new InvalidOperationException("Temporary instance is null");
                    }
                    // A missing source project also throws, before any provider object is created.
                    if (m_product.sourceProject is null)
                    {
                        throw new InvalidOperationException("Source project not initialized");
                    }
                    // init receives the source project, the dummy element and the captured level,
                    // which may be null when the active view had no generating level.
                    m_offsetProvider = new CRevProductOffsetProvider();
                    if (!m_offsetProvider.init(m_product.sourceProject, m_dummyElement, m_level))
                    {
                        m_offsetProvider = null;
                    }
                    // For part type 508 the provider is seeded with the height from installation
                    // property 1036, but only when that property exists and holds a double. When
                    // init has failed, no height is seeded.
                    if (m_offsetProvider is not null && m_dummyElement.PartTypeQpd == 508)
                    {
                        property = propertyById(1036);
                        heightProperty = property as CRevProductProperty<double>;
                        if (heightProperty is not null)
                        {
                            // refreshOffsetProvider checks the part type again and writes the
                            // height into the provider that has just been confirmed non-null.
                            refreshOffsetProvider(heightProperty.value);
                        }
                    }
                    GC.KeepAlive(this);
                    provider = (CRevProductOffsetProvider)m_offsetProvider;
                }
                return (CRevProductOffsetProvider)provider;
            }
        }

        /// <summary>	<para>Is this an adjustable suspension.</para> </summary>
        /// <value>	<para>true if adjustable suspension, false if not.</para></value>
        public virtual bool isAdjustableSuspension
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;
                // False when there is no dummy element, otherwise the dummy element's own
                // adjustable suspension flag decides.
                if ((bool)m_dummyElement && m_dummyElement.hasAdjustableSuspensionLength)
                {
                    GC.KeepAlive(this);
                    result = true;
                }
                else
                {
                    result = false;
                }
                return result;
            }
        }

        /// <summary>	<para>Is the given temp difference parameter exists.</para></summary>
        /// <value>	<para>true if given temporary diff parameter exists, false if not.</para></value>
        public bool givenTempDiffParamExists
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;
                // The heating shared parameter is checked first, and either parameter on its own
                // is enough to return true.
                if (m_dummyElement.Parameters.paramExists(CSharedParamId.Heating_Medium_Temp_Diff))
                {
                    GC.KeepAlive(this);
                    result = true;
                }
                else if (m_dummyElement.Parameters.paramExists(CSharedParamId.Cooling_Medium_Temp_Diff))
                {
                    GC.KeepAlive(this);
                    result = true;
                }
                else
                {
                    result = false;
                }
                return result;
            }
        }

        /// <summary>	<para>Fetches the installation properties.</para> </summary>
        /// <returns>	<para>The installation properties.</para> </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CRevProductPropertyGroup> fetchInstallationProperties()
        {
            // Builds a fresh list on every call and does not store it in
            // m_installationPropertyGroups.
            CRevProductTagProperty annotation;
            List<CRevProductPropertyGroup> cRevProductPropertyGroup;
            CRevProductPropertyGroup cRevProductPropertyGroup2;
            CRevProductPropertyGroup cRevProductPropertyGroup3;
            CRevDocument cRevDocument = null;
            cRevProductPropertyGroup = null;
            cRevProductPropertyGroup3 = null;
            cRevProductPropertyGroup2 = null;
            annotation = null;
            // CRevDocument is the wrapper this code uses for document-level settings such as
            // tagOnPlacement and the open worksets.
            cRevDocument = CRevDocument.get(m_document);
            cRevProductPropertyGroup = new List<CRevProductPropertyGroup>();
            // The identity group is null when worksets cannot be read, and is then simply left out
            // of the list.
            cRevProductPropertyGroup3 = fetchIdentityProperties();
            if (cRevProductPropertyGroup3 is not null)
            {
                cRevProductPropertyGroup.Add(cRevProductPropertyGroup3);
            }
            // The annotation group always holds exactly one tag property, whose default is 1 when
            // the document's tagOnPlacement is set and 0 otherwise.
            cRevProductPropertyGroup2 = new CRevProductPropertyGroup(CRevProductPropertyGroupType.Annotation);
            annotation = new CRevProductTagProperty(CRevString.localStr(63353, "Tag On Placement"));
            annotation.setDefaultValue(cRevDocument.tagOnPlacement ? 1 : 0);
            // Not UI-only, so applyToElement writes it. Project-specific, so
            // copyParameterPropertyValues never overwrites it from a reference instance.
            annotation.isUIPropertyOnly = false;
            annotation.isProjectSpecific = true;
            annotation.alwaysRestoreFromMemory = true;
            cRevProductPropertyGroup2.add(annotation);
            cRevProductPropertyGroup.Add(cRevProductPropertyGroup2);
            // Product-specific groups are appended after the identity and annotation groups.
            cRevProductPropertyGroup.AddRange(m_product.installationProperties(cRevDocument));
            // Sort orders the groups by their own comparison, so the groups added first need not
            // stay first in the returned list.
            cRevProductPropertyGroup.Sort();
            GC.KeepAlive(this);
            return cRevProductPropertyGroup;
        }

        /// <summary>	<para>Fetches the identity properties.</para> </summary>
        /// <returns>	<para>The identity properties.</para> </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CRevProductPropertyGroup fetchIdentityProperties()
        {
            // Builds the Identity group, which holds one workset choice listing the open user
            // worksets.
            Workset workset;
            CRevProductParameterProperty<int> worksetInput;
            List<CRevInputSimpleListProperty> cRevInputSimpleListProperty;
            CRevProductPropertyGroup identityGroup;
            WorksetId defaultWorksetId;
            CRevProductPropertyGroup result;
            CRevInputSimpleListProperty cRevInputSimpleListProperty2;
            string empty;
            List<Workset> userWorksets;
            CRevDocument cRevDocument = null;
            userWorksets = null;
            defaultWorksetId = null;
            identityGroup = null;
            worksetInput = null;
            cRevInputSimpleListProperty = null;
            workset = null;
            empty = null;
            cRevInputSimpleListProperty2 = null;
            cRevDocument = CRevDocument.get(m_document);
            userWorksets = new List<Workset>();
            defaultWorksetId = null;
            // When the document wrapper reports failure the method returns null, and
            // fetchInstallationProperties leaves the identity group out.
            if (!cRevDocument.getOpenUserWorksets(ref userWorksets, ref defaultWorksetId))
            {
                GC.KeepAlive(this);
                result = null;
            }
            else
            {
                identityGroup = new CRevProductPropertyGroup(CRevProductPropertyGroupType.Identity);
                // Bound to the element's built-in workset parameter, with the workset id as its
                // integer value.
                worksetInput = new CRevProductParameterProperty<int>(CRevString.localStr(65026, "Workset"), BuiltInParameter.ELEM_PARTITION_PARAM);
                // Project-specific because workset ids belong to this document, so
                // copyParameterPropertyValues does not copy them from a reference.
                worksetInput.defaultValuePreferred = true;
                worksetInput.isProjectSpecific = true;
                cRevInputSimpleListProperty = new List<CRevInputSimpleListProperty>();
                // A default is set only when one was reported; otherwise the property keeps its
                // own default.
                if (defaultWorksetId is not null)
                {
                    worksetInput.setDefaultValue(defaultWorksetId.IntegerValue);
                }
                IEnumerator<Workset> enumerator = userWorksets.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        workset = enumerator.Current;
                        string worksetName;
                        // An owned workset shows its owner in parentheses. Example: name "Ducts"
                        // with owner "A" becomes "Ducts (A)", while an unowned one shows just
                        // "Ducts".
                        if (string.IsNullOrEmpty(workset.Owner))
                        {
                            worksetName = workset.Name;
                        }
                        else
                        {
                            worksetName = string.Format("{0} ({1})", workset.Name, workset.Owner);
                        }
                        empty = worksetName;
                        // Each list entry pairs the display text with the workset's integer id
                        // widened to long.
                        cRevInputSimpleListProperty2 = new CRevInputSimpleListProperty(empty, (long)workset.Id.IntegerValue);
                        cRevInputSimpleListProperty.Add(cRevInputSimpleListProperty2);
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        ((IDisposable)enumerator).Dispose();
                    }
                }
                // The entries are sorted by their own comparison before they become the property's
                // choices.
                cRevInputSimpleListProperty.Sort();
                worksetInput.inputValues = cRevInputSimpleListProperty;
                identityGroup.add(worksetInput);
                GC.KeepAlive(this);
                result = identityGroup;
            }
            return (CRevProductPropertyGroup)result;
        }

        /// <summary>	<para>Initialises the instance data of product.</para></summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void initInstanceDataOfProduct()
        {
            // A no-op when there is no dummy element, for example when the product has no family
            // symbol.
            if (m_dummyElement is null)
            {
                return;
            }
            m_product.initInstanceData(m_dummyElement);
            GC.KeepAlive(this);
        }

        /// <summary>	<para>Copies the property values from reference.</para></summary>
        /// <returns>	<para>true if it succeeds, false if it fails.</para> </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        public bool copyPropertyValuesFromReference()
        {
            // Pulls elevation, collar, face offset, parameter values, system defaults, flows and
            // pressure drops from referenceInstance into the product, the offset provider, the
            // property groups and the connections.
            CRevProductConnection cConnection;
            CRevConnector rConnector;
            CRevConnector cRevConnector;
            CRevMappedConnectorProperty cRevMappedConnectorProperty;
            double connectorFlow;
            CRevConnector connector;
            CRevRadiator cRevRadiator;
            CRevDocument cRevDocument;
            CRevProductPropertyGroup cRevProductPropertyGroup = null;
            cRevDocument = null;
            cConnection = null;
            rConnector = null;
            cRevMappedConnectorProperty = null;
            cRevConnector = null;
            cRevRadiator = null;
            connector = null;
            byte b;
            byte b2;
            byte b3;
            byte b4;
            double value = default(double);
            bool result;
            double coldFlowValue;
            int returnPosition = default(int);
            int supplyPosition = default(int);
            double faceOffset;
            double offset = default(double);
            // Returns false only when no reference is set; otherwise it returns true however many
            // individual reads fail.
            if (referenceInstance is null)
            {
                result = false;
            }
            else
            {
                // Revit returns the elevation in internal feet, and it is stored in millimetres;
                // for example, 3.0 feet becomes 914.4 mm.
                if (referenceInstance.getElevation(ref offset))
                {
                    m_product.offset = UnitUtils.ConvertFromInternalUnits(offset, UnitTypeId.Millimeters);
                }
                // Both the "Collar_Length" parameter and the shared CollarHeight parameter feed
                // the collar length. When both exist the second call wins, because it runs last.
                if (referenceInstance.Parameters.tryGetValue("Collar_Length", out value, UnitTypeId.Millimeters))
                {
                    // Reading offsetProvider may create the provider here and may throw when there
                    // is no dummy element; ?. covers a failed init.
                    offsetProvider?.updateCollarLength(value);
                }
                if (referenceInstance.Parameters.tryGetValue(CSharedParamId.CollarHeight, out value, UnitTypeId.Millimeters))
                {
                    offsetProvider?.updateCollarLength(value);
                }
                // The face offset is read only for products that allow it, and is written only
                // when a provider exists.
                if (product.isFaceOffsetAllowed)
                {
                    faceOffset = 0.0;
                    if (referenceInstance.Parameters.tryGetValue(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, out faceOffset, UnitTypeId.Millimeters) && offsetProvider is not null)
                    {
                        offsetProvider.offsetFace = faceOffset;
                    }
                }
                // Each group is marked as reference-based before its parameter properties take
                // their defaults from the reference.
                IEnumerator<CRevProductPropertyGroup> enumerator = installationPropertyGroups.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        cRevProductPropertyGroup = enumerator.Current;
                        cRevProductPropertyGroup.isReferenceInstance = true;
                        List<CRevProductPropertyBase> nextProperty = cRevProductPropertyGroup.properties;
                        copyParameterPropertyValues(ref nextProperty);
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        ((IDisposable)enumerator).Dispose();
                    }
                }
                // The document wrapper is needed for domesticWaterStandard, which decides whether
                // hot and cold flows are treated separately.
                cRevDocument = CRevDocument.get(m_document);
                IEnumerator<CRevProductConnection> enumerator2 = connections.GetEnumerator();
                try
                {
                    while (enumerator2.MoveNext())
                    {
                        cConnection = enumerator2.Current;
                        rConnector = null;
                        // Connectors are matched by the connection's own connector id on the
                        // reference's end connectors.
                        rConnector = referenceInstance.endConnectors.connectorById(cConnection.connectorId);
                        if ((bool)rConnector)
                        {
                            // The reference connector's system and system type become this
                            // connection's defaults only when the connector has a system.
                            if ((bool)rConnector.system)
                            {
                                cConnection.system.defaultSystemId = rConnector.system.Id64;
                                cConnection.system.defaultSystemTypeId = rConnector.system.mepSystemType.Id.GetValue();
                            }
                            cRevMappedConnectorProperty = cConnection.flow;
                            // Under domestic water standard 15, classification 19 routes the flow
                            // into hotFlow and 20 routes it into coldFlow; every other case uses
                            // flow.
                            if (cRevDocument.domesticWaterStandard == 15)
                            {
                                if (rConnector.systemClassification() == 19)
                                {
                                    cRevMappedConnectorProperty = cConnection.hotFlow;
                                }
                                else if (rConnector.systemClassification() == 20)
                                {
                                    cRevMappedConnectorProperty = cConnection.coldFlow;
                                }
                            }
                            if (cRevMappedConnectorProperty is not null)
                            {
                                b4 = 1;
                            }
                            else
                            {
                                b4 = 0;
                            }
                            // Nothing is written when the chosen flow property is missing or has
                            // no default unit.
                            if (b4 != 0 && cRevMappedConnectorProperty.unit.defaultUnit is not null)
                            {
                                connectorFlow = UnitUtils.ConvertFromInternalUnits(rConnector.connector.AssignedFlow, cRevMappedConnectorProperty.unit.defaultUnit);
                                // Combined connections scale the flow by their count plus one.
                                // Example: a converted flow of 0.2 with two combined connections
                                // becomes 0.2 × 3 = 0.6.
                                if (cConnection.combinedConnections.Count != 0)
                                {
                                    connectorFlow *= cConnection.combinedConnections.Count + 1;
                                }
                                cRevMappedConnectorProperty.value = connectorFlow;
                            }
                        }
                        // A paired connection has a second connector, looked up by
                        // connectorIdPair.
                        if (cConnection.isPaired)
                        {
                            cRevConnector = null;
                            cRevConnector = referenceInstance.endConnectors.connectorById(cConnection.connectorIdPair);
                            // When the reference has this parameter, the product is cast directly
                            // to CRevRadiator, and the cast throws for any other product type.
                            if (referenceInstance.Parameters.paramExists("Supply_connector_position"))
                            {
                                cRevRadiator = (CRevRadiator)m_product;
                                if (referenceInstance.Parameters.tryGetValue("Supply_connector_position", out supplyPosition))
                                {
                                    // The position is shifted by 300 and narrowed to short; a
                                    // supply position of 2 becomes inlet id 302.
                                    cRevRadiator.inletConnectionId = (short)(supplyPosition + 300);
                                }
                                if (referenceInstance.Parameters.tryGetValue("Return_connector_position", out returnPosition))
                                {
                                    cRevRadiator.outletConnectionId = (short)(returnPosition + 300);
                                }
                            }
                            if ((bool)cRevConnector)
                            {
                                if ((bool)cRevConnector.system)
                                {
                                    cConnection.systemPair.defaultSystemId = cRevConnector.system.Id64;
                                    cConnection.systemPair.defaultSystemTypeId = cRevConnector.system.mepSystemType.Id.GetValue();
                                }
                                // The paired connector supplies the cold flow only under standard
                                // 15, when coldFlow exists and the connector's classification is
                                // 20.
                                if (cRevDocument.domesticWaterStandard == 15 && cConnection.coldFlow is not null && cRevConnector.systemClassification() == 20)
                                {
                                    coldFlowValue = UnitUtils.ConvertFromInternalUnits(cRevConnector.connector.AssignedFlow, cConnection.coldFlow.unit.defaultUnit);
                                    cConnection.coldFlow.value = coldFlowValue;
                                }
                            }
                        }
                        // The pressure drop uses its own connector id, which may differ from the
                        // connection's main connector.
                        if (cConnection.mappedPressureDrop is not null)
                        {
                            connector = referenceInstance.endConnectors.connectorById(cConnection.mappedPressureDrop.connectorId);
                            if ((bool)connector && cConnection.mappedPressureDrop.unit.defaultUnit is not null)
                            {
                                cConnection.mappedPressureDrop.value = UnitUtils.ConvertFromInternalUnits(connector.connector.AssignedPressureDrop, cConnection.mappedPressureDrop.unit.defaultUnit);
                            }
                        }
                        List<CRevProductPropertyBase> nextProperty2 = cConnection.parameterProperties;
                        // The connection's parameter properties take their defaults from the
                        // reference by the same rules as the property groups.
                        copyParameterPropertyValues(ref nextProperty2);
                        if (cConnection.roomTemp is not null)
                        {
                            b3 = 1;
                        }
                        else
                        {
                            b3 = 0;
                        }
                        // A room temperature below -273.0, whether read from the reference or left
                        // from before, is replaced with 21.0.
                        if (b3 != 0 && cConnection.roomTemp.value < -273.0)
                        {
                            cConnection.roomTemp.value = 21.0;
                        }
                        if (cConnection.boostFlow is not null)
                        {
                            b2 = 1;
                        }
                        else
                        {
                            b2 = 0;
                        }
                        // Because && binds tighter than ||, boostFlow is set to flow when
                        // isVavDevice is absent or holds 0.0. Example: isVavDevice at 1.0 leaves
                        // boostFlow unchanged.
                        if (b2 != 0)
                        {
                            if (cConnection.isVavDevice is not null)
                            {
                                b = 1;
                            }
                            else
                            {
                                b = 0;
                            }
                            if (b != 0 && cConnection.isVavDevice.value == 0.0 || cConnection.isVavDevice is null)
                            {
                                cConnection.boostFlow.value = cConnection.flow.value;
                            }
                        }
                    }
                }
                finally
                {
                    if (enumerator2 != null)
                    {
                        ((IDisposable)enumerator2).Dispose();
                    }
                }
                GC.KeepAlive(this);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Copy all of not-project-specific-property values from reference instance <para/>
        /// to dummy element of mobile product
        /// </summary>
        /// <param name="paramProps"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void copyParameterPropertyValues(ref List<CRevProductPropertyBase> paramProps)
        {
            // Property values from the reference become defaults through setDefaultValue; the
            // current values are not set here.
            CRevProductPropertyBase cRevProductPropertyBase = null;
            CRevProductParameterProperty<string> cRevProductParameterProperty;
            CRevProductParameterProperty<long> longProperty;
            CRevProductParameterProperty<int> intProperty;
            CRevProductParameterProperty<double> paramProp;
            CRevProductDirectionProperty cRevProductDirectionProperty = null;
            paramProp = null;
            intProperty = null;
            longProperty = null;
            cRevProductParameterProperty = null;
            string stringValue = null;
            long value = default(long);
            int value2 = default(int);
            double value3 = default(double);
            short value4 = default(short);
            IEnumerator<CRevProductPropertyBase> enumerator = paramProps.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    cRevProductPropertyBase = enumerator.Current;
                    // Null entries and project-specific properties, such as the workset and the
                    // tag-on-placement choice, are skipped.
                    if (cRevProductPropertyBase is not null && !cRevProductPropertyBase.isProjectSpecific)
                    {
                        // The type tests run in order: direction, double, int, long, then string.
                        // The first match handles the property and moves on, and any other
                        // property type is ignored.
                        cRevProductDirectionProperty = cRevProductPropertyBase as CRevProductDirectionProperty;
                        if (cRevProductDirectionProperty is not null)
                        {
                            // The default changes only when readValueFrom reports success, so a
                            // missing reference parameter keeps the existing default.
                            if (cRevProductDirectionProperty.readValueFrom(referenceInstance, ref value4))
                            {
                                cRevProductDirectionProperty.setDefaultValue(value4);
                            }
                            continue;
                        }
                        paramProp = cRevProductPropertyBase as CRevProductParameterProperty<double>;
                        if (paramProp is not null)
                        {
                            if (paramProp.readValueFrom(referenceInstance, ref value3))
                            {
                                paramProp.setDefaultValue(value3);
                            }
                            continue;
                        }
                        intProperty = cRevProductPropertyBase as CRevProductParameterProperty<int>;
                        if (intProperty is not null)
                        {
                            if (intProperty.readValueFrom(referenceInstance, ref value2))
                            {
                                intProperty.setDefaultValue(value2);
                            }
                            continue;
                        }
                        longProperty = cRevProductPropertyBase as CRevProductParameterProperty<long>;
                        if (longProperty is not null)
                        {
                            if (longProperty.readValueFrom(referenceInstance, ref value))
                            {
                                longProperty.setDefaultValue(value);
                            }
                            continue;
                        }
                        cRevProductParameterProperty = cRevProductPropertyBase as CRevProductParameterProperty<string>;
                        if (cRevProductParameterProperty is not null)
                        {
                            // Reset for each string property so that a value read for an earlier
                            // property cannot carry over.
                            stringValue = null;
                            if (cRevProductParameterProperty.readValueFrom(referenceInstance, ref stringValue))
                            {
                                cRevProductParameterProperty.setDefaultValue(stringValue);
                            }
                        }
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    ((IDisposable)enumerator).Dispose();
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>	<para>Finds an installation property by its identifier.</para> </summary>
        /// <param name="lousyId">	<para>The identifier.</para> </param>
        /// <returns>	<para>The property, or null if not found.</para> </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CRevProductPropertyBase propertyById(int lousyId)
        {
            // Linear search across groups in list order and then across each group's properties;
            // the first match wins, so later duplicates of an id are never returned.
            CRevProductPropertyBase result;
            IEnumerator<CRevProductPropertyBase> enumerator2;
            result = null;
            CRevProductPropertyGroup cRevProductPropertyGroup;
            // Going through installationPropertyGroups means a search may trigger whatever that
            // member does to supply the groups.
            IEnumerator<CRevProductPropertyGroup> enumerator = installationPropertyGroups.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    cRevProductPropertyGroup = enumerator.Current;
                    enumerator2 = cRevProductPropertyGroup.properties.GetEnumerator();
                    try
                    {
                        while (enumerator2.MoveNext())
                        {
                            result = enumerator2.Current;
                            if (result.lousyId == lousyId)
                            {
                                GC.KeepAlive(this);
                                return result;
                            }
                        }
                    }
                    finally
                    {
                        if (enumerator2 != null)
                        {
                            ((IDisposable)enumerator2).Dispose();
                        }
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    ((IDisposable)enumerator).Dispose();
                }
            }
            // Returned when no property in any group has the requested id, including when there
            // are no groups.
            return null;
        }

        /// <summary>	<para>Refresh offset provider.</para> </summary>
        /// <param name="newH">	<para>The new h.</para> </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void refreshOffsetProvider(double newH)
        {
            // Only part type 508 takes a height; for any other type the call does nothing. The
            // field is used directly, so no provider is created here.
            if (m_dummyElement.PartTypeQpd == 508)
            {
                m_offsetProvider.updateHeight(newH);
            }
            GC.KeepAlive(this);
        }

        /// <summary>	<para>Refreshes the dummy element on demand.</para></summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void refreshDummyElementOnDemand()
        {
            CRevTransaction transaction;
            CRevDocument cRevDocument = null;
            transaction = null;
            // Nothing happens without a dummy element; the dummy is rebuilt only when it reports
            // itself invalid after refreshOnDemand.
            if ((bool)m_dummyElement)
            {
                m_dummyElement.refreshOnDemand();
                if (!m_dummyElement.isValid)
                {
                    cRevDocument = CRevDocument.get(m_document);
                    // Placing a new instance changes the document, so a temporary transaction is
                    // opened when none is active; inside a caller's transaction the dummy is
                    // created directly.
                    if (cRevDocument.activeTransaction is null)
                    {
                        CRevTransaction cRevTransaction = new CRevTransaction(m_document, "tmp");
                        bool committed = false;
                        try
                        {
                            transaction = cRevTransaction;
                            transaction.Start();
                            createDummyElement();
                            transaction.Commit();
                            committed = true;
                        }
                        finally
                        {
                            // On an exception from Start, creation or Commit, the transaction is
                            // disposed here before the exception propagates. On success it is
                            // disposed once, after the try block.
                            if (!committed)
                            {
                                ((IDisposable)transaction)?.Dispose();
                            }
                        }
                        ((IDisposable)transaction)?.Dispose();
                    }
                    else
                    {
                        createDummyElement();
                    }
                }
            }
        }

        /// <summary>	<para>Product property after check.</para> </summary>
        public void propertyAfterCheck()
        {
            // flag is always true, so the comparison below just tests whether isColdWaterOnly is
            // true.
            bool flag = true;
            CRevProductPropertyGroup waterGroup;
            CRevProductPropertyBase flushValveProperty;
            string flushValveTitle;
            CRevProductPropertyBase property;
            CRevProductPropertyGroup group;
            bool coldWaterOnly;
            CRevProductConnection cRevProductConnection = null;
            flushValveProperty = null;
            waterGroup = null;
            group = null;
            property = null;
            flushValveTitle = null;
            // Only water closets are adjusted; all other part classes return unchanged.
            if (m_product.classification.partClassId == partClassId.WaterCloset)
            {
                coldWaterOnly = false;
                // coldWaterOnly becomes true only when there is exactly one connection and that
                // connection is cold-water-only.
                if (connections.Count == 1)
                {
                    IEnumerator<CRevProductConnection> enumerator = connections.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            cRevProductConnection = enumerator.Current;
                            if (cRevProductConnection.isColdWaterOnly == flag)
                            {
                                coldWaterOnly = true;
                            }
                        }
                    }
                    finally
                    {
                        if (enumerator != null)
                        {
                            ((IDisposable)enumerator).Dispose();
                        }
                    }
                }
                // Every other water closet loses its "Flush Valve" property from the first Water
                // group.
                if (!coldWaterOnly)
                {
                    flushValveProperty = null;
                    waterGroup = null;
                    IEnumerator<CRevProductPropertyGroup> enumerator2 = m_installationPropertyGroups.GetEnumerator();
                    try
                    {
                        while (enumerator2.MoveNext())
                        {
                            group = enumerator2.Current;
                            // Only the first group of type Water is used; any later Water groups
                            // are ignored.
                            if (group.groupType == (int)CRevProductPropertyGroupType.Water)
                            {
                                waterGroup = group;
                                break;
                            }
                        }
                    }
                    finally
                    {
                        if (enumerator2 != null)
                        {
                            ((IDisposable)enumerator2).Dispose();
                        }
                    }
                    if (waterGroup is not null)
                    {
                        IEnumerator<CRevProductPropertyBase> enumerator3 = waterGroup.properties.GetEnumerator();
                        try
                        {
                            while (enumerator3.MoveNext())
                            {
                                property = enumerator3.Current;
                                flushValveTitle = null;
                                // The match is on the localized title, so it relies on the
                                // property having been titled through the same localized string.
                                flushValveTitle = CRevString.localStr(46539, "Flush Valve");
                                if (property.title.Equals(flushValveTitle))
                                {
                                    flushValveProperty = property;
                                    break;
                                }
                            }
                        }
                        finally
                        {
                            if (enumerator3 != null)
                            {
                                ((IDisposable)enumerator3).Dispose();
                            }
                        }
                    }
                    if (waterGroup is not null && flushValveProperty is not null)
                    {
                        // The removal happens after the enumeration has finished, so the list is
                        // not changed while it is being iterated.
                        waterGroup.properties.Remove(flushValveProperty);
                    }
                }
            }
            GC.KeepAlive(this);
        }
        /// <summary>	<para>Creates the dummy element.</para> </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void createDummyElement()
        {
            byte b;
            byte b2;
            double elevation;
            FamilyInstance familyInstance = null;
            // Without a family symbol nothing is placed, and m_dummyElement keeps its current
            // value.
            if (m_product.familySymbol is null)
            {
                GC.KeepAlive(this);
                return;
            }
            elevation = 0.0;
            // Elevation and level come from the active view's generating level when there is one;
            // otherwise the elevation is 0.0 and m_level is left unchanged.
            if (m_document.ActiveView is not null)
            {
                b2 = 1;
            }
            else
            {
                b2 = 0;
            }
            if (b2 != 0)
            {
                if (m_document.ActiveView.GenLevel is not null)
                {
                    b = 1;
                }
                else
                {
                    b = 0;
                }
                if (b != 0)
                {
                    // The instance is placed a small fixed gap above the level's project
                    // elevation.
                    double levelGap = 0.00656;
                    elevation = m_document.ActiveView.GenLevel.ProjectElevation + levelGap;
                    m_level = m_document.ActiveView.GenLevel;
                }
            }
            // The instance is placed at x = -1000 and y = -1000 in internal units, with the active
            // view passed along, inside the current transaction.
            familyInstance = m_document.NewFamilyInstance(new XYZ(-1000.0, -1000.0, elevation), m_product.familySymbol, m_document.ActiveView, StructuralType.NonStructural);
            // Regenerating lets the new instance's parameters and connectors be read through the
            // wrapper straight away.
            m_document.Regenerate();
            // Any earlier wrapper held in the field is replaced by the new one.
            m_dummyElement = new CRevElement(familyInstance);
        }

        /// <summary>	<para>Releases resources.</para> </summary>
        /// <param name="disposing">	<para>true to remove the dummy element.</para> </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Only the disposing path removes the dummy element, and deleting it needs an open
            // transaction, as placing it did.
            if (disposing)
            {
                removeDummyElement();
            }
        }

        /// <summary>	<para>Releases resources.</para> </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Removes the dummy element, then tells the runtime that no finalizer call is needed
            // for this instance.
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
