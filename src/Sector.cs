/*
 * Groups a sector's room builder, casino controller and present locators with the index
 * SectorManager assigns. DebugUnlock unlocks the casino and every room in the builder's list, then
 * saves once after all of them.
 */
using UnityEngine;

public class Sector : MonoBehaviour
{
	public SectorBuilder    Builder;
	public CasinoController CasinoController;
	public Transform        PresentLocator;
	public Transform		PresentParticlesContainer;


    public int SectorIndex { get; private set; }

	public void	Initialise(int sectorIndex)
	{
	    SectorIndex = sectorIndex;
	}

	public void	DebugUnlock()
    {
	    ClickerGameController   game = ClickerGameController.Instance;

        CasinoController.DebugUnlock();
        foreach (var room in Builder.Rooms)
        {
            room.Controller.DebugUnlock();
        }

        game.SaveData();
    }
}
