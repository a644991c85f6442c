using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks one of the added items at random, each with a chance in proportion to its weight; the
/// weights need not add up to 100. For example, weights 80 and 20 pick the first four times in five.
/// </summary>
public class ProportionChance<T>
{
    private List<T> m_items = new List<T>();
    private List<float> m_weights = new List<float>();
    private float m_totalWeight;

    public void Add(T item, float weight)
    {
        m_items.Add(item);
        m_weights.Add(weight);
        m_totalWeight += weight;
    }

    /// <summary>
    /// Returns fallback when no item with a weight above zero was added.
    /// </summary>
    public T GetRandom(T fallback)
    {
        float roll = Random.Range(0f, m_totalWeight);
        for (int i = 0; i < m_items.Count; i++)
        {
            if (roll < m_weights[i])
            {
                return m_items[i];
            }
            roll -= m_weights[i];
        }

        return fallback;
    }
}
