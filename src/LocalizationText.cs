/*
 * A UI Text whose text property holds a localization key: reads return the Loc lookup for that
 * key, and writes store the key and render its localized string. CopyFrom and CopyTo move the key
 * and display settings between this component and a plain Text, carrying the key rather than the
 * translated string.
 */
using UnityEngine;
using UnityEngine.UI;
using GalraLio.MyGym.Data;

[AddComponentMenu("UI/Localization Text", 10)]
public class LocalizationText : Text
{
    [SerializeField]
	protected string m_LocKey = string.Empty;
    public override string text
    {
        get
		{
			// Each read looks the key up again instead of returning the rendered string.
			return GetLocalized();
        }
        set
        {
            m_LocKey = value;
            base.text = GetLocalized();
        }
    }

    protected virtual string GetLocalized()
	{
        return Loc.Get(m_LocKey);
    }

    public void CopyFrom(Text source)
    {
        // The source's text is taken as the key and stored directly, so the rendered string is not
        // refreshed until text is next set.
        m_LocKey = source.text;
        base.color = source.color;
        raycastTarget = source.raycastTarget;
        material = source.material;
        this.font = source.font;
        this.supportRichText = source.supportRichText;
        this.resizeTextForBestFit = source.resizeTextForBestFit;
        this.resizeTextMinSize = source.resizeTextMinSize;
        this.resizeTextMaxSize = source.resizeTextMaxSize;
        this.alignment = source.alignment;
        this.alignByGeometry = source.alignByGeometry;
        this.fontSize = source.fontSize;
        this.horizontalOverflow = source.horizontalOverflow;
        this.verticalOverflow = source.verticalOverflow;
        this.lineSpacing = source.lineSpacing;
        this.fontStyle = source.fontStyle;
    }

    public void CopyTo(Text target)
    {
        // The target receives the raw key, so calling CopyFrom on that Text restores the same key.
        target.text = m_LocKey;
        target.color = color;
        target.raycastTarget = raycastTarget;
        target.material = material;
        target.font = this.font;
        target.supportRichText = this.supportRichText;
        target.resizeTextForBestFit = this.resizeTextForBestFit;
        target.resizeTextMinSize = this.resizeTextMinSize;
        target.resizeTextMaxSize = this.resizeTextMaxSize;
        target.alignment = this.alignment;
        target.alignByGeometry = this.alignByGeometry;
        target.fontSize = this.fontSize;
        target.horizontalOverflow = this.horizontalOverflow;
        target.verticalOverflow = this.verticalOverflow;
        target.lineSpacing = this.lineSpacing;
        target.fontStyle = this.fontStyle;
    }
}
