using System;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Command
{
    /// <summary>
    /// A command of the add-in, relayed to run on a document: its id and the job that carries it
    /// out, which tells whether it succeeded.
    /// </summary>
    public class RelayCommand
    {
        public RelayCommand(Document document, Func<Document, bool> func, CommandId id)
        {
            Document = document;
            Func = func;
            Id = id;
        }

        /// <summary>The document the command was made for.</summary>
        public Document Document { get; }

        public Func<Document, bool> Func { get; }

        public CommandId Id { get; }
    }
}
