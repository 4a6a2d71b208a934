/*
 * Turns an integer index into text, zero-padded to a minimum number of digits when one is set. It
 * also exposes this as a delegate.
 */
using System;

namespace Welvidor.BelviLix.RunningIndex
{
    public class CIndexFormatter
    {
        /// <summary>
        /// Zero or less means no padding.
        /// </summary>
        protected int m_minDigits = 0;

        public string format(int value)
        {
            if (m_minDigits > 0)
            {
                int digits = m_minDigits;
                // For example, with m_minDigits 3, 5 gives "005" and 1234 stays "1234".
                return value.ToString("D" + digits.ToString());
            }

            return value.ToString();

        }

        /// <summary>
        /// Gives the kind of function usable as parameter for String.Format
        /// </summary>
        public Func<int, string> func()
        {
            Func<int, string> funcRet = format;
            return funcRet;
        }

    }
}
