namespace Welvidor.BelviLix
{
    public partial class CRevWire
    {
        /// <summary>
        /// A supply wire: the orthogonal length is the distance along the ground, and the cable
        /// runs that distance, the drop down to it and the additional length (all in mm).
        /// </summary>
        public bool updateLength(double groundDistance, double downDistance, double additionalLength)
        {
            return updateLength(groundDistance, groundDistance + downDistance + additionalLength);
        }
    }
}
