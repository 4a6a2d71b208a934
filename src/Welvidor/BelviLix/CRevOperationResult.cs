using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// A container holding the result messages of an operation.
    /// </summary>
    [System.Reflection.DefaultMember("Item")]
    public class CRevOperationResult : System.Collections.ObjectModel.Collection<CRevResultMessage>
    {
        /// <summary>
        /// Values are ordered from best to worst, so a higher code always means a worse outcome.
        /// </summary>
        public enum OperationResultCode
        {
            Success = 0,
            SuccessWithWarnings,
            Failed
        };

        /// <summary>
        /// Constructor with initial message.
        /// </summary>
        /// <param name="msg">Message added to this CRevOperationResult object's result message list if not null</param>
        public CRevOperationResult(CRevResultMessage msg)
        {
            m_referenceIds = new HashSet<string>();
            totalOperationCount = 0;
            if (msg != null)
            {
                Add(msg);
            }
        }

        /// <summary>
        /// Empty constructor without initial message.
        /// </summary>
        public CRevOperationResult()
        {
            totalOperationCount = 0;
            m_referenceIds = new HashSet<string>();
        }

        /// <summary>
        /// Returns true if the operation succeeded, false if it did not.
        /// </summary>
        public bool isOverallSuccess
        {
            get { return (overAllResult == OperationResultCode.Success); }
        }

        /// <summary>
        /// Get all failed message
        /// </summary>
        public bool allFailed
        {
            // An empty list counts as not all failed, because All would otherwise return true for
            // no messages.
            get { return Count == 0 ? false : this.All(CRevResultMessage.isMessageError); }
        }

        /// <summary>
        /// Returns the worst result type in the result message list.
        /// </summary>
        public OperationResultCode overAllResult
        {
            get
            {
                // With no messages the result stays Success, so an empty result counts as overall
                // success.
                OperationResultCode res = OperationResultCode.Success;

                foreach (CRevResultMessage msg in this)
                {
                    if (msg.isError)
                    {
                        // Any error decides the result at once, even when warnings were seen
                        // earlier in the loop.
                        return OperationResultCode.Failed;
                    }
                    // Don't break the loop, if there are both warnings and errors in results
                    // the result should be counted as errors.
                    if (msg.resultType == CRevResultMessage.ResultType.Warning)
                    {
                        res = OperationResultCode.SuccessWithWarnings;
                    }
                }

                return res;
            }
        }

        /// <summary>
        /// Returns the last result message or null if the message list is empty.
        /// </summary>
        public CRevResultMessage lastResultMessage
        {
            get
            {
                if (Count != 0)
                {
                    // The collection keeps insertion order, so the last item is the most recently
                    // added message.
                    return this[Count - 1];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns or sets total amount of performed operations.
        /// For example if 10 objects were successfully changed and 32 failed the operation then the totalOperationCount is 42.
        /// </summary>
        public int totalOperationCount
        {
            get { return m_operationCount; }
            set { m_operationCount = value; }
        }

        /// <summary>
        /// Adds message to result list.
        /// </summary>
        /// <param name="msg">Message instance added to the list.</param>
        public CRevResultMessage addResultMessage(CRevResultMessage msg)
        {
            Add(msg);

            return msg;
        }

        /// <summary>
        /// Constructs and adds message for result list with given parameters.
        /// </summary>
        /// <param name="msg">Message string added as CRevResultMessage.message for result list item.</param>
        /// <param name="msgCode">Message code added as CRevResultMessage.messageCode for result list item.</param>
        /// <param name="res">ResultType added as CRevResultMessage.resultType for result list item.</param>
        /// <param name="refObjs">Reference objects added as CRevResultMessage.m_refObjs for result list item.</param>
        public CRevResultMessage addResultMessage(string msg, int msgCode, CRevResultMessage.ResultType res, List<object> refObjs)
        {
            Element tmpElem = null;
            object obj = null;

            CRevResultMessage newMsg = new CRevResultMessage( msg, msgCode, res, refObjs );

            Add(newMsg);

            // Only Revit elements are recorded by UniqueId; other reference objects are stored on
            // the message but never take part in containsReferences. A null refObjs list throws
            // here, after the message has already been added.
            foreach (object it in refObjs) 
            {
                obj = it as Autodesk.Revit.DB.Element;
                if (obj != null)
                {
                    tmpElem = (Element)obj;
                    // The HashSet ignores duplicates, so one element referenced by many messages
                    // is stored once.
                    m_referenceIds.Add(tmpElem.UniqueId);
                }
            }

             return newMsg;
        }

        /// <summary>
        /// Constructs and adds message for result list with given parameters.
        /// </summary>
        /// <param name="msg">Message string added as CRevResultMessage.message for result list item.</param>
        /// <param name="msgCode">Message code added as CRevResultMessage.messageCode for result list item.</param>
        /// <param name="res">ResultType added as CRevResultMessage.resultType for result list item.</param>
        /// <param name="refObj">Reference object added as CRevResultMessage.m_refObjs for result list item.</param>
        public CRevResultMessage addResultMessage(string msg, int msgCode, CRevResultMessage.ResultType res, object refObj)
        {
            Element elem = null;
            CRevResultMessage newMsg = null;

            newMsg = new CRevResultMessage( msg, msgCode, res, refObj );

            Add(newMsg);

            // Non-element or null references are still kept on the message, but they add no id to
            // the lookup set.
            elem = refObj as Autodesk.Revit.DB.Element;
            if (elem != null)
            {
                m_referenceIds.Add(elem.UniqueId);
            }

            return newMsg;
        }

        /// <summary>
        /// Constructs and adds message for result list with given parameters.
        /// </summary>
        /// <param name="msg">Message string added as CRevResultMessage.message for result list item.</param>
        /// <param name="msgCode">Message code added as CRevResultMessage.messageCode for result list item.</param>
        /// <param name="res">ResultType added as CRevResultMessage.resultType for result list item.</param>
        public CRevResultMessage addResultMessage(string msg, int msgCode, CRevResultMessage.ResultType res)
        {
            // The cast to object picks the single-reference overload rather than the list
            // overload, which would throw on a null list.
            CRevResultMessage newMsg = addResultMessage(msg, msgCode, res, (object)null);

            return newMsg;
        }

        /// <summary>
        /// Constructs and adds message for result list with given parameters.
        /// </summary>
        /// <param name="msg">Message string added as CRevResultMessage.message for result list item.</param>
        /// <param name="msgCode">Message code added as CRevResultMessage.messageCode for result list item.</param>
        public CRevResultMessage addResultMessage(string msg, int msgCode)
        {
            CRevResultMessage newMsg = addResultMessage(msg, msgCode, CRevResultMessage.ResultType.Info);

            return newMsg;
        }

        /// <summary>
        /// Returns false as soon as a valid element in the list has never been recorded by any
        /// message. Invalid or non-element objects are skipped. An empty list gives false only when
        /// this result also has no messages.
        /// </summary>
        public bool containsReferences(List<object> objects)
        {
            object obj = null;
            Element elem = null;
            int refs;

            foreach (object o in objects)
            {
                obj = o;
                elem = obj as Autodesk.Revit.DB.Element;
                if (elem != null && elem.IsValidObject && !m_referenceIds.Contains(elem.UniqueId))
                {
                   return false;                      
                }
            }

            // The count of matched elements is the same on every pass, because it does not depend
            // on the message. The method returns true if any one message has exactly that many
            // references. Example: three recorded elements match a message with three references.
            foreach (CRevResultMessage resItem in this)
            {
                refs = 0;
                foreach (object o in objects)
                {
                    obj = o;
                    elem = obj as Autodesk.Revit.DB.Element;
                    if (elem != null && elem.IsValidObject && m_referenceIds.Contains(elem.UniqueId))
                    {
                        refs++;
                    }
                }

                if (resItem.references.Count == refs)
                {
                    return true;
                }
            }

            return false;
        }

           /// <summary>
        /// Append the messages to this result list.
        /// </summary>
        /// <param name="messages">Message collection object.</param>
        public void append(IEnumerable<CRevResultMessage> messages)
        {
            if (messages == null)
            {
                throw new ArgumentNullException("messages");
            }

            foreach (CRevResultMessage msg in messages)
            {
                Add(msg);
            }

            // Each appended message counts as one operation. The sequence is enumerated a second
            // time here, so a lazy source is evaluated twice.
            totalOperationCount += messages.Count();
        }

        /// <summary>
        /// Append the result list with all messages to this result list.
        /// </summary>
        /// <param name="res">Result object.</param>
        public void append(CRevOperationResult res)
        {
            if (res == null)
            {
                throw new ArgumentNullException("res");
            }

            foreach (CRevResultMessage msg in res)
            {
                Add(msg);
            }

            // Takes over the other result's own count, not its message count, so the totals stay
            // consistent with what that result reported.
            totalOperationCount += res.totalOperationCount;
        }

        private int m_operationCount;
        private HashSet<string> m_referenceIds; 
    }

    /// <summary>
    /// BelviLix-for-Revit result handler object.
    /// </summary>
    [System.Reflection.DefaultMember("Item")]
    public class CRevResultHandler : CRevOperationResult, Welvidor.BelviLix.Common.Data.Etim.IMessageHandler
    {
    public CRevResultHandler()
    {}


        /// <summary>
        /// Both the WARNING and ERROR codes are mapped. Any other code falls back to Info.
        /// </summary>
        public virtual void AddMessage(int messageId, string msgText, RevitCommonUtils.COperationResult.ResultType resultsType, Element elem)
        {
            CRevResultMessage.ResultType resType = CRevResultMessage.ResultType.Info;
            if (resultsType == RevitCommonUtils.COperationResult.ResultType.WARNING)
            {
                resType = CRevResultMessage.ResultType.Warning;
            }
            else if (resultsType == RevitCommonUtils.COperationResult.ResultType.ERROR)
            {
                resType = CRevResultMessage.ResultType.Error;
            }

            // Passing the element as object adds its UniqueId to the reference set. Without an
            // element, the message is added with no reference.
            if( elem != null )
                addResultMessage(CRevString.localStr(messageId, msgText), messageId, resType, (object)elem);
            else
                addResultMessage(CRevString.localStr(messageId, msgText), messageId, resType );
        }
    }

    /// <summary>
    /// BelviLix-for-Revit EPlan Property container for stroring 
    /// mapping between EPlan property object and Revit_MEP supported object
    /// </summary>
    public class CRevPropertyContainer
    {
        public CRevPropertyContainer()
        {
            m_propertyDict = new Dictionary<string,object>();
        }

        /// <summary>
        /// Return all property Ids
        /// </summary>
        public IList<string> propertyNames
        {
            get
            {
                // Returns a copy of the key set, so callers can change the container while
                // iterating over the names.
                IList<string> propNames = new List<string>(m_propertyDict.Keys);
                return propNames;
            }
        }
         /// <summary>
         /// Return this PropertyDictionary
         /// </summary>
        public IDictionary<string, object> propertyDictionary
        {
            get
            {
                // Returns the live dictionary, so changes made through it go straight into this
                // container.
                return m_propertyDict;
            }
        }
        /// <summary>
        /// Check if has properyt
        /// </summary>
        /// <param name="propertyId"></param>
        public bool hasProperty(string propertyId)
        {
            var localPropertyId = propertyId;
            bool hasProperty = m_propertyDict.ContainsKey(localPropertyId);
            return hasProperty;
        }
        /// <summary>
        /// Return property value for id
        /// throw System.IndexOutOfRangeException if proprty does not exits
        /// 
        /// </summary>
        public object propertyValue(string propertyId)
        {
            if (!hasProperty(propertyId))
            {
                // Throws IndexOutOfRangeException, not KeyNotFoundException. A null id throws from
                // the dictionary lookup first.
                throw new IndexOutOfRangeException();
            }
            object value = m_propertyDict[propertyId];
            return value;
        }
        /// <summary>
        /// Sets property Value to spefcify property Id
        /// 
        /// </summary>
        public void setPropertyValue(string propertyId, object val)
        {
            // Overwrites any existing value. A duplicate id never throws here, unlike
            // Dictionary.Add.
            m_propertyDict[propertyId] = val;
        }

        private Dictionary<string, object> m_propertyDict;
    }
}
