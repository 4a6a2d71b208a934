// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): the shared parameter definitions of a Revit session.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Autodesk.Revit.ApplicationServices;

namespace Welvidor.RevitCommonUtils;

public partial class CParamDefs
{
	private static readonly ConditionalWeakTable<Application, CParamDefs> sm_instances = new ConditionalWeakTable<Application, CParamDefs>();

	private readonly Dictionary<CSharedParamId, CSharedParamDef> m_definitions = new Dictionary<CSharedParamId, CSharedParamDef>();

	private readonly Application m_app;

	private CParamDefs(Application app)
	{
		m_app = app;
	}

	/// <summary>The definitions of the session.</summary>
	public static CParamDefs instance(Application app) => sm_instances.GetValue(app, a => new CParamDefs(a));

	public CSharedParamDef definition(CSharedParamId id)
	{
		if (!m_definitions.TryGetValue(id, out CSharedParamDef def))
			m_definitions[id] = def = new CSharedParamDef(id, m_app);
		return def;
	}

	/// <summary>The definition of a shared parameter GUID, or null for a GUID that is not one of ours.</summary>
	public CSharedParamDef definition(Guid guid)
	{
		CSharedParamId? id = CSharedParamDef.IdOf(guid);
		return id == null ? null : definition(id.Value);
	}
}
