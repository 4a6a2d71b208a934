using System;

namespace Welvidor.BelviLix.Command
{
    /// <summary>
    /// The command's id, read by CExtBaseCommand; inherited, since the loaders carry none.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class CommandIdAttribute : Attribute
    {
        public CommandIdAttribute(CommandId commandId)
        {
            this.commandId = commandId;
        }

        public CommandId commandId { get; }
    }
}
