namespace Welvidor.BelviLix
{
    public partial class CRevElement
    {
        /// <summary>
        /// Part types of the sanitary tees that the segment-connect tool turns on the model side;
        /// compared with <see cref="partType"/>. No file gives their numbers: they lie above
        /// Revit's part types, so a Revit family reads as neither.
        /// </summary>
        public static class ProductPartType
        {
            public const int Fitting_Sanitary_Stream_Reducing_Tee_Clamp = 2001;
            public const int Fitting_Sanitary_Stream_Tee_Square = 2002;
        }
    }
}
