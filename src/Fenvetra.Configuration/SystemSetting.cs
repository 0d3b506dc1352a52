namespace Fenvetra.Configuration {
    using System.Collections.Specialized;
    using System.Xml;

    /// <summary>Represents the system setting in the main setting file.</summary>
    public sealed class SystemSetting {
        /// <summary>NameValueCollection used to hold the settings.</summary>
        private NameValueCollection collection = new NameValueCollection();


        /// <summary>Initializes a new instance of the <see cref="SystemSetting"/> class.</summary>
        public SystemSetting() {
            // Loaded once at construction; later file edits are not picked up by this instance.
            LoadSettings();
        }


        /// <summary>Gets or sets a setting value.</summary>
        /// <param name="setting">The key of the setting</param>
        /// <value>The setting value.</value>
        /// <returns>The value of the setting.</returns>
        public string this[string setting] {
            // Lookups ignore key case; a missing key gives null, and assigning an unknown key adds
            // it.
            get { return collection[setting]; }
            set { collection[setting] = value; }
        }


        /// <summary>Save the settings back to the setting file.</summary>
        public void Save() {
            XmlDocument document = SettingFile.GetFile("Fenvetra.AdStation");
            XmlNode systemSettingNode = document.SelectSingleNode("configuration/systemSettings");
            // The systemSettings section must already exist. RemoveAll empties it, and the loop
            // rebuilds it entirely from the collection.
            systemSettingNode.RemoveAll();

            for (int i = 0; i < collection.Count; i++) {
                XmlElement settingNode = document.CreateElement("entry");
                XmlAttribute nameAttribute = document.CreateAttribute("name");

                nameAttribute.Value = collection.Keys[i];
                settingNode.Attributes.Append(nameAttribute);

                XmlAttribute valueAttribute = document.CreateAttribute("value");

                valueAttribute.Value = collection[i];
                settingNode.Attributes.Append(valueAttribute);
                systemSettingNode.AppendChild(settingNode);
            }

            SettingFile.UpdateFile("Fenvetra.AdStation", document);
        }


        /// <summary>Loads the settings from the setting file and stores them in the collection.</summary>
        private void LoadSettings() {
            XmlNodeList settingNodes = SettingFile.GetNodes("Fenvetra.AdStation", "configuration/systemSettings/entry");

            if (settingNodes != null) {
                foreach (XmlNode settingNode in settingNodes) {
                    // Both name and value attributes are required. Duplicate names combine: "x"
                    // then "y" under "a" read as "x,y" and are saved as a single entry.
                    collection.Add(settingNode.Attributes["name"].Value, settingNode.Attributes["value"].Value);
                }
            }
        }
    }
}
