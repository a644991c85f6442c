using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Maps perk icon names, as the upgrade rows' "Image" field gives them, to the sprites assigned in
/// the inspector.
/// </summary>
public class PerksImageDatabase : MonoBehaviour
{
    public Sprite[] PerkSprites;

    Dictionary<string, Sprite> m_sprites;
    /// <summary>
    /// Built on demand so that access before Awake still works.
    /// </summary>
    public Dictionary<string, Sprite> Sprites
    {
        get
        {
            if (m_sprites == null)
            {
                ArrayToDictionary();
            }
            return m_sprites;
        }
    }

    void Awake()
    {
        ArrayToDictionary();
    }

    private void ArrayToDictionary()
    {
        // Sprite names must be unique and no entry may be null; Add throws on a duplicate name.
        m_sprites = new Dictionary<string, Sprite>(PerkSprites.Length);
        foreach (Sprite sprite in PerkSprites)
        {
            m_sprites.Add(sprite.name, sprite);
        }
    }
}
