using UnityEngine.UI;

/// <summary>
/// The scroll view of the room lists: a ScrollRect that springs back past its ends.
/// </summary>
public class SproingyScrollRect : ScrollRect
{
}
