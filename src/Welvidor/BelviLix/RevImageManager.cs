/*
 * Caches rendered symbol images by symbol id so that each symbol is drawn once per cache, with
 * separate dictionaries for symbols, additional symbols and preview images. Both symbol loaders
 * turn the native symbol pointer into an id string and return the cached image on a hit; on a miss
 * they render a 60 by 60 image and store it. reset empties all three caches. A project-bound
 * subclass keeps a project pointer and forwards preview requests with it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Autodesk.Revit.DB;

using Welvidor;


namespace Welvidor.BelviLix
{
    public partial class CRevImageMngr
    {
        private Dictionary<string, Image> m_previewImages = null;
        private Dictionary<string, Image> m_symbolImages = null;
        private Dictionary<string, Image> m_additionalSymbolImages = null;

        /// <summary>
        /// A null pointer returns null without touching the cache; a second call with the same
        /// symbol id returns the same Image object.
        /// </summary>
        public unsafe Image loadSymbolImage(CMcSymbolModel * smb)
        {
            Image img = null;
            string id = null;
            
            if(smb == null)
            {
                return null;
            }
            
            img = null;
            id = new string(NativeInterop.symbolId(smb));
            if(m_symbolImages.ContainsKey(id))
            {
                img = m_symbolImages[id];
            }
            else
            {
                img = CRevUtil.mcsToImage(smb, 60, 60, true, false);
                m_symbolImages.Add(id, img);
            }
            
            GC.KeepAlive(this);
            return img;
        }
        
        /// <summary>
        /// Renders with the same arguments as loadSymbolImage but caches in its own dictionary, so
        /// one symbol can be held in both caches.
        /// </summary>
        public unsafe Image loadAdditionalSymbolImage(CMcSymbolModel * smb)
        {
            Image img = null;
            string id = null;
            
            if(smb == null)
            {
                return null;
            }

            img = null;
            id = new string(NativeInterop.symbolId(smb));
            if(m_additionalSymbolImages.ContainsKey(id))
            {
                img = m_additionalSymbolImages[id];
            }
            else
            {
                img = CRevUtil.mcsToImage(smb, 60, 60, true, false);
                m_additionalSymbolImages.Add(id, img);
            }

            GC.KeepAlive(this);
            return img;
        }

        public void reset()
        {
            m_previewImages.Clear();
            m_symbolImages.Clear();
            m_additionalSymbolImages.Clear();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The constructor is protected, so instances come from derived classes such as
        /// CRevProjectImageManager.
        /// </summary>
        protected CRevImageMngr()
        {
            m_previewImages = new Dictionary<string,Image>();
            m_symbolImages = new Dictionary<string,Image>();
            m_additionalSymbolImages = new Dictionary<string, Image>();
        }

        private static CRevImageMngr m_commonInstance;
    }

    public class CRevProjectImageManager : CRevImageMngr
    {
        /// <summary>
        /// A null project pointer is rejected because every preview request passes it on.
        /// </summary>
        public unsafe CRevProjectImageManager(CMrvProject * prj)
        : base()
        {
            if(prj == null)
            {
                throw new ArgumentNullException("prj");
            }
            
            m_prj = prj;
        }

        public unsafe Image loadPreviewImage(int pcId, string productId, string rfaFilePath, bool isMCProduct, FamilySymbol previewImageSymbol)
        {
            // The integer part-class id is cast to the enum type that the project-based overload
            // takes.
            Image previewImage = loadPreviewImage(m_prj, (CQpd.partClassId)pcId, productId, rfaFilePath, isMCProduct, previewImageSymbol);
            return previewImage;
        }

        private unsafe CMrvProject * m_prj;
    }
}
