/*
 * IComparer implementations for sorting BCF topics, each ordering by one field with title as the
 * tie-breaker. The title, status and type comparers use NaturalStringOrderComparer.CompareNatural.
 * The status and type comparers read topicInfo directly, so they need it non-null on both topics.
 * The time comparer tolerates a missing topicInfo or date.
 */
using Welvidor.BelviLix.BCF;
using Welvidor.WPFAPI.Utils;
using System;
using System.Collections.Generic;


namespace Welvidor.BelviLix
{
  public class CRevBcfTopicTitleComparer : IComparer<CBcfTopic>
  {
    public virtual int Compare( CBcfTopic a, CBcfTopic b )
    {
      int ret = NaturalStringOrderComparer.CompareNatural(a.title, b.title);
      GC.KeepAlive(this);
      return ret;
    }
  }

  public class CRevBcfTopicStatusComparer : IComparer<CBcfTopic>
  {
    public virtual int Compare( CBcfTopic a, CBcfTopic b )
    {

      // On equal status the order falls back to title, so topics with the same status keep a
      // stable title order.
      int ret = NaturalStringOrderComparer.CompareNatural(a.topicInfo.topicStatus, b.topicInfo.topicStatus);

      if (ret == 0)
      {
        ret = NaturalStringOrderComparer.CompareNatural(a.title, b.title);
        GC.KeepAlive(this);
        return ret;
      }
      else
      {
        GC.KeepAlive(this);
        return ret;
      }
    }
  }

  public class CRevBcfTopicTypeComparer : IComparer<CBcfTopic>
  {
    public virtual int Compare( CBcfTopic a, CBcfTopic b )
    {
      // Same two-level scheme as the status comparer, using topic type first and then title.
      int ret = NaturalStringOrderComparer.CompareNatural(a.topicInfo.topicType, b.topicInfo.topicType);

      if (ret == 0)
      {
        ret = NaturalStringOrderComparer.CompareNatural(a.title, b.title);
        GC.KeepAlive(this);
        return ret;
      }
      else
      {
        GC.KeepAlive(this);
        return ret;
      }
    }
  }

  public partial class CRevBcfTopicTimeComparer : IComparer<CBcfTopic>
  {
    /// <summary>
    /// Oldest modification first; a topic without a date sorts first, and equal times fall back
    /// to title order.
    /// </summary>
    public virtual int Compare( CBcfTopic a, CBcfTopic b )
    {
      // Both dates are converted to UTC so that values stored as local time and as UTC compare on
      // one clock. A missing date becomes DateTime.MinValue and sorts first.
      DateTime dateA = a.topicInfo?.modifiedDate is DateTime da ? da.ToUniversalTime() : DateTime.MinValue;
      DateTime dateB = b.topicInfo?.modifiedDate is DateTime db ? db.ToUniversalTime() : DateTime.MinValue;
      int ret = dateA.CompareTo(dateB);
      if (ret == 0)
        ret = NaturalStringOrderComparer.CompareNatural(a.title, b.title);
      return ret;
    }
  }
}
