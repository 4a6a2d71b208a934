/*
 * Traces function calls through a disposable scope object. A constructor fixes the traced name and
 * then calls Init, and Dispose(true) calls Cleanup. The name is either taken as given or built
 * from a MethodBase as "ClassName.MethodName". Built names are cached in a per-thread dictionary,
 * so repeated scopes for the same method reuse one string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;


namespace Welvidor.BelviLix.Interop.Utils
{
    /// <summary>
    /// Print trace function calling
    /// </summary>
    public partial class MTraceFunc : IDisposable
    {
        /// <summary>
        /// Class constructor with method base
        /// </summary>
        public MTraceFunc(MethodBase method)
        {
            m_funcName = GetMethodName(method);
            Init();
        }

        /// <summary>
        /// Class constructor with method name. This should be already fully qualified method name.
        /// </summary>
        public MTraceFunc(string funcName)
        {
            m_funcName = funcName;
            Init();
        }

        #region Private methods

        private string GetMethodName(MethodBase method)
        {
            // A null method gives an empty name, and that name is not cached.
            if (method == null)
            {
                return string.Empty;
            }

            // A [ThreadStatic] field starts as null on each thread, so each thread creates its own
            // dictionary here and no locking is needed.
            if (sm_funcNames == null)
            {
                sm_funcNames = new Dictionary<MethodBase, string>();
            }
            string funcName = null;
            if (sm_funcNames.TryGetValue(method, out funcName) == true && string.IsNullOrEmpty(funcName) == false)
            {
                return funcName;
            }

            funcName = null;

            string className = null;
            // ReflectedType is the type the MethodBase was obtained through, which can differ from
            // the declaring type for inherited members. It can be null for methods that belong to
            // no type.
            Type type = method.ReflectedType;

            if (type != null)
            {
                className = type.Name;
            }
            string methodName = method.Name;

            // Missing parts become "Unknown". For example, a null ReflectedType with method Run
            // gives "Unknown.Run", and method Foo reflected from Bar gives "Bar.Foo".
            var sb = new StringBuilder();
            sb.Append(string.IsNullOrEmpty(className) ? "Unknown" : className);
            sb.Append(".");
            sb.Append(string.IsNullOrEmpty(methodName) ? "Unknown" : methodName);

            funcName = sb.ToString();

            if (string.IsNullOrEmpty(funcName) == false)
            {
                sm_funcNames[method] = funcName;
            }
            return funcName;
        }

        #endregion Private methods

        #region Private data members

        /// <summary>
        /// Function name
        /// </summary>
        private string m_funcName;

        /// <summary>
        /// Stack trace function names
        /// </summary>
        [ThreadStatic]
        private static Dictionary<MethodBase, string> sm_funcNames;

        #endregion Private data members

        #region IDisposable support
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Cleanup();
            }
        }

        /// <summary>
        /// Disposes initializes
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion IDisposable Support
    }
}
