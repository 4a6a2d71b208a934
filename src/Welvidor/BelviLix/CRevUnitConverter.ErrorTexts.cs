/*
 * Collects parameter names under message ids in one static dictionary that every converter shares.
 * AddErrorText creates the list for an id on its first text. ClearErrorText drops the whole list
 * for that id.
 */
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    public partial class CRevUnitConverter
    {
        /// <summary>
        /// The parameter names gathered under each message id since it was last cleared.
        /// </summary>
        private static readonly Dictionary<int, List<string>> sm_errorTexts = new Dictionary<int, List<string>>();

        protected static void ClearErrorText(int messageId)
        {
            // Removing an id that has no list does nothing.
            sm_errorTexts.Remove(messageId);
        }

        protected static void AddErrorText(int messageId, string text)
        {
            List<string> texts;
            if (!sm_errorTexts.TryGetValue(messageId, out texts))
            {
                texts = new List<string>();
                sm_errorTexts[messageId] = texts;
            }
            // The same text added twice appears twice in the list.
            texts.Add(text);
        }
    }
}
