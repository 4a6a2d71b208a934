namespace Welvidor.BelviLix.Debug
{
    /// <summary>
    /// Class for debugging purposes
    /// </summary>
    public sealed class CRevDebug
    {
        // check whether tracing is enabled
#if !(DEBUG && ENABLE_TRACE)
        [System.Diagnostics.ConditionalAttribute("CONDITION_USED_SO_THAT_THIS_METHOD_IS_NOT_COMPILED")]
#endif
        public static void Assert(bool condition, string message, string detailMessage)
        {
        }

#if !(DEBUG && ENABLE_TRACE)
        [System.Diagnostics.ConditionalAttribute("CONDITION_USED_SO_THAT_THIS_METHOD_IS_NOT_COMPILED")]
#endif //!(enabled(DEBUG) && enabled(ENABLE_TRACE)) 
        public static void Assert(bool condition, string message)
        {
        }

#if !(DEBUG && ENABLE_TRACE)
        [System.Diagnostics.ConditionalAttribute("CONDITION_USED_SO_THAT_THIS_METHOD_IS_NOT_COMPILED")]
#endif //!(enabled(DEBUG) && enabled(ENABLE_TRACE))
        public static void Assert(bool condition)
        {
        }

#if !(DEBUG && ENABLE_TRACE)
        [System.Diagnostics.ConditionalAttribute("CONDITION_USED_SO_THAT_THIS_METHOD_IS_NOT_COMPILED")]
#endif //!(enabled(DEBUG) && enabled(ENABLE_TRACE))     
        public static void Fail(string message, string detailMessage)
        {
        }

#if !(DEBUG && ENABLE_TRACE)
        [System.Diagnostics.ConditionalAttribute("CONDITION_USED_SO_THAT_THIS_METHOD_IS_NOT_COMPILED")]
#endif //!(enabled(DEBUG) && enabled(ENABLE_TRACE))
        public static void Fail(string message)
        {
        }
    }
}
