using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BelviLix.PluginManager.PluginManagerLib
{
    /// <summary>
    /// Reads the plugin source servers of a program from Settings/PluginLocations.txt beside the add-in,
    /// one "program url" pair a line.
    /// </summary>
    public class LocationReader
    {
        private List<string> locations = new List<string>();

        public string Program { get; set; }

        public void ReadLocations()
        {
            var file = Path.Combine(Path.GetDirectoryName(typeof(LocationReader).Assembly.Location), "Settings", "PluginLocations.txt");
            locations = File.ReadAllLines(file)
                .Select(line => line.Split((char[])null, 2, System.StringSplitOptions.RemoveEmptyEntries))
                .Where(parts => parts.Length == 2 && parts[0] == Program)
                .Select(parts => parts[1].Trim())
                .ToList();
        }

        public IList<string> GetLocations()
        {
            return locations;
        }
    }
}
