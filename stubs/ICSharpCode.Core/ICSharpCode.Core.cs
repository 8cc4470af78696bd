// Stand-in for SharpDevelop's ICSharpCode.Core, which no registry serves.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Xml.Linq;

namespace ICSharpCode.Core
{
    public static class FileUtility
    {
        public static string ApplicationRootPath;
    }

    public class CoreStartup
    {
        string applicationName;
        List<string> addInFiles = new List<string>();

        public CoreStartup(string applicationName) => this.applicationName = applicationName;

        public string ConfigDirectory;

        public void StartCoreServices()
        {
            Directory.CreateDirectory(ConfigDirectory);
            // This stub keeps properties as key=value text lines, while ICSharpCode.Core stores
            // them as XML.
            PropertyService.FileName = Path.Combine(ConfigDirectory, applicationName + "Properties.txt");
            if (File.Exists(PropertyService.FileName))
            {
                PropertyService.Properties = File.ReadLines(PropertyService.FileName).Select(line => line.Split(new[] { '=' }, 2)).Where(pair => pair.Length == 2).ToDictionary(pair => pair[0], pair => pair[1]);
            }
        }

        public void AddAddInsFromDirectory(string addInDir) => addInFiles.AddRange(Directory.GetFiles(addInDir, "*.addin", SearchOption.AllDirectories));

        public void RunInitialization() => AddInTree.Codons.AddRange(addInFiles.SelectMany(file => XDocument.Load(file).Descendants("Path").Elements()));
    }

    public static class PropertyService
    {
        internal static string FileName;
        internal static Dictionary<string, string> Properties = new Dictionary<string, string>();

        public static string Get(string key, string defaultValue) => Properties.TryGetValue(key, out string value) ? value : Properties[key] = defaultValue;

        public static void Save() => File.WriteAllLines(FileName, Properties.Select(property => property.Key + "=" + property.Value));
    }

    public static class ResourceService
    {
        static List<ResourceManager> managers = new List<ResourceManager>();

        public static void RegisterNeutralStrings(ResourceManager manager) => managers.Add(manager);

        public static void RegisterNeutralImages(ResourceManager manager) => managers.Add(manager);

        /// <summary>
        /// A name found in no registered manager gives null in this stub, unlike ICSharpCode.Core,
        /// which throws ResourceNotFoundException.
        /// </summary>
        public static string GetString(string name) => managers.Select(manager => manager.GetString(name)).FirstOrDefault(text => text != null);
    }

    public interface IDoozer
    {
        object BuildItem(object caller, XElement codon);
    }

    public static class AddInTree
    {
        internal static List<XElement> Codons = new List<XElement>();

        public static ConcurrentDictionary<string, IDoozer> Doozers = new ConcurrentDictionary<string, IDoozer>();

        public static List<T> BuildItems<T>(string path, object caller) => Codons.Where(codon => (string)codon.Parent.Attribute("name") == path)
            .Select(codon => (T)Doozers[codon.Name.LocalName].BuildItem(caller, codon)).ToList();
    }
}
