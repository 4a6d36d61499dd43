/*
 * Stores on-premises environment settings in one XML file. All reads the whole file into a list,
 * and Save and Remove rewrite the whole file from such a list, so each change is a full read
 * followed by a full overwrite. Find is a lookup over All.
 */
namespace CloudStairsEndPointCore.Repositories
{
    using CloudStairsEndPointCore.Domain.BusinessTasks.Settings;
    using CloudStairsEndPointCore.Domain.Repositories.Environments;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Keeps the settings in an XML file, one Setting element each; every call reads the file, so
    /// repositories on the same file see each other's changes.
    /// </summary>
    internal class XmlEnvironmentConfigRepository : IEnvironmentConfigRepository
    {
        public XmlEnvironmentConfigRepository(string fileName)
        {
            _fileName = fileName;
        }

        public IEnumerable<OnPremisesEnvironmentSettings> All()
        {
            // No file yet means no settings, so the first Save can create the file.
            if (!File.Exists(_fileName))
            {
                return new List<OnPremisesEnvironmentSettings>();
            }

            // An absent child element casts to a null string, so a field that was left out reads
            // back as null.
            return XDocument.Load(_fileName).Root.Elements("Setting").Select(e => new OnPremisesEnvironmentSettings(
                (string)e.Element("SettingsId"),
                (string)e.Element("DisplayName"),
                (string)e.Element("EnvironmentType"),
                (string)e.Element("Settings"),
                (string)e.Element("Description"))).ToList();
        }

        public void Save(OnPremisesEnvironmentSettings data)
        {
            // A setting with the same id is dropped and the new one appended, so re-saving moves
            // it to the end: saving a, b, then a again leaves the order b, a.
            var settings = All().Where(s => s.SettingsId != data.SettingsId).ToList();
            settings.Add(data);
            Write(settings);
        }

        public void Remove(string environmentConfigId)
        {
            // Removing an id that is not there rewrites the file unchanged; with no file, it
            // writes one with no settings.
            Write(All().Where(s => s.SettingsId != environmentConfigId));
        }

        public OnPremisesEnvironmentSettings Find(string environmentConfigId)
        {
            // Returns null when no setting has the id; if several do, the first in the file wins.
            return All().FirstOrDefault(s => s.SettingsId == environmentConfigId);
        }

        /// <summary>
        /// Replaces the whole file: an EnvironmentSettings root holding one Setting element per
        /// entry, in the given order.
        /// </summary>
        private void Write(IEnumerable<OnPremisesEnvironmentSettings> settings)
        {
            // A null field is left out, so that it reads back as null.
            new XDocument(new XElement("EnvironmentSettings", settings.Select(s => new XElement(
                "Setting",
                s.SettingsId == null ? null : new XElement("SettingsId", s.SettingsId),
                s.DisplayName == null ? null : new XElement("DisplayName", s.DisplayName),
                s.EnvironmentType == null ? null : new XElement("EnvironmentType", s.EnvironmentType),
                s.Settings == null ? null : new XElement("Settings", s.Settings),
                s.Description == null ? null : new XElement("Description", s.Description))))).Save(_fileName);
        }

        private readonly string _fileName;
    }
}
