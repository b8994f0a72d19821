// A stand-in for the Grasshopper API, not Grasshopper: the names-to-strings archive a saved
// document keeps a component's state in, as a text file of name=value lines.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GH_IO.Serialization
{
    public interface GH_IWriter
    {
        void SetString(string name, string value);
    }

    public interface GH_IReader
    {
        string GetString(string name);
    }

    public class GH_Archive : GH_IWriter, GH_IReader
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public void SetString(string name, string value) => _values[name] = value;

        /// <summary>
        /// Null when the archive holds no such name.
        /// </summary>
        public string GetString(string name) => _values.TryGetValue(name, out var value) ? value : null;

        public void Save(string path) => File.WriteAllLines(path, _values.Select(pair => pair.Key + "=" + pair.Value));

        public static GH_Archive Load(string path)
        {
            var archive = new GH_Archive();
            foreach (var line in File.ReadAllLines(path).Where(line => line.Contains('=')))
            {
                int split = line.IndexOf('=');
                archive.SetString(line.Substring(0, split), line.Substring(split + 1));
            }
            return archive;
        }
    }
}
