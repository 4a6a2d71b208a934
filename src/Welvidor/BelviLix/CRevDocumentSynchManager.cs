/*
 * Groups schematic elements and the elements they are linked to by the Revit document each belongs
 * to, then gathers synchronization data for each of them. create builds one manager for the input
 * elements plus one manager for each further document reached through their links. addElement
 * records each element once and takes the manager's document from it. fetchSynchData walks the
 * recorded elements and resolves each link. It records an error entry when the target is missing
 * or the link is invalid, and otherwise collects parameter-map data for the element and for the
 * other symbols grouped with it. symbolGroups and deviceGroups are read on first need and reused,
 * including by fetchGroupData.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    using ParameterMap = BelviLix.Common.Data.Serialization.ParameterMap;

    public partial class CRevDocumentSynchManager
    {
        #region Properties
        
        /// <summary>
        /// The manager for the input elements always comes first in the returned list; each later
        /// manager holds linked elements of one other document. Input elements with an empty link
        /// id are skipped entirely, so input with no linked element yields a single manager with no
        /// elements and a null document.
        /// </summary>
        public static List<CRevDocumentSynchManager> create( List<Element> synchElems )
        {
            List<CRevDocumentSynchManager> synchDocuments = new List<CRevDocumentSynchManager>();
            // First create document where the synch element belongs to.
            CRevDocumentSynchManager synchDoc = new CRevDocumentSynchManager();
            synchDocuments.Add( synchDoc );
            // Then collect all documents where linked elements belongs to.
            Element synchElem = null;
            Element linkedElem = null;
            foreach( Element element in synchElems )
            {
                synchElem = element;
                Welvidor.RevitAPI.Element.ObjectId linkId = CRevSchematicUtils.linkIdFromElement( synchElem );

                if ( linkId.IsEmpty ) continue;
                    // Only linked elements reach here, and all of them go into the first manager
                    // whatever document they belong to.
                    synchDoc.addElement( synchElem );
                // Get element from other document
                linkedElem = CRevSchematicUtils.elementByLinkId( linkId );

                if ( linkedElem != null )
                {
                    bool wasAdded = false;
                    // Linear search by Revit document: a linked element joins the manager that
                    // already holds its document, which can be the first manager when the link
                    // stays inside the same document.
                    foreach( CRevDocumentSynchManager doc in synchDocuments )
                    {
                        if ( doc.document.Equals( linkedElem.Document ))
                        {
                            doc.addElement( linkedElem );
                            wasAdded = true;
                            break;
                        }
                    }
                    if ( !wasAdded )
                    {
                        // A manager is added only for a document not yet in the list, and it is
                        // seeded with this linked element.
                        CRevDocumentSynchManager newDoc = new CRevDocumentSynchManager( linkedElem );
                        synchDocuments.Add( newDoc );
                    }
                }
            }
            return synchDocuments;
        }
        
        /// <summary>
        /// Fills the group lists of synchElem. Symbols come from the symbol group keyed by the
        /// element's own UniqueId and are resolved in its document. Devices come from the device
        /// group keyed by the linked element's UniqueId and are resolved in the linked document.
        /// Nothing happens when the link does not resolve, and each group set is skipped while it
        /// is still null.
        /// </summary>
        public void fetchGroupData( CRevSynchElement synchElem )
        {
            var elementId = CRevSchematicUtils.linkIdFromElement( synchElem.element );
            Element group2dElem = CRevSchematicUtils.elementByLinkId(elementId);
            if ( group2dElem != null )
            {
                if ( symbolGroups != null )
                {
                    Welvidor.BelviLix.Common.Data.Serialization.ElementGroup symbolGroup = symbolGroups.FindGroup( synchElem.element.UniqueId );
                    if ( symbolGroup != null )
                    {
                        foreach ( Welvidor.BelviLix.Common.Data.Serialization.ElementGroupItem refItem in symbolGroup.DeviceList )
                        {
                            Element groupedSymbol = synchElem.element.Document.GetElement( refItem.UniqueId );
                            // A group entry whose UniqueId no longer resolves is dropped without
                            // notice.
                            if ( groupedSymbol != null )
                            {
                                synchElem.groupSymbols.Add( groupedSymbol );
                            }
                        }
                    }
                }
                if ( deviceGroups != null )
                {
                    Welvidor.BelviLix.Common.Data.Serialization.ElementGroup deviceGroup = deviceGroups.FindGroup( group2dElem.UniqueId );
                    if ( deviceGroup != null )
                    {
                        foreach ( Welvidor.BelviLix.Common.Data.Serialization.ElementGroupItem refItem in deviceGroup.DeviceList )
                        {
                            Element groupedDevice = group2dElem.Document.GetElement( refItem.UniqueId );
                            if ( groupedDevice != null )
                            {
                                synchElem.groupDevices.Add( groupedDevice );
                            }
                        }
                        // When the element carries the group device count parameter, a synch entry
                        // is appended holding the number of devices that resolved; for example,
                        // three listed items of which one was deleted give a count of 2.
                        CParameter groupDeviceCountParam = null;
                        // The parameter wrapper is disposed right after the lookup; only the
                        // CParameter it returned is kept.
                        using ( var elemParams = new CElementParameters( synchElem.element ) )
                        {
                            groupDeviceCountParam = elemParams.parameter( CSharedParamId.BelviLixGroupDeviceCount );
                        }
                        if ( groupDeviceCountParam != null )
                        {
                            Parameter parameter = groupDeviceCountParam.parameter;
                            if ( parameter != null )
                            {
                                var parameterReference = Welvidor.BelviLix.Common.Data.Serialization.ParameterReference.FromRevitParameter( parameter );
                                var synchData = new Welvidor.BelviLix.Common.Data.ParameterSynchData( parameterReference, parameter );
                                synchData.HasGroupDeviceCount = true;
                                synchData.GroupDeviceCount = synchElem.groupDevices.Count;
                                synchElem.synchDataList.Add( synchData );
                            }
                        }
                    }
                }
            }
        }
        #endregion Properties

        public CRevDocumentSynchManager()
        {
            result           = new CRevOperationResult();
            synchElementList = new List<CRevSynchElement>();
            m_synchElements  = new List<Element>();
        }

        /// <summary>
        /// Seeds the manager with one element, which also sets its document.
        /// </summary>
        public CRevDocumentSynchManager( Element elem )
        {
            result           = new CRevOperationResult();
            synchElementList = new List<CRevSynchElement>();
            m_synchElements  = new List<Element>();
            addElement( elem );
        }
        
        #region Members
        public ParameterMap parameterMap { get; set; }
        public CRevOperationResult result { get; set; }
        public List<CRevSynchElement> synchElementList { get; set; }
        #endregion Members

        /// <summary>
        /// An element whose UniqueId is already recorded is ignored. Otherwise it is appended and
        /// its document becomes the manager's document, so the last distinct element added decides
        /// the document.
        /// </summary>
        public void addElement( Element elem )
        {
            bool found = false;
            foreach( var element in m_synchElements )
            {
                if ( element.UniqueId == elem.UniqueId )
                    found = true;
            }
            if ( ! found )
            {
                m_synchElements.Add( elem );
                m_document = elem.Document;
            }
        }

        /// <returns>true if fetching succeeded</returns>
        public bool fetchSynchData()
        {
            // Failures are reported per element through errorMsg and isLinkValid rather than
            // through the return value, which stays true.
            bool success = true;
            CRevSynchElement synchElement = null;
            Welvidor.RevitAPI.Element.ObjectId linkId;
            Element synchElem = null;
            Element linkedElement   = null;
            string errMsg = null;

            // Each recorded element gets a fresh CRevSynchElement, and exactly one of the three
            // branches below handles it.
            foreach( var elem in m_synchElements )
            {
                synchElem = elem;
                synchElement = new CRevSynchElement( synchElem );

                linkId = CRevSchematicUtils.linkIdFromElement( synchElem );
                // Get element from other document
                linkedElement = CRevSchematicUtils.elementByLinkId( linkId );

                // Unresolved link: the localized message gets an extra hint when the link names a
                // project, and the project path on a new line when that path can be found.
                if ( linkedElement == null )
                {
                    errMsg = CRevString.localStr( 66018, "Linked element not found." );

                    if ( string.IsNullOrEmpty( linkId.ProjectId ) == false )
                    {
                        errMsg += " ";
                        errMsg += CRevString.localStr( 66042, "Check that following project has been opened:" );

                        string projectPath = CRevSchematicUtils.projectPathByLinkId( synchElem.Document, linkId );
                        if ( string.IsNullOrEmpty( projectPath ) == false )
                        {
                            errMsg += "\n" + projectPath;
                        }
                    }

                    synchElement.errorMsg = errMsg;
                    synchElementList.Add( synchElement );
                }
                else if ( !CRevSchematicUtils.isLinkValid( synchElem, linkedElement ) )
                {
                    // A resolved but invalid link gets an entry with isLinkValid false, so callers
                    // can tell it apart from a missing target.
                    errMsg = CRevString.localStr( 66060, "Link is broken. Element is unlinked." );
                    synchElement.errorMsg = errMsg;
                    synchElement.isLinkValid = false;
                    synchElementList.Add(synchElement);
                }
                else
                {
                    // The element is listed only when fetching its parameter data returns true; it
                    // is passed a group device count of 0.
                    if ( fetchParameterMapData( synchElement, new CRevSynchElement( linkedElement ), 0 ) == success )
                    {
                        synchElementList.Add( synchElement );
                    }
                    // A schema object also brings in the other symbols of its symbol group, each
                    // synchronized against the same linked element.
                    if ( CRevSchematicUtils.isSchemaObject( synchElement.element ) )
                    {
                        // Symbol groups are read from this manager's document and device groups
                        // from the linked element's document. Each set is read only once per
                        // manager and is then reused for later elements.
                        var symbolGroupManager = new CRevSymbolGroupManager( document );
                        if ( symbolGroups == null )
                        {
                            symbolGroups = symbolGroupManager.readGroups();
                        }
                        var groupManager = new CRevDeviceGroupManager( linkedElement.Document );
                        if ( deviceGroups == null )
                        {
                            deviceGroups = groupManager.readGroups();
                        }
                        int groupDeviceCount = 0;
                        // The count starts at 0, is read from the element's device count
                        // parameter, and is passed to the fetch of every grouped symbol.
                        CElementParameters.tryGetValue<int>( synchElement.element, CSharedParamId.BelviLixDeviceCount, ref groupDeviceCount );
                        var symbolGroup = symbolGroups.FindGroup(synchElement.element.UniqueId);
                        if ( symbolGroup != null )
                        {
                            foreach( var refItem in symbolGroup.DeviceList )
                            {
                                Element groupedSymbol = document.GetElement( refItem.UniqueId );
                                byte isGroupedSymbol = groupedSymbol == null ? (byte)0 : (byte)1;
                                // Skips entries that do not resolve and the element itself, which
                                // was already handled above.
                                if ( isGroupedSymbol != 0 && groupedSymbol.UniqueId != synchElem.UniqueId )
                                {
                                    var groupedSynchElement = new CRevSynchElement( groupedSymbol );
                                    groupedSynchElement.isGroupedSymbol = true;
                                    
                                    if ( fetchParameterMapData( groupedSynchElement, new CRevSynchElement( linkedElement ), groupDeviceCount ) == success )
                                    {
                                        synchElementList.Add( groupedSynchElement );
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Document of the most recently added distinct element; null until addElement has run.
        /// </summary>
        public Document document
        {
            get { return m_document; }
        }
        public Welvidor.BelviLix.Common.Data.Serialization.ElementGroups symbolGroups { get; set; }
        public Welvidor.BelviLix.Common.Data.Serialization.ElementGroups deviceGroups { get; set; }
        private List<Element> m_synchElements;
        private Document m_document = null;
        private List<Welvidor.BelviLix.Common.Data.ParameterSynchData> m_synchParameters;
    } // class CRevDocumentSynchManager
} // namespace Welvidor.BelviLix
