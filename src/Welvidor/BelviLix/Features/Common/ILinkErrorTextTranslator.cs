using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix.Features.Common
{
    /// <summary>
    /// Gives the text that the element link dialogs show for a link error.
    /// </summary>
    public interface ILinkErrorTextTranslator
    {
        string GetErrorText(LinkErrorCodes errorCode);
    }
}
