/*
 * Shows or hides each prop object by the room's rarity: Awake adds RefreshProps to the parent
 * Room's RefreshRarity delegate, and each prop's toggles decide whether it is visible.
 */
using UnityEngine;

public class RoomProps : MonoBehaviour
{
    [System.Serializable]
    public class Prop : RoomRarityToggles
    {
        public GameObject  Object;

        public void SetActive(ClickerConstants.Rarity rarity)
        {
            if (Object != null)
            {
                Object.SetActive(IsActive(rarity));
            }
        }
    }

    public Prop[]   Props;

    private Room    Room { get; set; }

    void Awake()
    {
        // This search includes this object; with no Room found, the props are never refreshed.
        Room = GetComponentInParent<Room>();
        if (Room != null)
        {
            Room.RefreshRarity += RefreshProps;
        }
    }

    public void RefreshProps(GameLevel level)
    {
        for (int i = 0; i < Props.Length; ++i)
        { 
            Props[i].SetActive(level.rarity);
        }
    }
}
