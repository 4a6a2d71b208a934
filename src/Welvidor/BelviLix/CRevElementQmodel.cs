/*
 * Wraps a native CQ3dGeometry built from product data stored on a Revit type. The constructor
 * reads qpdHex, converts it into a temporary native buffer, hands the buffer to
 * extractQmodelFromHexdata and frees it. qmodel exposes the raw pointer until Dispose releases it
 * and resets it to null.
 */
using System;

#region Autodesk namespaces

using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.ExtensibleStorage;
using Welvidor.RevitAPI;
using Welvidor.RevitCommonUtils;

#endregion

namespace Welvidor.BelviLix
{
    public partial class CRevElementQmodel : IDisposable
    {
        unsafe CQ3dGeometry* m_qmodel;

        public unsafe CRevElementQmodel(Element element)
        {
            CMagiProductData data = null;
            sbyte* sbyteArr;
            CQbDataConverter dataconv;
            string qpdHex;
            ElementType typ;
            FamilySymbol fsym = null;

            typ = null;
            qpdHex = null;
            dataconv = null;

            m_qmodel = null;
            data = null;

            // FamilySymbol is tested first because it is also an ElementType; in the other order,
            // data would be read from the symbol rather than its Family.
            fsym = element as FamilySymbol;
            if (fsym != null)
            {
                data = new CMagiProductData(fsym.Family);
            }
            else
            {
                typ = element as ElementType;
                if (typ != null)
                {
                    data = new CMagiProductData(typ);
                }
            }

            if (data != null)
            {
                qpdHex = data.qpdHex;

                if (!string.IsNullOrEmpty(qpdHex))
                {
                    dataconv = new CQbDataConverter(qpdHex);
                    // The buffer holds four bytes per converted byte plus one: 10 bytes give a
                    // 41-byte buffer.
                    ulong bufferSize = (ulong)(dataconv.bytes.Count * 4 + 1);
                    sbyteArr = (sbyte*)Module1.malloc(bufferSize);
                    if (sbyteArr != null)
                    {
                        // If the conversion fails, the buffer is freed and m_qmodel stays null.
                        if (!dataconv.getHexInMultibyte(sbyteArr))
                        {
                            Module1.free((void*)sbyteArr);
                            GC.KeepAlive(this);
                            return;
                        }
                        extractQmodelFromHexdata(sbyteArr);
                        // The buffer is freed right after extraction, so the model must not keep
                        // pointers into it.
                        Module1.free((void*)sbyteArr);
                    }
                }
            }
            GC.KeepAlive(this);
        }

        public unsafe CQ3dGeometry* qmodel
        {
            get { return m_qmodel; }
        }

        /// <summary>
        /// Passes the pointer to Module1.baae and then sets m_qmodel to null, so a repeated call,
        /// such as a second Dispose, does nothing.
        /// </summary>
        private unsafe void releaseQmodel()
        {
            if (m_qmodel != null)
            {
                CQ3dGeometry* qmodelPtr = m_qmodel;
                if (qmodelPtr != null)
                {
                    Module1.baae(qmodelPtr, 1u);
                }
                m_qmodel = null;
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Only the disposing path releases the native model; Dispose(false) does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                releaseQmodel();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

    }
}
