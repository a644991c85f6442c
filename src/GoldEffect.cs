/*
 * Restarts the attached animation whenever the gold total drops between frames. When disabled, it
 * stops the animation and hides every ParticleObjects entry.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class GoldEffect : MonoBehaviour
{
    public GameObject[] ParticleObjects;

    private double m_previousGold;
    private Animation m_animation;

    void Start ()
    {
        m_previousGold = ClickerGameController.Instance.CurrentGoldTotal;
        m_animation = GetComponent<Animation>();
    }

    void OnDisable()
    {
        if (m_animation != null)
        {
            m_animation.Stop();
        }

        foreach(GameObject go in ParticleObjects)
        {
            go.SetActive(false);
        }
    }

	void Update ()
    {
        // Compares against the previous frame's total: 500 then 420 restarts the animation from
        // its start, while 420 then 600 does not.
        if( ClickerGameController.Instance.CurrentGoldTotal < m_previousGold )
        {  
            m_animation.Stop();
            m_animation.Play();
        }

        // Updated every frame, so only a drop since the previous frame counts.
        m_previousGold = ClickerGameController.Instance.CurrentGoldTotal;
    }
}
