/*
 * Prepares a distribution box's family document for adding connectors. The placed box's length,
 * width and height are written to the family type, and the family is regenerated. The box's
 * axis-aligned planar faces are gathered into m_boxFaces, where updateDuctConnectors finds the
 * face a duct enters. getConnectorFace then picks the face on a new connector holder whose
 * Reference carries the duct connector.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevMEPDistributionPartEditor
    {
        /// <summary>
        /// Writes the placed box's length, width and height to the family document's current
        /// type, so the family geometry has the instance's size.
        /// </summary>
        protected void setInstanceDimensionsToFamilyDocument()
        {
            FamilyManager manager = m_familyDoc.FamilyManager;
            using (Transaction t = new Transaction(m_familyDoc, "Set dimensions"))
            {
                // FamilyManager.Set changes the family document, so it must run inside this
                // transaction.
                t.Start();
                CParamDefs defs = CParamDefs.instance(m_familyDoc.Application);
                setFamilyValue(manager, defs.definition(CSharedParamId.dimensionLength), m_boxLength);
                setFamilyValue(manager, defs.definition(CSharedParamId.dimensionWidth), m_boxWidth);
                setFamilyValue(manager, defs.definition(CSharedParamId.dimensionHeight), m_boxHeight);
                t.Commit();
            }
            // Regenerating rebuilds the geometry with the new size, so faces read afterwards lie
            // where the resized box is.
            m_familyDoc.Regenerate();
        }

        private static void setFamilyValue(FamilyManager manager, CSharedParamDef definition, double value)
        {
            FamilyParameter param = manager.get_Parameter(definition.guid);
            // A parameter the family lacks, or a size of zero or less, leaves the type's current
            // value unchanged.
            if (param != null && value > 0)
                manager.Set(param, value);
        }

        /// <summary>
        /// Collects the planar faces of the box's solids in the family document, keyed by the
        /// direction of their normal (e.g. "+X", "-Z"); the first face of each direction is kept.
        /// </summary>
        protected void getFaceSet()
        {
            // A new dictionary is made on each call, so faces from an earlier read do not remain.
            m_boxFaces = new Dictionary<string, PlanarFace>();
            Options opt = new Options();
            // References are needed because updateDuctConnectors hosts the holder on
            // boxFace.Reference and the connector on connectorFace.Reference.
            opt.ComputeReferences = true;
            opt.DetailLevel = ViewDetailLevel.Fine;
            foreach (GenericForm form in ElementIterGeneric.Elements<GenericForm>(m_familyDoc))
            {
                // Void forms only cut geometry, so only solid forms supply box faces.
                if (!form.IsSolid)
                    continue;
                CurveArray curves = new CurveArray();
                List<Solid> solids = new List<Solid>();
                GeometryUtils.CurvesAndSolidsFromInstance(form.get_Geometry(opt), ref curves, ref solids, true);
                foreach (Solid solid in solids)
                {
                    foreach (Face face in solid.Faces)
                    {
                        PlanarFace planar = face as PlanarFace;
                        // Curved faces, and planar faces not along a family axis (e.g. normal
                        // (0.7, 0.7, 0)), get no key and are skipped.
                        string key = planar == null ? null : directionKey(planar.FaceNormal);
                        // If several solids face the same way, only the first face found for that
                        // direction is kept.
                        if (key != null && !m_boxFaces.ContainsKey(key))
                            m_boxFaces.Add(key, planar);
                    }
                }
            }
        }

        private static string directionKey(XYZ normal)
        {
            if (normal.IsAlmostEqualTo(XYZ.BasisX)) return "+X";
            if (normal.IsAlmostEqualTo(-XYZ.BasisX)) return "-X";
            if (normal.IsAlmostEqualTo(XYZ.BasisY)) return "+Y";
            if (normal.IsAlmostEqualTo(-XYZ.BasisY)) return "-Y";
            if (normal.IsAlmostEqualTo(XYZ.BasisZ)) return "+Z";
            if (normal.IsAlmostEqualTo(-XYZ.BasisZ)) return "-Z";
            return null;
        }

        /// <summary>
        /// The planar face of the connector holder that faces outwards (its normal along
        /// outsideDir) nearest to the connector position; null when the holder has none.
        /// </summary>
        protected PlanarFace getConnectorFace(FamilyInstance holder, XYZ position, XYZ outsideDir)
        {
            Options opt = new Options();
            opt.ComputeReferences = true;
            opt.DetailLevel = ViewDetailLevel.Fine;
            CurveArray curves = new CurveArray();
            List<Solid> solids = new List<Solid>();
            GeometryUtils.CurvesAndSolidsFromInstance(holder.get_Geometry(opt), ref curves, ref solids, true);
            PlanarFace best = null;
            double bestDistance = double.MaxValue;
            foreach (Solid solid in solids)
            {
                foreach (Face face in solid.Faces)
                {
                    PlanarFace planar = face as PlanarFace;
                    // FaceNormal is a unit vector, so outsideDir is normalized first; a longer
                    // vector would never compare equal.
                    if (planar == null || !planar.FaceNormal.IsAlmostEqualTo(outsideDir.Normalize()))
                        continue;
                    // Project gives null when the point does not project onto the face; the
                    // distance to the face origin is then used instead.
                    IntersectionResult projected = planar.Project(position);
                    double distance = projected == null ? planar.Origin.DistanceTo(position) : projected.Distance;
                    // With a strict comparison, two faces at equal distance leave the first one
                    // found as the result.
                    if (distance < bestDistance)
                    {
                        bestDistance = distance;
                        best = planar;
                    }
                }
            }
            // This is null when no face points along outsideDir; the caller then rolls back and
            // returns false.
            return best;
        }
    }
}
