namespace Welvidor.BelviLix.Electrical.Ecodial
{
    /// <summary>
    /// An object that holds Ecodial parameters: a network element or the project.
    /// </summary>
    public interface IEcodialParameterApplicable
    {
        /// <summary>
        /// The Revit element that stores the parameter's value.
        /// </summary>
        Autodesk.Revit.DB.Element ParameterHostElement(EcodialParameter parameter);

        /// <summary>
        /// True when the parameter is stored on the circuit.
        /// </summary>
        bool IsCircuitParameter(EcodialParameter parameter);
    }
}
