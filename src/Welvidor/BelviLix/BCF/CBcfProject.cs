/*
 * Models a project as an optional info record plus a list of topics. isValid accepts the project
 * only if the info, when present, passes its own check and every topic is non-null and valid, so a
 * project with no info and no topics is valid. findTopic walks the same list in order and returns
 * the first topic whose Guid matches, or null.
 */
using System;
using System.Collections.Generic;
using Welvidor.BelviLix.Common.Utility;

namespace Welvidor.BelviLix.BCF
{
    public class CBcfProject
    {
        protected CBcfProjectInfo m_projectInfo;
        /// <summary>
        /// Created empty in the constructor and handed out as the live list by topics, so callers
        /// add and remove topics on it directly.
        /// </summary>
        protected List<CBcfTopic> m_topics;

        #region Constructor

        public CBcfProject()
        {
            m_projectInfo = null;
            m_topics = new List<CBcfTopic>();
            
        }

        #endregion

        #region Properties
        public CBcfProjectInfo projectInfo
        {
            get
            {
                return (m_projectInfo);
            }
            set
            {
                m_projectInfo = value;
            }
        }

        public IList<CBcfTopic> topics
        {
            get
            {
                return (m_topics);
            }
        }

        #endregion

        #region Methods

        public bool isValid()
        {
            if (projectInfo != null)
            {
                if (!projectInfo.isValid())
                    return (false);
            }

            if (topics != null)
            {
                foreach (CBcfTopic topic in topics)
                {
                    if (topic == null)
                        return (false);

                    if (!topic.isValid())
                        return false;
                }
            }

            return (true);
        }

        public CBcfTopic findTopic(Guid id)
        {
            foreach (CBcfTopic topic in topics)
            {
                if (topic.id.CompareTo(id) == 0)
                    return (topic);
            }

            return (null);
        }

        #endregion
    }
}
