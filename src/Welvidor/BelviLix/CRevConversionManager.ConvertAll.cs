using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public partial class CRevConversionManager
    {
        /// <summary>
        /// Runs every stored convertable step by step, from its current version up to the last
        /// version it knows; a failing step stops that convertable and its status is kept in the
        /// errors, while the others still run. The convertables' warnings are collected.
        /// </summary>
        public unsafe void convertAll()
        {
            m_errors.Clear();
            m_warnings.Clear();
            foreach (IRevConvertable convertable in m_convertables)
            {
                string lastTarget = null;
                while (convertable.needsConversion())
                {
                    CMrvVersionInfo* current = VersionNative.fromString("0.0");
                    CMrvVersionInfo* to = convertable.get_convertableTo(convertable[current]);
                    NativeModule.deleteVersionInfo(current, 1u);
                    if (to == null)
                        break;
                    // A step that left the version where it was would be offered again.
                    string target = to->majorRevision() + "." + to->minorRevision() + "." + to->baseRevision();
                    if (target == lastTarget)
                    {
                        NativeModule.deleteVersionInfo(to, 1u);
                        break;
                    }
                    lastTarget = target;
                    bool converted = convertable.convertTo(to);
                    NativeModule.deleteVersionInfo(to, 1u);
                    if (!converted)
                    {
                        m_errors.Add(convertable.status);
                        break;
                    }
                }
                if (convertable.warnings != null)
                    m_warnings.AddRange(convertable.warnings);
            }
        }
    }
}
