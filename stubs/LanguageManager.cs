// Replacement for SmartLocalization's LanguageManager: loads the texts of
// Resources/Localization/Language.resx in the data folder on first use.
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

public class LanguageManager {
	static LanguageManager instance;
	Dictionary<string, string> texts = new Dictionary<string, string>();

	public bool IsInitialized;

	public static LanguageManager Instance {
		get {
			if (instance == null) {
				instance = new LanguageManager();
				instance.Load();
			}
			return instance;
		}
	}

	void Load() {
		string path = Path.Combine(Application.dataPath, "Resources", "Localization", "Language.resx");
		foreach (XElement data in XDocument.Load(path).Root.Elements("data")) {
			texts[(string)data.Attribute("name")] = (string)data.Element("value");
		}
		IsInitialized = true;
	}

	public string GetTextValue(string key) {
		string text;
		return texts.TryGetValue(key, out text) ? text : null;
	}
}
