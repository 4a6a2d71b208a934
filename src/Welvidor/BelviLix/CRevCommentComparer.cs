using Welvidor.BelviLix.BCF;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
  public partial class CRevCommentComparer : IComparer<CBcfComment>
  {
    /// <summary>
    /// Oldest comment first; a comment without a date sorts first.
    /// </summary>
    public virtual int Compare( CBcfComment a, CBcfComment b )
    {
      DateTime dateA = a.date is DateTime da ? da.ToUniversalTime() : DateTime.MinValue;
      DateTime dateB = b.date is DateTime db ? db.ToUniversalTime() : DateTime.MinValue;
      return dateA.CompareTo(dateB);
    }
  }
}
