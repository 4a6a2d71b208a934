namespace BelviLix.Plugins
{
    /// <summary>
    /// A system of the project that a product can be connected to; Temp1 is its design temperature.
    /// </summary>
    public class BelviLixProjectSystem
    {
        public string Name { get; set; }

        public double Temp1 { get; set; }

        /// <summary>The system lists show the name.</summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
