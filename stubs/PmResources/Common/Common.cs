// Replaces the maker's Common class (PmResources library): holds the feature switches XAML binds to.
namespace Welvidor.BelviLix.Common
{
    public partial class Common
    {
        public static Enables Enables { get; } = new Enables();
    }
}
