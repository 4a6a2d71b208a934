using System;
using System.Linq;
using System.Reflection;

namespace DrateLin
{
  /// <summary>
  /// Helpers shared by the S&amp;H readers.
  /// </summary>
  static class Common
  {
    /// <summary>
    /// Finds a requested assembly among those already loaded, by its simple name, so that stored
    /// data contracts resolve to the types loaded with the add-in.
    /// </summary>
    public static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
    {
      string name = new AssemblyName(args.Name).Name;
      return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
    }
  }
}
