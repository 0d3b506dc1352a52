/*
 * Loads the administratorSettings entries from the Fenvetra.AdStation setting file into a
 * name-value collection when constructed. It exposes them through a string indexer and writes the
 * whole collection back on Save.
 */
using System.Web;
using System.Xml;
using System.Collections.Specialized;

namespace Fenvetra.Configuration
{
	/// <summary>
	/// Summary description for AdministratorSetting.
	/// </summary>
	public sealed class AdministratorSetting
	{
		private NameValueCollection collection;
		public AdministratorSetting()
		{
			collection = new NameValueCollection();
			LoadSettings();
		}

		/// <summary>
		/// Setting a key replaces its value or adds the key. Changes stay in memory until Save is
		/// called.
		/// </summary>
		public string this [string setting]
		{
			get {return collection[setting];}
			set {collection[setting] = value;}
		}

		public void Save()
		{
			XmlDocument document = SettingFile.GetFile("Fenvetra.AdStation");

			XmlNode section = document.SelectSingleNode("configuration/administratorSettings");
			// RemoveAll clears the section, and then each key is written as an entry element with
			// name and value attributes. The file then holds exactly the collection's current
			// keys.
			section.RemoveAll();

			for (int i=0; i<collection.Count; i++)
			{
				XmlElement element = document.CreateElement("entry");
				XmlAttribute nameAttribute = document.CreateAttribute("name");
				nameAttribute.Value = collection.Keys[i];
				element.Attributes.Append(nameAttribute);
				XmlAttribute valueAttribute = document.CreateAttribute("value");
				valueAttribute.Value = collection[i];
				element.Attributes.Append(valueAttribute);
				section.AppendChild(element);
			}

			SettingFile.UpdateFile("Fenvetra.AdStation", document);
		}

		private void LoadSettings()
		{
			XmlNodeList nodeList = SettingFile.GetNodes("Fenvetra.AdStation", "configuration/administratorSettings/entry");
			if (nodeList != null)
			{
				foreach (XmlNode node in nodeList)
					collection.Add(node.Attributes["name"].Value, node.Attributes["value"].Value);
			}
		}
	}
}
