using Welvidor.BelviLix.BCF;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
  public partial class CRevCommentComparer : IComparer<CBcfComment>
  {
  }
}
