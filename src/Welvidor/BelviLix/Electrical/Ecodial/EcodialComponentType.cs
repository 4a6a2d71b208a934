namespace Welvidor.BelviLix.Electrical.Ecodial
{
    /// <summary>
    /// A network component type; two instances with the same id are the same type.
    /// </summary>
    public class EcodialComponentType
    {
        public EcodialComponentType(ComponentTypeId id)
        {
            Id = id;
        }

        public ComponentTypeId Id { get; private set; }

        public override bool Equals(object obj)
        {
            return obj is EcodialComponentType other && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
