// Replaces the maker's WelvidorInstance (PmResources library): the shared instance XAML binds texts through.
namespace Welvidor.BelviLix.Common
{
    public partial class WelvidorInstance
    {
        public static WelvidorInstance Instance { get; } = new WelvidorInstance();

        public Translations Translations { get; } = new Translations();
    }
}
