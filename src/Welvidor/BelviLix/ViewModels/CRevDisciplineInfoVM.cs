/*
 * Remembers, per discipline, the part classification the user last chose and, per classification,
 * the product id chosen for it. The discipline itself is not stored here. Every read and write
 * takes an IRevDisciplineVM host and checks its ventilation, piping and electrical flags in that
 * order, so the first true flag picks the slot. activeOrDefaultClassification adds a default part
 * class when nothing was stored. Clone gives a copy whose product map can change without affecting
 * the original.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.BelviLix;
namespace Welvidor.BelviLix.ViewModels
{
/// <summary>
/// Discipline information view model. Holds active part type for each
/// BelviLix discipline (ventilation, piping, electrical) and selected
/// product id for by part class.
/// </summary>
[DefaultMember("Item")]
class CRevDisciplineInfoVM : VMBase, System.ICloneable
{
    public CRevDisciplineInfoVM()
    {
        // Only the product map is created here; the three classification slots stay null until
        // setActiveClassification stores a value.
        m_partTypeProductIds = new Dictionary<CRevProductClassification, string>();
    }

    /// <summary>
    /// Get value for active classification for current discipline.
    /// </summary>
    /// <param name="disciplineHost">Dicipline host view model instance.</param>
    /// <returns>Active classification instance.</returns>
    public CRevProductClassification activeClassification(IRevDisciplineVM disciplineHost)
    {
        if (disciplineHost == null)
        {
            throw new ArgumentNullException("disciplineHost");
        }

        CRevProductClassification ret;
        
        // When several flags are set, ventilation wins over piping and piping over electrical. A
        // slot that was never set is still returned as null.
        if (disciplineHost.ventilationActive)
        {
            ret = m_ventPartClass;
        }
        else if (disciplineHost.pipingActive)
        {
            ret = m_pipePartClass;
        }
        else if (disciplineHost.electricalActive)
        {
            ret = m_elePartClass;
        }
        else
        {
            ret = CRevProductClassification.empty;
        }

        return ret;
    }

    public CRevProductClassification activeOrDefaultClassification(IRevDisciplineVM disciplineHost)
    {
        CRevProductClassification ret = null;
        ret = activeClassification(disciplineHost);
        // A null or empty result falls back to the empty classification, with the part class id
        // chosen by the same flag order: pcV_Device, pcP_Device or pcE_D_Single.
        if (CRevProductClassification.isNullOrEmpty(ret))
        {
            ret = CRevProductClassification.empty;

            if (disciplineHost.ventilationActive)
            {
                ret.partClassId = CQpd.partClassId.pcV_Device;
            }
            else if (disciplineHost.pipingActive)
            {
                ret.partClassId = CQpd.partClassId.pcP_Device;
            }
            else if (disciplineHost.electricalActive)
            {
                ret.partClassId = CQpd.partClassId.pcE_D_Single;
            }
        }

        return ret;
    }

    /// <summary>
    /// Set active classification for current discipline.
    /// </summary>
    /// <param name="disciplineHost">Dicipline host view model instance.</param>
    /// <param name="classification">Active classification instance.</param>
    public void setActiveClassification(IRevDisciplineVM disciplineHost, CRevProductClassification classification)
    {
        if (disciplineHost == null)
        {
            throw new ArgumentNullException("disciplineHost");
        }

        // Null or empty input is ignored, so a stored choice is never cleared this way; with no
        // active discipline nothing is stored.
        if (CRevProductClassification.isNullOrEmpty(classification))
            return;
        
        if (disciplineHost.ventilationActive)
        {
            m_ventPartClass = classification;
        }
        else if (disciplineHost.pipingActive)
        {
            m_pipePartClass = classification;
        }
        else if (disciplineHost.electricalActive)
        {
            m_elePartClass = classification;
        }
    }

    public string productByClassification(CRevProductClassification partType)
    {   
        if (m_partTypeProductIds.ContainsKey(partType))
        {
            return m_partTypeProductIds[partType];
        }

        return String.Empty;
    }

    public void setProductByClassification(CRevProductClassification partType, String prId)
    {
        if (null == partType)
        {
            throw new ArgumentNullException("partType");
        }
        // A null id leaves any existing entry; otherwise the entry is added or overwritten.
        if (null == prId)
        {
            return;
        }
        m_partTypeProductIds[partType] = prId;
    }

    public virtual object Clone()
    {
        CRevDisciplineInfoVM newInfo = null;

        newInfo = new CRevDisciplineInfoVM();
        newInfo.m_elePartClass = this.m_elePartClass;
        newInfo.m_pipePartClass = this.m_pipePartClass;
        newInfo.m_ventPartClass = this.m_ventPartClass;

        // The copied map is a new Dictionary, so later set calls on either object do not show in
        // the other.
        newInfo.m_partTypeProductIds = new Dictionary<CRevProductClassification, string>(m_partTypeProductIds);

        return newInfo;
    }

    private CRevProductClassification m_ventPartClass;
    private CRevProductClassification m_pipePartClass;
    private CRevProductClassification m_elePartClass;
    private Dictionary<CRevProductClassification, String> m_partTypeProductIds;
}
}
