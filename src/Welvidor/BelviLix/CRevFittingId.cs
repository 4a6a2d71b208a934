/*
 * Holds the identity of a fitting request: its document, fitting id, category, part class, part
 * type and curve series, plus a composite string key. The constructor builds the key once by
 * joining the document's hash code, fitting id, part class, part type name and series id with
 * hyphens, so callers can use it as a cache key.
 */
using System;
using Autodesk.Revit.DB;
using CQpd;

namespace Welvidor.BelviLix
{
    public partial class CRevFittingId
    {
        private Document _document;
        private string _fittingId;
        private BuiltInCategory _category;
        private int _partClassId;
        private PartType _partType;
        private int _curveSeriesId;
        private string _key;

        public CRevFittingId(Document doc, string fittingId, BuiltInCategory category, global::CQpd.partClassId pcId, PartType partType, int seriesId)
        {
            document = doc;
            id = fittingId;
            this.category = category;
            // Stores the partClassId enum as its int value.
            this.partClassId = (int)pcId;
            this.partType = partType;
            curveSeriesId = seriesId;
            // Category is not part of the key, and later property changes do not rebuild it. For
            // example, hash 42, id "T1", class 3 and series 7 give "42-T1-3-<part type name>-7".
            this.key = document.GetHashCode().ToString() + "-" + fittingId
                + "-" + this.partClassId.ToString()
                +"-" + this.partType.ToString()
                + "-" + this.curveSeriesId.ToString();

            // Keeps this instance reachable until the constructor finishes.
            GC.KeepAlive(this);
        }

        public Document document
        {
            get { return _document; }
            set { _document = value; }
        }
        
        public string id
        {
            get { return _fittingId; }
            set { _fittingId = value; }
        }

        public BuiltInCategory category
        {
            get { return _category; }
            set { _category = value; }
        }

        public int partClassId
        {
            get { return _partClassId; }
            set { _partClassId = value; }
        }

        public PartType partType
        {
            get { return _partType; }
            set { _partType = value; }
        }

        public int curveSeriesId
        {
            get { return _curveSeriesId; }
            set { _curveSeriesId = value; }
        }

        public string key
        {
            get { return _key; }
            set { _key = value; }
        }
    }
}
