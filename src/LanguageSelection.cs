using UnityEngine;

/// <summary>
/// Attaching this script to a popup list will allow you to select different localization languages.
/// As you change the selection in the list of your choice, the localization will follow suit.
/// In other words this allows you to change the language of the application dynamically during run-time.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Start ()
	{
		mList = GetComponent<UIPopupList>();
		UpdateList();

		// Register the event notification
		mList.eventReceiver = gameObject;
		// The popup calls this method on this object with the chosen item text.
		mList.functionName = "OnLanguageSelection";
	}

	/// <summary>
	/// Update the list of selectable languages.
	/// </summary>

	void UpdateList ()
	{
		// The list is rebuilt only when languages exist; otherwise the items set up on the popup
		// are kept.
		if (Localization.instance != null && Localization.instance.languages != null && Localization.instance.languages.Length > 0)
		{
			mList.items.Clear();

			for (int i = 0, imax = Localization.instance.languages.Length; i < imax; ++i)
			{
				TextAsset asset = Localization.instance.languages[i];
				// Null entries are skipped, so item positions can differ from language indices;
				// the asset name is the value passed back as the language.
				if (asset != null) mList.items.Add(asset.name);
			}

			mList.selection = Localization.instance.currentLanguage;
		}
	}

	/// <summary>
	/// Localization language selection event notification.
	/// </summary>

	void OnLanguageSelection (string language)
	{
		if (Localization.instance != null)
		{
			Localization.instance.currentLanguage = language;
		}
	}
}
