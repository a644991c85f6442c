/*
 * Shows one casino: its name, description and cost texts, which of three containers (purchased,
 * visible or hidden) is active, and the purchase button. The purchase state is polled every frame
 * from SectorManager. A purchase takes the cash, marks the casino owned and lets CasinoManager
 * save and report it.
 */
using UnityEngine;
using UnityEngine.UI;


public class CasinoController : ItemListController {

	public enum PurchaseState
	{
		Purchased,
		PurchasableVisible,
		PurchasableInvisible,
		NotPurchasableVisible,
		NotPurchasableInvisible
	};

	public GameObject PurchasedContainer;
	public GameObject PurchasableVisibleContainer;
	public GameObject PurchasableInvisibleContainer;
	public Button PurchaseButton;
	public Text[] Costs;
	public Text[] Names;
	public Text Description;
	public Image EnvironmentImage;
    
	private Casino _casino;
    
	public Casino Casino
	{
		set 
		{
			// Setting a casino refills all its texts and refreshes each item controller at once.
			_casino = value;
			Refresh();
		}
		get 
		{ 
			return _casino;
		}
	}

    public override void Update()
    {
        if (Casino != null)
        {
            UpdatePurchaseState();
        }

        base.Update();
    }

	public void Refresh()
	{
		if (_casino == null)
			return;
		
		if ( Names != null )
		{
            foreach (Text text in Names)
            {
                text.SetText(_casino.CasinoName);					
            }
		}
		if ( Description != null )
		{
            Description.SetText(_casino.CasinoDescription);
		}
		if ( Costs != null )
		{
			string cost = ClickerHelpers.PrettyPrintDouble(_casino.CasinoCost);
			foreach (Text text in Costs)
            {
				text.text = cost;
            }
		}

		foreach( LevelupObjectController item in Items )
		{
			item.Refresh();
		}
	}
	
	public void OnCasinoPurchase(){
		if( Casino != null && Casino.IsPurchaseable)
		{
			ClickerGameController gameController = ClickerGameController.Instance;
			// Nothing is marked purchased when RemoveCash returns false.
			if(gameController.RemoveCash(Casino.CasinoCost))
			{
				Casino.IsPurchased = true;
				
				CasinoManager.Instance.OnCasinoPurchase(this);

				SoundManager.Instance.PlaySoundType( ClickerSound.buyBunker, 0.225f, true, true );
    
                Animation anim = GetComponent<Animation>();
                // When an Animation component exists, the container swap is left to the next
                // Update poll rather than done here.
                if (anim != null)
                {
                    anim.Play();
                }
                else
                {
				    UpdatePurchaseState();
                }
			}

            // The rate prompt is scheduled whenever the casino was purchasable, whether or not the
            // cash was taken.
            Invoke("DelayRateGame", 2.0f);
		}
	}

    void DelayRateGame()
    {
        RateGamePopup.Instance.ShowRateGame();
    }
	
	void UpdatePurchaseState()
	{
        // Five states map onto three containers, and visibility alone picks the container.
        PurchaseState state = SectorManager.Instance.GetPurchaseState( Casino );

		switch (state) 
		{
        case PurchaseState.Purchased:
			PurchasedContainer.SetActive( true ); 	
			PurchasableVisibleContainer.SetActive( false );
			PurchasableInvisibleContainer.SetActive( false );
			break;

        case PurchaseState.PurchasableVisible:
        case PurchaseState.NotPurchasableVisible:
			PurchasedContainer.SetActive( false ); 	
			PurchasableVisibleContainer.SetActive( true );
			PurchasableInvisibleContainer.SetActive( false );
			break;
		
        case PurchaseState.PurchasableInvisible:
        case PurchaseState.NotPurchasableInvisible:
			PurchasedContainer.SetActive( false ); 	
			PurchasableVisibleContainer.SetActive( false );
			PurchasableInvisibleContainer.SetActive( true );
			break;
		}

        if (PurchaseButton != null)
        {
            // Whether the casino can be bought affects only the button.
            PurchaseButton.interactable = Casino.IsPurchaseable;
        }
	}

    public void DebugUnlock()
    {
        // This skips the payment and sound but still saves and reports through CasinoManager.
        Casino.IsPurchased = true;

        CasinoManager.Instance.OnCasinoPurchase(this);

        UpdatePurchaseState();
    }
}
