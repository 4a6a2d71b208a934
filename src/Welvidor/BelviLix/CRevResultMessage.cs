/*
 * Carries one result message: text, numeric code, severity and optional referenced objects, plus
 * helpers to search those references and print the message. The constructors differ in which
 * reference fields they fill: the list overload fills only references, the single-object overload
 * fills both, and the others leave references null. findReferences and ToString both cope with
 * null reference fields. The severity labels come from CRevString.localStr, with English
 * fallbacks.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI;

namespace Welvidor.BelviLix
{
    public class CRevResultMessage
    {
        public enum ResultType :int
        {
            Info = 0,
            Warning = 1,
            Error = 2
        }
        /// <summary>
        /// Copies the caller's items into a new list, so later changes to refObj do not alter this
        /// message. reference stays null here, so findReferences searches only the list.
        /// </summary>
        public CRevResultMessage(string msg, int msgCode, ResultType res, List<object> refObj)
        {
            message = msg;
            m_code = msgCode;
            resultType = res;
            references = new List<object>();
            references.AddRange(refObj);
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Stores the object both as reference and as the single list entry. findReferences skips
        /// that second copy, so the object is returned once.
        /// </summary>
        public CRevResultMessage(string msg, int msgCode, ResultType res, object refObj)
        {
            message = msg;
            m_code = msgCode;
            resultType = res;
            reference = refObj;
            references = new List<object>();
            references.Add(refObj);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Without references, both reference and references stay null.
        /// </summary>
        public CRevResultMessage(string msg, int msgCode, ResultType res)
        {
            message = msg;
            m_code = msgCode;
            resultType = res;
        }

        /// <summary>
        /// Severity defaults to Info; references stays null, so only reference is ever searched.
        /// </summary>
        public CRevResultMessage(string msg, int msgCode, object refObj)
        {
            message = msg;
            m_code = msgCode;
            resultType = ResultType.Info;
            reference = refObj;
        }
        public CRevResultMessage(string msg, int msgCode)
        {
            message = msg;
            m_code = msgCode;
            resultType = ResultType.Info;
        }

        public string message { get; set; }

        int m_code;
        public int code { get { return m_code; } }

        public ResultType resultType { get; set; }
        public bool isError { get { return resultType == ResultType.Error ? true : false; } }
        public bool isWarning { get { return resultType == ResultType.Warning ? true : false; } }
        public object reference { get; set; }
        public List<object> references { get; set; }

        /// <summary>
        /// A message counts as empty when its text is null or "", whatever its code or references.
        /// </summary>
        public bool isEmpty
        {
            get
            {
                var tmpEmpty = string.IsNullOrEmpty(message);
                GC.KeepAlive(this);
                return tmpEmpty;
            }
        }



        /// <summary>
        /// Returns a fresh Info message with code 0 and empty text on each access, so isEmpty is
        /// true and callers may change it without affecting others.
        /// </summary>
        static public CRevResultMessage empty { get{ return new CRevResultMessage(string.Empty,0, ResultType.Info); } }

        /// <summary>
        /// Collects the references of type T that satisfy predicate: reference first, then each
        /// list entry of type T, skipping any entry that is the very same instance as reference.
        /// Example: with reference A and references [A, B], both passing, the result is [A, B].
        /// Entries of other types are passed over without calling predicate.
        /// </summary>
        public List<T> findReferences<T>(Predicate<T> predicate) where T: class
        {
            const bool SAMEOBJ = true;

            List<T> objects = null;
            T realRef;
            T element;

            objects = new List<T>();

            realRef = reference as T;
            if (realRef != null)
            {
                if (predicate(realRef) == true)
                {
                    objects.Add(realRef);
                }
            }

            // Messages built without a list stop here, after checking only reference.
            if (references == null)
                return objects;

            foreach (var obj in references)
            {
                element = obj as T;
                if (element == null)
                    continue;

                if (ReferenceEquals(realRef, element) == SAMEOBJ)
                    continue;

                if (predicate(element) == true)
                {
                    objects.Add(element);
                }
            }
            GC.KeepAlive(this);
            return objects;
        }

        public override string ToString() //qt2cs: toString to ToString()
        {
            // Starts as "<localized type>: <message>", e.g. "Warning: Pipe too small", before a
            // suffix from reference is added.
            var resultString = string.Format("{0}: {1}", resultTypeAsString(resultType), message);
            Element element = null;
            string tmpStr = null;

            if (reference != null)
            {
                element = reference as Element;
                tmpStr = string.Empty;
                if (element != null)
                {
                    // A deleted or otherwise invalid Element adds no suffix, since its Id is not
                    // read. A valid one adds its numeric id, e.g. "Error: msg (123456)".
                    if (element.IsValidObject == true)
                        tmpStr = Welvidor.RevitAPI.Element.ElemId.GetValue(element.Id).ToString();
                }
                else
                {
                    // A reference that is not an Element uses its own ToString, and an empty
                    // result adds no parentheses.
                    tmpStr = reference.ToString();
                }
                if (string.IsNullOrEmpty(tmpStr) == false)
                {
                    resultString = string.Format("{0} ({1})",resultString,tmpStr);
                }
            }
            GC.KeepAlive(this);
            return resultString;
        }

        /// <summary>
        /// Maps each severity to a localized label with an English fallback. Any value outside the
        /// three defined members, such as (ResultType)5, throws.
        /// </summary>
        public static string resultTypeAsString(ResultType rt)
        {

            string resultTypeStr;
            
            switch (rt)
            {
                case ResultType.Info:
                    resultTypeStr = CRevString.localStr(948, "Info");
                    break;
                case ResultType.Warning:
                    resultTypeStr = CRevString.localStr(946, "Warning");
                    break;
                case ResultType.Error:
                    resultTypeStr = CRevString.localStr(944, "Error");
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Unknown result type");
                    

            }

            return resultTypeStr;
        }

        /// <summary>
        /// A null message counts as not an error.
        /// </summary>
        static public bool isMessageError(CRevResultMessage rmsg)
        {
            if (rmsg != null && rmsg.isError)
                return true;

            return false;
        }

    }

}
