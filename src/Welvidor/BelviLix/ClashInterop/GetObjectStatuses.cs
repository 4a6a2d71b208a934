/*
 * This part of the partial class that implements IGetObjectStatus holds only an empty
 * parameterless constructor.
 */
using BelviLix.Clash.Interop;

namespace Welvidor.BelviLix.ClashInterop
{
  public partial class GetObjectStatuses : IGetObjectStatus
  {
    public GetObjectStatuses()
    {
    }
  }
}
