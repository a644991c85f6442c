/*
 * Shows ShopManager's ShopMultiplier in the Text through Format. The text is refreshed on enable
 * and on each onMultiplierChanged event, and a change also restarts the Animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplierBoostIcon : MonoBehaviour
{
    /// <summary>
    /// Example: a multiplier of 1500 renders as "&lt;size=56&gt;x&lt;/size&gt;1,500". The grouping
    /// separator depends on the current culture.
    /// </summary>
    public string Format = "<size=56>x</size>{0:N0}";

	Text m_text;
    Animation m_animation;

    void Start()
    {
        m_text = GetComponent<Text>();
        m_animation = GetComponent<Animation>();

        ShopManager.Instance.onMultiplierChanged += this.OnMultiplierChanged;
    }

    void OnEnable()
    {
        // OnEnable can run before Start, so the Text is fetched here as well.
        if (m_text == null)
        {
            m_text = GetComponent<Text>();
        }

        m_text.text = string.Format(Format, ShopManager.Instance.ShopMultiplier);
    }

    void OnMultiplierChanged()
    {
        m_text.text = string.Format(Format, ShopManager.Instance.ShopMultiplier);

        m_animation.Stop();
        m_animation.Play();
    }
}
