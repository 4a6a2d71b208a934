namespace Welvidor.BelviLix.Interop.Calculation
{
    /// <summary>
    /// Flow through a part: the connector the flow comes in by and the one it leaves by.
    /// </summary>
    public class CurveFlowDirection
    {
        public CurveFlowDirection(int inConnector, int outConnector)
        {
            InConnector = inConnector;
            OutConnector = outConnector;
        }

        public int InConnector { get; }

        public int OutConnector { get; }
    }
}
