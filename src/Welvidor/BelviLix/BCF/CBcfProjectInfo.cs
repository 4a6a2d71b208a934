/*
 * Holds a project's name, identifier and extension schema link as plain settable values. isValid
 * requires only projectId to be non-null, so name and extensionSchema may stay null in a valid
 * record.
 */
using System;
using Welvidor.BelviLix.Common.Utility;

namespace Welvidor.BelviLix.BCF
{
    public class CBcfProjectInfo
    {
        protected string m_name;
        protected string m_projectId;
        protected Uri m_extensionSchema;

        #region Constructor

        /// <summary>
        /// All three fields start null, which means a freshly constructed record fails isValid
        /// until projectId is assigned.
        /// </summary>
        public CBcfProjectInfo()
        {
            m_name = null;
            m_projectId = null;
            m_extensionSchema = null;
        }

        #endregion
        #region Properties

        /// <summary>
        /// UTF8 string.
        /// </summary>
        public String name
        {
            get
            {
                return (m_name);
            }
            set
            {
                m_name = value;
            }
        }

        public String projectId
        {
            get
            {
                return (m_projectId);
            }

            set
            {
                m_projectId = value;
            }
        }

        /// <summary>
        /// A hyperlink to a document
        /// http://en.wikipedia.org/wiki/Uniform_resource_locator
        /// </summary>
        public Uri extensionSchema
        {
            get
            {
                return (m_extensionSchema);
            }

            set
            {
                m_extensionSchema = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// CBcfProject.isValid calls this when info is attached, so a missing projectId makes the
        /// whole project invalid.
        /// </summary>
        public bool isValid()
        {
            if (projectId == null)
                return (false);
            return (true);
        }

        #endregion
    }
}
