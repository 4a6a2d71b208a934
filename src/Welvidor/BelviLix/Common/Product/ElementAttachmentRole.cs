/*
 * Names whether an element acts as a host, an attachment, or neither.
 */
namespace Welvidor.BelviLix.Common.Product
{
    public enum ElementAttachmentRole
    {
        None = 0,
        Host = 1,
        Attachment = 2,
    };
}
