/*
 * Wraps another environment demand and forwards the ignorable and silent-mode flags to it, so a
 * subclass can add behaviour around checkDemand while the flags still live on the wrapped object.
 * The wrapped demand is fixed at construction and must not be null.
 */
using System;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Base class for decorator classes.
    /// </summary>
    public abstract class CRevDemandDecorator : CRevIgnorableDemand
    {
        protected Welvidor.BelviLix.Interfaces.IRevEnvironmentDemand m_decorable;

        public CRevDemandDecorator(Welvidor.BelviLix.Interfaces.IRevEnvironmentDemand decorable)
        {
            if (decorable == null)
                throw new ArgumentNullException("decorable");

            m_decorable = decorable;
        }

        public override bool canBeIgnored
        {
            get
            {
                // A read returns false when the wrapped demand does not derive from
                // CRevIgnorableDemand, but a write throws. Setting the flag on such a wrapper
                // therefore never fails silently.
                CRevIgnorableDemand decorable = m_decorable as CRevIgnorableDemand;
                if (decorable == null) return false;

                return decorable.canBeIgnored;
            }
            set
            {
                CRevIgnorableDemand decorable = m_decorable as CRevIgnorableDemand;
                if (decorable == null)
                    throw new InvalidOperationException("Decorated demand is not CRevIgnorableDemand");

                decorable.canBeIgnored = value;
            }
        }

        public override bool useSilentMode
        {
            get
            {
                // This follows the same pattern as canBeIgnored: a wrapped demand without
                // silent-mode support reads as false and rejects writes.
                CRevSilentModeDemand decorable = m_decorable as CRevSilentModeDemand;
                if (decorable == null) return false;

                return decorable.useSilentMode;
            }
            set
            {
                CRevSilentModeDemand decorable = m_decorable as CRevSilentModeDemand;
                if (decorable == null)
                    throw new InvalidOperationException("Decorated demand is not CRevSilentModeDemand");

                decorable.useSilentMode = value;
            }
        }

        public Type decorableType
        {
            // Reports the runtime type of the wrapped demand, not of the decorator, so callers can
            // tell what kind of demand is inside.
            get { return m_decorable.GetType(); }
        }
    }
}
