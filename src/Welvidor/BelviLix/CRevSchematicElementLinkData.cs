/*
 * Holds the XML form of one link record: which object, in which project, and whether it is linked.
 * The XmlRoot and XmlAttribute markers make XmlSerializer write a SchematicElementLinkData element
 * carrying the three values as the attributes ObjectId, ProjectId and IsLinked. The lower-case
 * property names never appear in the XML, and each property only stores and returns its backing
 * field.
 */
using Welvidor.BelviLix.Common.Data.Serialization;
using System;

//==============================================================================
namespace Welvidor.BelviLix
{
    // Represents XML serialization data for 'single element link'
    //------------------------------------------------------------------------------
    [System.Xml.Serialization.XmlRoot( ElementName = "SchematicElementLinkData" )]
    //==============================================================================
    public class CRevSchematicElementLinkData : SerializeXmlBase
    {
        // id of object to be linked
        private string m_objectId;

        // id of project containing object to be linked
        private string m_projectId;

        // Whether the objects are linked
        private bool m_isLinked;

        //--------------------------------------------------------------------------
        public CRevSchematicElementLinkData()
        //--------------------------------------------------------------------------
        {
            // XmlSerializer builds instances through this parameterless constructor and skips null
            // string attributes, so starting from empty strings keeps both id attributes in the
            // output, and a document lacking one of them reads back as empty rather than null.
            objectId = String.Empty;
            projectId = String.Empty;
            // A missing IsLinked attribute therefore reads back as false.
            isLinked = false;
        }

        //--------------------------------------------------------------------------
        [System.Xml.Serialization.XmlAttribute( AttributeName = "ObjectId" )]
        public string objectId
        //--------------------------------------------------------------------------
        {
            set => m_objectId = value;
            get => m_objectId;
        }       // Method


        //--------------------------------------------------------------------------
        [System.Xml.Serialization.XmlAttribute( AttributeName = "ProjectId" )]
        public string projectId
        //--------------------------------------------------------------------------
        {
            set => m_projectId = value;
            get => m_projectId;
        }       // Method

        //--------------------------------------------------------------------------
        [System.Xml.Serialization.XmlAttribute( AttributeName = "IsLinked" )]
        public bool isLinked
        //--------------------------------------------------------------------------
        {
            set => m_isLinked = value;
            get => m_isLinked;
        }       // Method
    }
}       // Namespace
