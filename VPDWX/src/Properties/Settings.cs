using System.Configuration;

namespace VPDWX.Properties
{
    public sealed partial class Settings
    {
        /// <summary>
        /// Adds a user-scoped string setting named after the machine (its image path, empty by
        /// default) unless it exists, and reloads so the indexer reads its saved value.
        /// </summary>
        public void RegistLocalProperty(string name)
        {
            if (Properties[name] != null)
            {
                return;
            }

            var property = new SettingsProperty(name)
            {
                DefaultValue = string.Empty,
                IsReadOnly = false,
                PropertyType = typeof(string),
                Provider = Providers["LocalFileSettingsProvider"],
            };
            property.Attributes.Add(typeof(UserScopedSettingAttribute), new UserScopedSettingAttribute());
            Properties.Add(property);
            Reload();
        }
    }
}
