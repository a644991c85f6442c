/*
 * Runs the in-app gold store screen. Each time it is activated it sets up the first-time-buyer
 * sale, subscribes to store and sale events, restores purchases and fills the top item and three
 * smaller items from the catalogue. Those events call Refresh, which also shows either the regular
 * banner or the sales banner titled by the highest-priority sale. Purchase callbacks are hooked
 * only through RegisterToStoreEvents; a success grants gold, ends the first-time sale, saves, and
 * then finishes and reports the transaction.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MelriLor.Store;
using MelriLor.Core;

public class IAPStoreController : MonoBehaviour
{
	private const int StoreItemCount = 3;

	public Transform Container;
	public List<IAPImage> Images;
	public IAPPurchaseObjectController TopStoreItem;

	public List<IAPPurchaseObjectController> StoreItems = new List<IAPPurchaseObjectController>( StoreItemCount );

	private List<Transaction> m_incompleteTransactions = new List<Transaction>();

	[Header( "Sales Widgets" )]
	public GameObject RegularBanner;
	public GameObject SalesBanner;
	public UnityEngine.UI.Text SalesTitle;

	/// <summary>
	/// Built once in Awake and reused on every opening. RefreshProducts refills its product list,
	/// and it is disabled after the first gold purchase.
	/// </summary>
	private SaleInformation FirstTimeBuyer 
	{
		get;
		set;
	}

	[System.Serializable]
	public class IAPImage
	{
		public string Name;
		public Sprite Image;
	}

	private void Awake()
	{
		FirstTimeBuyer = new SaleInformation();
		FirstTimeBuyer.Name = "FirstTimeBuyer";
		FirstTimeBuyer.Priority = 100;
		FirstTimeBuyer.Expires = DateTime.MaxValue;
		FirstTimeBuyer.ProductsIdentifiers = new List<string>();
		FirstTimeBuyer.Data = new Dictionary<string, object>();
		FirstTimeBuyer.Data.Add( "Multiplier", 2f );
		FirstTimeBuyer.Data.Add( "Title", "Iap_hot_label" );

		// Keeps the screen hidden until something activates it; OnEnable then does its setup on
		// each activation.
		gameObject.SetActive( false );
	}

	private void OnEnable()
	{
		// Players who have never bought gold get this sale across every catalogue product; for
		// anyone who has, it is switched off.
		if ( !ClickerGameController.Instance.HasBoughtGold )
		{
			RefreshProducts();

			StoreManager.Instance.EnableSale( FirstTimeBuyer );
		}
		else
		{
			StoreManager.Instance.DisableSale( FirstTimeBuyer );
		}

		// OnDisable removes all three, so reopening the screen does not stack duplicate handlers.
		StoreManager.StoreUpdated += OnStoreUpdated;
		StoreManager.SaleEnabled += OnSaleChanged;
		StoreManager.SaleDisabled += OnSaleChanged;

		StoreManager.Instance.RestorePurchases();

		Refresh();

		MusicManager.Instance.PlayMainTheme( true, false );
	}

	private void OnDisable()
	{
		StoreManager.StoreUpdated -= OnStoreUpdated;
		StoreManager.SaleEnabled -= OnSaleChanged;
		StoreManager.SaleDisabled -= OnSaleChanged;
	}

	public void RegisterToStoreEvents()
	{
		StoreManager.PurchaseSucceeded += OnPurchaseSucceeded;
		StoreManager.PurchaseFailed += OnPurchaseFailed;
	}

	private void OnStoreUpdated()
	{
		Refresh();

		RefreshProducts();
	}

	private void RefreshProducts()
	{
		// Cleared first so that repeated refreshes don't add each identifier again.
		FirstTimeBuyer.ProductsIdentifiers.Clear();

		ProductCatalogue catalogue = StoreManager.Instance.Catalogue;
		for ( int i = 0; i < catalogue.Products.Count; i++ )
		{
			FirstTimeBuyer.ProductsIdentifiers.Add( catalogue[i].Identifier );
		}
	}

	private void OnSaleChanged( SaleInformation sale )
	{
		Refresh();
	}

	public void Refresh()
	{
		ProductCatalogue catalogue = StoreManager.Instance.Catalogue;

		if ( catalogue.Products.Count >= 1 )
		{
			// Product 0 is skipped until gold has been bought. Example with five products and no
			// purchase: the top item gets product 1 and the three items get 2, 3 and 4. After a
			// purchase they get 0, then 1, 2 and 3.
			int index = 0;

			if ( !ClickerGameController.Instance.HasBoughtGold )
			{
				index = 1;
			}

			TopStoreItem.SetData( catalogue.Products[index], Images );

			for ( int i = 0; i < StoreItemCount; i++ )
			{
				IAPPurchaseObjectController purchaseObject = StoreItems[i];

				int productIndex = i + index + 1;
				// An item whose slot falls past the end of the catalogue keeps its earlier data.
				if ( productIndex < catalogue.Products.Count )
				{
					purchaseObject.SetData( catalogue.Products[productIndex], Images );
				}
			}

			ICollection<SaleInformation> sales = StoreManager.Instance.ActiveSales;
			if ( sales.Count > 0 )
			{
				if ( RegularBanner != null )
				{
					RegularBanner.SetActive( false );
				}

				SalesBanner.SetActive( true );

				SaleInformation currentSale = GetHighestPrioritySale( sales );
				if ( currentSale != null )
				{
					string titleKey = currentSale.Data["Title"].ToString();

					SalesTitle.text = LocalizationManager.Instance.GetLocalizedText( titleKey, "Sale" );
				}
			}
			else
			{
				if ( RegularBanner != null )
				{
					RegularBanner.SetActive( true );
				}

				SalesBanner.SetActive( false );
			}
		}
	}

	private SaleInformation GetHighestPrioritySale( IEnumerable<SaleInformation> sales )
	{
		SaleInformation currentSale = null;
		foreach ( SaleInformation sale in sales )
		{
			// The strict comparison keeps the first sale seen when priorities tie; an empty input
			// returns null.
			if ( currentSale == null || sale.Priority > currentSale.Priority )
			{
				currentSale = sale;
			}
		}

		return currentSale;
	}

	public void OnCloseClicked()
	{
		Popup popup = PopupManager.Instance.Get( gameObject.name );
		if ( popup != null )
		{
			popup.ClosePopup();
		}
	}

	public void OnGoldTabClicked( bool toggle )
	{
		if ( toggle )
		{
			TutorialManager.Instance.StartTutorial( Tutorial.TutorialType.Sale );
		}
	}

	private void OnPurchaseSucceeded( Transaction transaction )
	{
		// When the game controller is not ready, the transaction is neither granted nor finished
		// here.
		if ( !ClickerGameController.Instance.GoodToGo )
		{
			return;
		}

		PurchaseItem( transaction );
	}

	private void PurchaseItem( Transaction transaction )
	{
		StoreProduct item = transaction.Product;

		double amountPurchased = PremiumCurrencyStoreProduct.GetSalesAmountForProductIdentifier( item, transaction.ProductIdentifier );

		ClickerGameController gc = ClickerGameController.Instance;

		gc.AddGold( amountPurchased );

		// Only the first gold purchase flips HasBoughtGold and ends the first-time sale, after
		// which Refresh stops skipping product 0.
		if ( !gc.HasBoughtGold )
		{
			gc.HasBoughtGold = true;

			if ( FirstTimeBuyer != null )
			{
				StoreManager.Instance.DisableSale( FirstTimeBuyer );
			}
		}

		// Saving comes after the gold and the flag change and before FinishTransaction, so the
		// stored game already holds the purchase when the store is told it is complete.
		gc.SaveData();

		SoundManager.Instance.PlaySoundType( ClickerSound.storePurchase, 0.175f, false, false );

		StoreManager.Instance.FinishTransaction( transaction );

		ClickerAnalytics.Instance.ReportRealPurchase( item.Identifier, 0, transaction.Receipt );
	}

	private void OnPurchaseFailed( string error )
	{
		MessagePopup.ShowErrorMessage( "Dialog_PurchaseFailed", "Dialog_Title_Error" );
	}
}
