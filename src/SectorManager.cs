/*
 * Registers each direct child that carries a Sector, numbering them in order, and decides how each
 * casino is shown for purchase from its own state and the state of the casino in the sector before
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SectorManager: SingletonInstance<SectorManager>
{
    public List<Sector> Sectors { get; private set; }

    protected override void	Awake()
    {
	    base.Awake();

		Sectors = new List<Sector>();

		for (int i = 0; i < transform.childCount; ++i)
        {
            Sector sectorComponent = transform.GetChild(i).GetComponent<Sector>();
			if (sectorComponent != null)
			{
				// Sectors.Count rather than i, so children without a Sector leave no gaps;
				// children Sector, Light, Sector get indices 0 and 1.
				sectorComponent.Initialise(Sectors.Count);
				Sectors.Add(sectorComponent);
			}
		}
    }

    /// <summary>
    /// Returns -1 when no sector's casino matches.
    /// </summary>
    public int GetIndex(Casino casino)
    {
        for (int i = 0; i < Sectors.Count; ++i)
        {
            if (Sectors[i].CasinoController.Casino == casino) return i;
        }

        return -1;
    }

	public CasinoController.PurchaseState GetPurchaseState(Casino casino)
    {
        int		index = GetIndex(casino);

        // The first sector is always treated as purchased.
        if (index == 0 || casino.IsPurchased)
        {
            return CasinoController.PurchaseState.Purchased;
        }
		else if (1 <= index && casino.IsPurchaseable)
        {
            // A purchasable casino is visible only once the previous sector's casino is purchased.
            var previous = Sectors[index - 1].CasinoController.Casino;
            if (previous.IsPurchased)
            {
                return CasinoController.PurchaseState.PurchasableVisible;
            }
            else
            {
                return CasinoController.PurchaseState.PurchasableInvisible;
            }
        }
        else if (1 <= index && !casino.IsPurchaseable)
        {
            // A casino that is not purchasable is shown, locked, once the previous casino is
            // purchased.
            var previous = Sectors[index - 1].CasinoController.Casino;
            if (previous.IsPurchased)
            {
                return CasinoController.PurchaseState.NotPurchasableVisible;
            }
        }

        // Every other case stays hidden, including a casino that is not found (index -1).
        return CasinoController.PurchaseState.NotPurchasableInvisible;
    }
}
