/*
 * Each link error code is a distinct bit, so codes can be OR-ed together.
 */
namespace Welvidor.BelviLix.Common.Element
{
    public enum LinkErrorCodes
    {
        ERROR_MESSAGE = 0x0001,
        QUESTION_MESSAGE = 0x0002,
        ProjectIdConflict = 0x0004,
        ProjectNameInconsistency = 0x0008,
    }
}
