using System.Text;

namespace Welvidor.BelviLix.Command.Batch
{
    public static class CommandUtils
    {
        /// <summary>
        /// The command's name for people: with words set apart ("Duct To Union") or as written
        /// ("DuctToUnion").
        /// </summary>
        public static string LocalCommandName(CommandId id, bool separateWords)
        {
            string name = id.ToString("G");
            if (!separateWords)
                return name;

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < name.Length; ++i)
            {
                char c = name[i];
                if (c == '_')
                {
                    sb.Append(' ');
                    continue;
                }
                if (i > 0 && char.IsUpper(c) && name[i - 1] != '_' && !char.IsUpper(name[i - 1]))
                    sb.Append(' ');
                sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
