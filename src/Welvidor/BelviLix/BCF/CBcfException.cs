/*
 * Exception type for the BCF code, with the three standard Exception constructor forms.
 */
using System;

namespace Welvidor.BelviLix.BCF
{
  class CBcfException : Exception
  {
    public CBcfException(String message, Exception innerException) : base(message, innerException)
    {
    }
    public CBcfException(String message) : base(message)
    {
    }

    public CBcfException() : base()
    {
    }
  }
}
