// Replaces the maker's function trace scope (Welvidor.RevitCommonUtils.Trace.MTraceFunc): logs entry and exit of a method.
using System;
using System.Reflection;

namespace Welvidor.RevitCommonUtils.Trace;

public partial class MTraceFunc : IDisposable
{
	private readonly string name;

	public MTraceFunc(MethodBase method)
	{
		name = method.DeclaringType?.Name + "." + method.Name;
		MTrace.WriteLine(MTrace.Note, "> " + name);
	}

	public void Dispose()
	{
		MTrace.WriteLine(MTrace.Note, "< " + name);
	}
}
