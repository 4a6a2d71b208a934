using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Command
{
    /// <summary>
    /// Runs relayed commands on a document.
    /// </summary>
    public class CommandExecuter
    {
        public static CommandExecuter Instance { get; } = new CommandExecuter();

        private CommandExecuter()
        {
        }

        /// <summary>
        /// Runs the command's job on the document; true when the job succeeded.
        /// </summary>
        public bool ExecuteCommand(RelayCommand command, Document doc)
        {
            return command.Func(doc);
        }
    }
}
