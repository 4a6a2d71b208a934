// Stand-in for the native engine's heap and object state: memory the stand-in hands out, and the plain values kept per object.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static unsafe class NativeHeap
{
    private static readonly HashSet<IntPtr> blocks = new HashSet<IntPtr>();
    private static readonly Dictionary<IntPtr, Dictionary<string, object>> state = new Dictionary<IntPtr, Dictionary<string, object>>();

    public static void* Alloc(ulong size)
    {
        IntPtr p = Marshal.AllocHGlobal((IntPtr)(long)Math.Max(size, 8UL));
        byte* b = (byte*)p;
        for (ulong i = 0; i < Math.Max(size, 8UL); i++) b[i] = 0;
        lock (blocks) blocks.Add(p);
        return (void*)p;
    }

    public static T* New<T>() where T : unmanaged => (T*)Alloc((ulong)sizeof(T));

    public static void* Free(void* p)
    {
        IntPtr key = (IntPtr)p;
        lock (blocks)
        {
            state.Remove(key);
            if (!blocks.Remove(key)) return p;
        }
        Marshal.FreeHGlobal(key);
        return p;
    }

    public static T Get<T>(void* p, string key, T fallback = default)
    {
        lock (blocks)
            return state.TryGetValue((IntPtr)p, out var values) && values.TryGetValue(key, out var v) && v is T t ? t : fallback;
    }

    public static void Set<T>(void* p, string key, T value)
    {
        lock (blocks)
        {
            if (!state.TryGetValue((IntPtr)p, out var values)) state[(IntPtr)p] = values = new Dictionary<string, object>();
            values[key] = value;
        }
    }

    public static T* GetPtr<T>(void* p, string key) where T : unmanaged => (T*)Get<IntPtr>(p, key);

    public static void SetPtr(void* p, string key, void* value) => Set(p, key, (IntPtr)value);

    public static char* Chars(string s)
    {
        s ??= string.Empty;
        char* c = (char*)Alloc((ulong)(s.Length + 1) * 2);
        for (int i = 0; i < s.Length; i++) c[i] = s[i];
        return c;
    }
}
