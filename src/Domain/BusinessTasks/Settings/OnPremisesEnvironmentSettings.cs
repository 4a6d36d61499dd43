/*
 * Immutable record of one on-premises environment configuration: its id, display name, environment
 * type, optional description and settings text. TaskRuntimeModel passes the settings text to the
 * environment runtime factory.
 */
namespace CloudStairsEndPointCore.Domain.BusinessTasks.Settings
{
    public class OnPremisesEnvironmentSettings
    {
        public OnPremisesEnvironmentSettings(string id, string name, string envType, string settings, string desc = null)
        {
            this.SettingsId = id;
            this.DisplayName = name;
            this.Settings = settings;
            this.EnvironmentType = envType;
            this.Description = desc;
        }

        /// <summary>
        /// A delegate with the same signature as the constructor, so instances can be created
        /// through an injected factory.
        /// </summary>
        public delegate OnPremisesEnvironmentSettings Factory(string id, string name, string envType, string settings, string desc = null);

        public string SettingsId { get; private set; }

        public string DisplayName { get; private set; }

        public string Description { get; private set; }

        public string EnvironmentType { get; private set; }

        public string Settings { get; private set; }
    }
}
