using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Text files have a hard time with references, so this class allows you to assign an array in the GUI that can then correlate the name
/// Of the sprite to the sprite references stored in the array so that they are accessible via a dictionary interface.
/// </summary>
public class InvestorImageDatabase : MonoBehaviour
{
    public Sprite[] InvestorSprites;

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
        m_sprites = new Dictionary<string, Sprite>(InvestorSprites.Length);
        foreach (Sprite sprite in InvestorSprites)
        {
            m_sprites.Add(sprite.name, sprite);
        }
    }
}
