namespace Welvidor.BelviLix.POV.Elements
{
    partial class CSolidElement
    {
        /// <summary>
        /// Base has no grille; elements with one override this.
        /// </summary>
        protected virtual double getGrilleThickness_mm()
        {
            return 0.0;
        }
    }
}
