using System;
using System.Runtime.ExceptionServices;

namespace Welvidor.BelviLix.FindAndReplace.Replacers.Radiators
{
    /// <summary>
    /// заменяет радиатор
    /// </summary>
    abstract class CRadiatorReplacer : CReplacer
    {
        /// <summary>
        /// возвращает SIA BelviLix радиатора, либо NULL, если произошла ошибка
        /// </summary>
        /// <param name="elem">элемент Revit</param>
        /// <returns>>изделие BelviLix</returns>
        protected CRevRadiator getProduct(CRevProductElement elem)
        {
            if (elem == null)
                return null;
            if (elem.product == null)
            {
                GC.KeepAlive(this); 
                return null;
            }
            CRevRadiator prod = elem.product as CRevRadiator;
            if (prod == null)
            {
                GC.KeepAlive(this); 
                return null;
            }
            return prod;
        }

        /// <summary>
        /// возвращает BelviLix изделие радиатора, либо NULL, если произошла ошибка 
        /// </summary>
        /// <returns>BelviLix радиатор</returns>
        protected CRevRadiator getProduct()
        {
            return m_product as CRevRadiator;
        }
    }
}
