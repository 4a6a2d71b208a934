// Replaces the maker's trace log (Welvidor.RevitCommonUtils.Trace.MTrace): writes leveled lines to System.Diagnostics.Trace.
namespace Welvidor.RevitCommonUtils.Trace;

public static partial class MTrace
{
	public const int Error = 1;
	public const int Warning = 2;
	public const int Note = 3;

	public static void WriteLine(int level, string text)
	{
		string tag = level == Error ? "Error" : level == Warning ? "Warning" : "Note";
		System.Diagnostics.Trace.WriteLine(tag + ": " + text);
	}
}
