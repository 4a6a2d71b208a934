namespace Welvidor.BelviLix
{
    public partial class CRevClassificationMngr
    {
        /// <summary>
        /// Deserializes the part classification data from the XML into the native classification,
        /// where the classification editor and selection read it.
        /// </summary>
        public static unsafe void classificationDeserialization(CWsz* xml, CMrvClassification* classification)
        {
            classification->setXml(xml->ToString());
        }
    }
}
