/*
 * Shows the localized string for a key on the required sibling Text. The text is refreshed
 * whenever the component is enabled and whenever the key property is set.
 */
using UnityEngine;
using UnityEngine.UI;
using GalraLio.MyGym.Data;

[AddComponentMenu("UI/Localization Helper", 11)]
[RequireComponent(typeof(Text))]
public class LocalizationHelper : MonoBehaviour
{
	[SerializeField] protected string localizationKey;

    private Text cachedTextComponent;

    private void Awake()
    {
        cachedTextComponent = GetComponent<Text>();
    }

    private void OnEnable()
    {
        UpdateLocalizationText();
    }

    private void UpdateLocalizationText()
    {
		// A null or empty key leaves the Text unchanged, as does a key set before Awake has cached
		// the component.
		if (cachedTextComponent != null && localizationKey != null && localizationKey != string.Empty)
        {
			cachedTextComponent.text = GetLocalized();
        }
    }

	public string localizationKeyString
    {
        set
        {
			localizationKey = value;
			UpdateLocalizationText();
        }
		get
		{
			return localizationKey;
		}
    }

	string GetLocalized()
	{
		return Loc.Get(localizationKey);
	}
}
