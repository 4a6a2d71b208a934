/*
 * Helper types for marshalling strings. context_node_wchar copies a managed string into unmanaged
 * UTF-16 memory with Marshal.StringToHGlobalUni, writes that pointer into the caller's Char* slot,
 * and frees the memory on Dispose. context_node_char passes its pointer to Module1.bbej on
 * Dispose. marshal_context keeps a linked list of objects and disposes each IDisposable entry when
 * it is disposed. A pointer handed out by a node is usable only until that node is disposed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace msclr.interop
{
    internal class context_node_base
    {
        public context_node_base()
        {
        }

        public static Boolean _Needs_Context = true;
    }

    internal class context_node_char : context_node_base, IDisposable
    {
        private unsafe SByte* _ptr;

        private void disposeManaged()
        {
            releaseNative();
        }

        private unsafe void releaseNative()
        {
            // GC.KeepAlive keeps the node reachable until the native call has returned.
            Module1.bbej( (void*)_ptr );
            GC.KeepAlive( this );
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs( UnmanagedType.U1 )] Boolean disposing)
        {
            if( disposing )
            {
                disposeManaged();
            }
            else
            {
                releaseNative();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Called after the native memory is released, so no finalizer pass is needed
            // afterwards.
            GC.SuppressFinalize( this );
            GC.KeepAlive( this );
        }
    }

    internal class context_node_wchar : context_node_base, IDisposable
    {
        private IntPtr _ip;

        public unsafe context_node_wchar(Char** _to_object, String _from_object)
        {
            // For a null string this returns IntPtr.Zero, so the caller's slot gets a null pointer
            // and releaseNative later has nothing to free.
            IntPtr hGlobal = Marshal.StringToHGlobalUni(_from_object);
            // The handle is stored before the pointer is handed out, so the node owns the memory
            // the caller points at.
            _ip = hGlobal;
            *_to_object = (Char*)_ip.ToPointer();

            GC.KeepAlive( this );
        }

        private void disposeManaged()
        {
            releaseNative();
        }

        private void releaseNative()
        {
            // Guards against a double free by skipping a zero handle; _ip is reset after freeing.
            if( _ip != IntPtr.Zero )
            {
                Marshal.FreeHGlobal( _ip );
                _ip = IntPtr.Zero;
            }

            GC.KeepAlive( this );
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs( UnmanagedType.U1 )] Boolean disposing)
        {
            if( disposing )
            {
                disposeManaged();
            }
            else
            {
                releaseNative();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize( this );
            GC.KeepAlive( this );
        }
    }

    internal class marshal_context : IDisposable
    {
        internal LinkedList<Object> _clean_up_list;

        public marshal_context()
        {
            LinkedList<Object> list = new LinkedList<Object>();
            _clean_up_list = list;
        }

        private void cleanUp()
        {
            Object node = null;
            // Entries are disposed in list order, and entries that are not IDisposable, such as
            // EmptyNode or EmptyTag objects, are skipped.
            foreach (var item in _clean_up_list) {
                node = item;
                var ptr = node as IDisposable;
                if (ptr != null)
                {
                    ptr.Dispose();
                }
            }
            GC.KeepAlive( this );
        }

        protected virtual void Dispose([MarshalAs( UnmanagedType.U1 )] Boolean disposing)
        {
            // With disposing false nothing is released here; list entries are released only
            // through an explicit Dispose.
            if( disposing )
            {
                cleanUp();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize( this );
            GC.KeepAlive( this );
        }

        public class EmptyNode
        {
            public EmptyNode()
            { }
        }

        public class EmptyTag
        {
            public EmptyTag()
            { }
        }
    }
}
