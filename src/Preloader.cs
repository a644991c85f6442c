using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads templates ahead of their first use: Load makes one copy of each added template under an
/// inactive holder, so that no copy wakes, then discards the copies.
/// </summary>
public class Preloader : MonoBehaviour
{
    private List<GameObject> m_templates = new List<GameObject>();

    public void Add(GameObject template)
    {
        m_templates.Add(template);
    }

    public void Load()
    {
        GameObject holder = new GameObject("Preloaded");
        holder.SetActive(false);
        holder.transform.SetParent(transform, false);

        foreach (GameObject template in m_templates)
        {
            Instantiate(template, holder.transform);
        }

        m_templates.Clear();
        Destroy(holder);
    }
}
