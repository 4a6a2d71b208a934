using System;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Holds the native arrays of imported, project and dataset luminaires, room luminaires and
    /// selected rooms. This object owns all of them and frees them in CleanUp.
    /// </summary>
    public class CRevDialuxImportFetcher : CRevDataFetcher
    {
        unsafe CPrjProductArray*  m_productArray;        // Array to hold luminaries imported by Dialux
        unsafe CPrjProductArray* m_prodInPrjArray;      // Array to hold luminaries existing in current project
        unsafe CPrjProductArray* m_prodInDSetArray;      // Array to hold luminaries existing in current dataset
        unsafe CRoomDeviceArray* m_roomLums;       // Array to hold luminaries in selected room
        unsafe CWszArray* m_selectedRooms;      // Array to hold names of rooms selected to import
        CRevDialuxImportCom m_dialCom;
        Document m_doc;

        /// <summary>
        /// The array stays owned by this fetcher; callers must not free it.
        /// </summary>
        public unsafe CWszArray* selectedRooms          { get { return m_selectedRooms; } }

        public unsafe CRevDialuxImportFetcher(CRevDialuxImportCom com, Document doc) : base(com)
        {
            m_dialCom = com;
            m_doc = doc;
            m_productArray = null;
            m_prodInPrjArray = null;
            m_prodInDSetArray = null;
            m_roomLums = null;
            m_selectedRooms = null;
        }

        /// <summary>
        /// Reads the luminaires, room luminaires and rooms of the connected stf file into the
        /// arrays this fetcher owns; earlier contents are freed first.
        /// </summary>
        public override unsafe bool fetchData()
        {
            if (!initialized && !init())
                return false;
            CleanUp();
            m_productArray = (CPrjProductArray*)Module1.@new((ulong)sizeof(CPrjProductArray));
            m_prodInPrjArray = (CPrjProductArray*)Module1.@new((ulong)sizeof(CPrjProductArray));
            m_prodInDSetArray = (CPrjProductArray*)Module1.@new((ulong)sizeof(CPrjProductArray));
            m_roomLums = (CRoomDeviceArray*)Module1.@new((ulong)sizeof(CRoomDeviceArray));
            m_selectedRooms = (CWszArray*)Module1.@new((ulong)sizeof(CWszArray));
            bool bretValue = Module1.readStf(m_dialCom.stfHandler(), m_productArray, m_roomLums, m_selectedRooms);
            GC.KeepAlive(this);
            return bretValue;
        }

        private unsafe void CleanUp()
        {
            if (m_productArray != null)
            {
                Module1.bbbo(m_productArray, 1U);
                m_productArray = null;
            }
            if (m_prodInPrjArray != null)
            {
                Module1.bbbo(m_prodInPrjArray, 1U);
                m_prodInPrjArray = null;
            }
            if (m_prodInDSetArray != null)
            {
                Module1.bbbo(m_prodInDSetArray, 1U);
                m_prodInDSetArray = null;
            }
            if (m_roomLums != null)
            {
                Module1.bbbp(m_roomLums, 1U);
                m_roomLums = null;
            }
            if (m_selectedRooms != null)
            {
                Module1.bbbq(m_selectedRooms, 1U);
                m_selectedRooms = null;
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Fills the caller's array from the imported luminaires; both arrays must already exist,
        /// and the caller owns its own copy.
        /// </summary>
        unsafe public void getLuminaries(CPrjProductArray* productArray)
        {
            Module1.bfhm(productArray, m_productArray);
            GC.KeepAlive(this);
            return;
        }

        unsafe public void getExistingLuminariesInProject(CPrjProductArray* productArray)
        {
            Module1.bfhm(productArray, m_prodInPrjArray);
            GC.KeepAlive(this);
            return;
        }

        unsafe public void getExistingLuminariesInDataset(CPrjProductArray* productArray)
        {
            Module1.bfhm(productArray, m_prodInDSetArray);
            GC.KeepAlive(this);
            return;
        }

        /// <summary>
        /// Adds every room device whose id matches lumId, where a compare result of 0 means a
        /// match; when there are no room luminaires the caller's array is left untouched.
        /// </summary>
        unsafe public void getRoomLuminaries(CWsz* lumId, CRoomDeviceArray* roomLums)
        {
            if (m_roomLums != null)
            {
                for (int i = 0; i < Module1.bbeh((CObjArray*)m_roomLums); ++i)
                {
                    if (Module1.bblc(Module1.bfex(Module1.bffc(m_roomLums, i)), lumId) == 0)
                    {
                        Module1.bffd(roomLums, Module1.bffc(m_roomLums, i));
                    }
                }
            }
            GC.KeepAlive(this);
            return;
        }

        /// <summary>
        /// Reads room data through the communicator's stf handler, so the communicator must be
        /// connected first.
        /// </summary>
        unsafe public int getRoomListData(CWsz* roomSection,
                                 CWsz* name,
                                 CWsz* desc,
                                 CWsz* mlwp)
        {
            int iretValue = Module1.bffh(m_dialCom.stfHandler(), roomSection, name, desc, mlwp);
            GC.KeepAlive(this);
            return iretValue;
        }

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the 
        // runtime from inside the finalizer and you should not reference 
        // other objects. Only unmanaged resources can be disposed.
        override protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    CleanUp();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
