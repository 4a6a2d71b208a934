// Stand-in for the native engine's command entry (MrvApplication), where the add-in's commands without a managed implementation live; the native engine can't be had.
using System.Collections.Generic;

internal static partial class MrvApplication
{
    /// <summary>The commands the engine was asked to run, in order (id, -1 for none, and name).</summary>
    internal static List<KeyValuePair<int, string>> RunCommands { get; } = new List<KeyValuePair<int, string>>();

    /// <summary>Runs the engine's command by its id and name; the stand-in has no command user interface, so it records the request.</summary>
    internal static bool RunCommand(int commandId, string commandName)
    {
        RunCommands.Add(new KeyValuePair<int, string>(commandId, commandName));
        return true;
    }
}
