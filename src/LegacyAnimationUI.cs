/*
 * Legacy Animation components can write Graphic fields such as color directly, and the UI does not
 * rebuild when they do. Each LateUpdate compares the watched values with cached copies and marks
 * the Graphic's vertices dirty when they differ. This only works when an Animation is found on
 * this object or a parent at Awake. Otherwise Graphic stays null and LateUpdate does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/*
 * This helper script, allows you to animate UI properties from Animation components.
 */

[RequireComponent(typeof(Graphic))]
public class LegacyAnimationUI : MonoBehaviour
{
    /// <summary>
    /// These caches start at default values, so the first LateUpdate marks the Graphic dirty
    /// whenever its values differ from those defaults.
    /// </summary>
    Color m_colour;
    float m_fillAmount;
    Rect m_uvrect;

    Graphic Graphic { get; set; }
    Text Text { get; set; }
    Image Image { get; set; }
    RawImage RawImage { get; set; }

    void Awake()
    {
        if( GetComponentInParent<Animation>() )
        {
            Graphic = GetComponent<Graphic>();
            Text = Graphic as Text;
            Image = Graphic as Image;
            RawImage = Graphic as RawImage;
        }
    }

    void LateUpdate()
    {
        bool materialDirty = false;
        bool verticesDirty = false;

        if ( Graphic != null )
        {
            CheckGraphicProperties(ref materialDirty, ref verticesDirty);

			// Only the most specific known subtype is checked. Text adds nothing beyond the color
			// check.
			if (Text != null)
			{
				CheckTextProperties(ref materialDirty, ref verticesDirty);
			}
			else if (Image != null)
			{
				CheckImageProperties(ref materialDirty, ref verticesDirty);
			}
			else if (RawImage != null)
			{
				CheckRawImageProperties(ref materialDirty, ref verticesDirty);
			}

			if ( materialDirty )
			{
				Graphic.SetMaterialDirty();
			}

			if ( verticesDirty )
			{
				Graphic.SetVerticesDirty();
			}
		}
    }

    void CheckGraphicProperties(ref bool materialDirty, ref bool verticesDirty)
    {
        if( Graphic.color != m_colour )
        {
            m_colour = Graphic.color;
            verticesDirty = true;
        }
    }

    void CheckTextProperties(ref bool materialDirty, ref bool verticesDirty)
    {
        return;
    }

	void CheckImageProperties(ref bool materialDirty, ref bool verticesDirty)
	{
		if (Image.fillAmount != m_fillAmount)
		{
			m_fillAmount = Image.fillAmount;
			verticesDirty = true;
		}
	}

	void CheckRawImageProperties(ref bool materialDirty, ref bool verticesDirty)
	{
		if (RawImage.uvRect != m_uvrect)
		{
			m_uvrect = RawImage.uvRect;
			verticesDirty = true;
		}
	}
}
