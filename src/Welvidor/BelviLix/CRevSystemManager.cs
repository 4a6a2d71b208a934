/*
 * Acts as a single process-wide manager that lists MEP system instances and caches a per-system
 * Qpd value. The instance methods ask familyTreeManager for instances, by type id or by class, and
 * filter them by validity, classification or temporariness. While the manager is null, each list
 * method returns an empty list. Both systemTypeQpd paths share one dictionary keyed by the element
 * id value. init clears the manager, the cache and the flags, so a Qpd value is computed again
 * after it.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Element;
using Diagnostics = System.Diagnostics.Debug;
using Welvidor;
using Environment = System.Environment;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// Mechanical or plumbing system manager.
	/// </summary>
	public class CRevSystemManager
    {
        #region MEMBERS

        /// <summary>
        /// Cache from a system's 64-bit element id value to its Qpd. Created lazily on first use
        /// and discarded by init.
        /// </summary>
        private Dictionary<Int64, Int32> systemTypeQpdDict;
        private Boolean hasPipingSystemAdded = false;
        private Boolean hasMechanicalSystemAdded = false;
        private static CRevSystemManager sm_instance = null;

        private FamilyTreeManager m_familyTreeManager;

        #endregion

        #region ACCESS

        /// <summary>
        /// Creates the instance on first call and returns the same object afterwards. The instance
        /// persists until process end, and init resets its state.
        /// </summary>
        public static CRevSystemManager instance()
        {
            /* Create instance if not exists. */
            if (sm_instance == null)
                sm_instance = new CRevSystemManager();
            CRevSystemManager systemManager = sm_instance;
            return systemManager;
        }

        public FamilyTreeManager familyTreeManager
        {
            get
            {
                FamilyTreeManager PM_ = m_familyTreeManager;
                return PM_;
            }
        }

        #endregion

        #region MEMBER_FUNCTIONS

        /// <summary>
        /// Unlike allSystems, this can drop temporary systems, but only while the option checked
        /// through GlobalFunctions.isOptionEnabled is on.
        /// </summary>
        public List<MEPSystem> systems(ElementId systemTypeId)
        {
            MEPSystem system = null;
            List<MEPSystem> instances;
            List<MEPSystem> systemList = null;
            systemList = new List<MEPSystem>();
            if (familyTreeManager != null)
            {
                instances = familyTreeManager.InstancesByType<MEPSystem>(systemTypeId);
                foreach (var mepSystem in instances)
                {
                    system = mepSystem;
                    if (GlobalFunctions.isOptionEnabled(GlobalFunctions.options(), 1) && CRevSystem.isTemporary(system))
                        continue;
                    systemList.Add(system);
                }
            }
            GC.KeepAlive(this);
            return systemList;
        }

        /// <summary>
        /// Returns the manager's result for the type id unfiltered, or a new empty list when there
        /// is no manager.
        /// </summary>
        public List<MEPSystem> allSystems(ElementId systemTypeId)
        {
            List<MEPSystem> systems = null;
            systems = new List<MEPSystem>();
            if (familyTreeManager != null)
            {
                systems = familyTreeManager.InstancesByType<MEPSystem>(systemTypeId);
            }
            GC.KeepAlive(this);
            return systems;
        }

        /// <summary>
        /// Skips elements that are no longer valid, such as deleted ones. Classification is matched
        /// by enum name, because MechanicalSystem.SystemType and MEPSystemClassification are
        /// different enum types.
        /// </summary>
        public List<MechanicalSystem> allMechanicalSystems(MEPSystemClassification systemClassification)
        {
            MechanicalSystem system = null;
            List<MechanicalSystem> mechanicalSystemList;
            List<MechanicalSystem> mechanicalSystems = null;
            mechanicalSystems = new List<MechanicalSystem>();
            mechanicalSystemList = null;
            system = null;
            if (familyTreeManager != null)
            {
                mechanicalSystemList = familyTreeManager.Instances<MechanicalSystem>();
                if (mechanicalSystemList != null)
                {
                    foreach (var s in mechanicalSystemList)
                    {
                        system = s;
                        if (!system.IsValidObject)
                            continue;
                        if (system.SystemType.ToString() == systemClassification.ToString())
                            mechanicalSystems.Add(system);
                    }
                }
            }
            GC.KeepAlive(this);
            return mechanicalSystems;
        }

        /// <summary>
        /// Same filtering as allMechanicalSystems, applied to piping systems: invalid elements are
        /// skipped and classification is matched by enum name text.
        /// </summary>
        public List<PipingSystem> allPipingSystems(MEPSystemClassification systemClassification)
        {
            PipingSystem system = null;
            List<PipingSystem> pipingSystemList;
            List<PipingSystem> pipingSystems = null;
            pipingSystems = new List<PipingSystem>();
            pipingSystemList = null;
            system = null;
            if (familyTreeManager != null)
            {
                pipingSystemList = familyTreeManager.Instances<PipingSystem>();
                if (pipingSystemList != null)
                {
                    foreach (var s in pipingSystemList)
                    {
                        system = s;
                        if (!system.IsValidObject)
                            continue;
                        if (system.SystemType.ToString() == systemClassification.ToString())
                            pipingSystems.Add(system);
                    }
                }
            }
            GC.KeepAlive(this);
            return pipingSystems;
        }

        /// <summary>
        /// The first call for a system builds a CRevSystem and computes its Qpd, and later calls
        /// return the cached value. The getValuesForCalculation flag therefore affects only that
        /// first computation, and a value cached with false is returned for true.
        /// </summary>
        public unsafe Int32 systemTypeQpd(MEPSystem mepSystem, Boolean getValuesForCalculation)
        {
            Int32 systemTypeQpd = 0;
            CRevSystem system = null;

            if (systemTypeQpdDict == null)
                systemTypeQpdDict = new Dictionary<Int64, Int32>();
            systemTypeQpd = 0;
            if (systemTypeQpdDict.ContainsKey(ElemId.GetValue(mepSystem.Id)))
            {
                systemTypeQpd = systemTypeQpdDict[ElemId.GetValue(mepSystem.Id)];
            }
            else
            {
                system = CRevSystem.create(mepSystem);
                systemTypeQpd = system.getSystemTypeQpd(getValuesForCalculation);
                systemTypeQpdDict.Add(system.Id64, systemTypeQpd);
            }
            GC.KeepAlive(this);
            return systemTypeQpd;
        }

        /// <summary>
        /// Shorthand for the computation with getValuesForCalculation set to false.
        /// </summary>
        public Int32 systemTypeQpd(MEPSystem mepSystem)
        {
            Int32 systemTypeQpd = this.systemTypeQpd(mepSystem, false);
            return systemTypeQpd;
        }

        /// <summary>
        /// Shares the cache with the MEPSystem overloads, so a value stored here is returned there
        /// for the same id and vice versa. On a miss it reads the system's systemTypeQpd property.
        /// </summary>
        public Int32 systemTypeQpd(CRevSystem system)
        {
            if (systemTypeQpdDict == null)
                systemTypeQpdDict = new Dictionary<Int64, Int32>();
            int systemTypeQpd = 0;
            if (systemTypeQpdDict.ContainsKey(system.Id64))
            {
                systemTypeQpd = systemTypeQpdDict[system.Id64];
            }
            else
            {
                systemTypeQpd = system.systemTypeQpd;
                systemTypeQpdDict.Add(system.Id64, systemTypeQpd);
            }
            GC.KeepAlive(this);
            return systemTypeQpd;
        }

        /// <summary>
        /// Must be called to start afresh: it clears the family tree manager, so the list methods
        /// return empty lists until a manager is set again.
        /// </summary>
        public void init()
        {
            m_familyTreeManager = null;
            systemTypeQpdDict = null;
            hasPipingSystemAdded = false;
            hasMechanicalSystemAdded = false;
        }

        /// <summary>
        /// Private so the shared instance can only be obtained through instance().
        /// </summary>
        private CRevSystemManager()
        {
        }

        #endregion
    }
}
