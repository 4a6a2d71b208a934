using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
	public partial class CRevCircuitNumber
	{
		/// <summary>
		/// The prefixes, suffixes and running number mode (0 = no running number) of the named
		/// numbering rule; false for an unknown rule.
		/// </summary>
		public static bool getNumberingRuleData(Document document, string ruleName, ref List<string> prefixes, ref List<string> suffixes, ref int runningNumberMode)
		{
			string[] rulePrefixes;
			string[] ruleSuffixes;
			int mode;
			if (!NativeMethods.circuitNumberingRule(ruleName, out rulePrefixes, out ruleSuffixes, out mode))
				return false;
			prefixes = new List<string>(rulePrefixes);
			suffixes = new List<string>(ruleSuffixes);
			runningNumberMode = mode;
			return true;
		}

		/// <summary>
		/// Gives the circuit number of the rule at the given prefix, suffix and running number
		/// (prefix + running number + suffix), and moves them on to the next number. A rule with
		/// running numbers counts the running number up; a rule without goes through the suffixes,
		/// then the prefixes, and sets the running number to -1. False for an unknown rule or when
		/// the rule has no number left.
		/// </summary>
		public static bool getCircuitNumber(Document document, string ruleName, ref string number, ref int prefixIndex, ref int suffixIndex, ref int runningNumber)
		{
			List<string> prefixes = new List<string>();
			List<string> suffixes = new List<string>();
			int runningNumberMode = 0;
			if (!getNumberingRuleData(document, ruleName, ref prefixes, ref suffixes, ref runningNumberMode))
				return false;

			if (prefixes.Count == 0)
				prefixes.Add(string.Empty);
			if (suffixes.Count == 0)
				suffixes.Add(string.Empty);
			if (prefixIndex < 0 || prefixIndex >= prefixes.Count || suffixIndex < 0 || suffixIndex >= suffixes.Count)
				return false;

			if (runningNumberMode != 0)
			{
				if (runningNumber < 1)
					runningNumber = 1;
				number = prefixes[prefixIndex] + runningNumber + suffixes[suffixIndex];
				runningNumber++;
				return true;
			}

			number = prefixes[prefixIndex] + suffixes[suffixIndex];
			runningNumber = -1;
			suffixIndex++;
			if (suffixIndex >= suffixes.Count)
			{
				suffixIndex = 0;
				prefixIndex++;
			}
			return true;
		}
	}
}
