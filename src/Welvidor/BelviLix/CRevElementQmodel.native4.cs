namespace Welvidor.BelviLix
{
    public partial class CRevElementQmodel
    {
        /// <summary>
        /// Reads the native model from the hex text; the model stays null when none can be read.
        /// </summary>
        private unsafe void extractQmodelFromHexdata(sbyte* hexData)
        {
            m_qmodel = Module1.readQ3dGeometry(hexData);
        }
    }
}
