namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Text box for an angle in degrees: a number, as for a length.
    /// </summary>
    public class AngleTextBox : UnitTextBox
    {
    }
}
