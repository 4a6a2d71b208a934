using Welvidor.BelviLix.Electrical.Ecodial;

namespace Welvidor.BelviLix.Features.Electrical.Utils
{
    /// <summary>
    /// Tells the related property items that a network element's parameter (the source) overrides
    /// its counterparts in the same group with the value named by SourceValueIdentifier.
    /// </summary>
    public class PendingDataOverrideMessage
    {
        public PendingDataOverrideMessage(object sender, EcodialParameter source, EcodialParameterGroup targetGroup)
        {
            Sender = sender;
            Source = source;
            TargetGroup = targetGroup;
        }

        public object Sender { get; private set; }

        public EcodialParameter Source { get; private set; }

        public EcodialParameterGroup TargetGroup { get; private set; }

        public string SourceValueIdentifier { get; set; }
    }
}
