/*
 * Shows one investor upgrade cell. Most IListItem members read the wrapped Investor, and their
 * setters ignore the value. Each frame the cell updates its buy button and its price or unlock
 * text. It stays active only while the investor is unbought and the manager allows it to be shown.
 * A purchase goes from OnPurchaseCell through an optional confirmation to PurchaseAgreed, which
 * deducts shares and triggers "Remove". OnRemoveAnimationComplete then marks the investor bought,
 * updates the grid, notifies InvestorManager and saves.
 */
using UnityEngine;
using System.Collections.Generic;

public class InvestorObjectController : MonoBehaviour, IListItem
{
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UILabel costLabel;
	public UISprite imageSprite;
	public UISprite buyButton;
	public BoxCollider buyCollider;
	public string purchaseableImageName = "ButtonOrangeUp";
	public string unpurchaseableImageName = "ButtonSteelUp";
	private ItemListController _ilController;
	private Investor _investor;
	private bool _isPurchaseable = false;
	private bool _canBeShown = false;
	
	/// <summary>
	/// Assigning an investor copies its name, description and image into whichever labels are set.
	/// </summary>
	public Investor Investor{
		get{return _investor;}
		set{
			_investor = value;
			if(nameLabel != null)
				nameLabel.text = _investor.ItemName;
			
			if(descriptionLabel != null)
				descriptionLabel.text = _investor.Description;
			if(imageSprite != null)
				imageSprite.spriteName = _investor.ImageName;
		}
	}
	
	public bool IsPurchaseable{
		// The getter reads the investor directly; the stored flag only lets the setter swap the
		// button image when the value changes.
		get{return Investor.IsPurchasable && Investor.IsUnlocked;}
		set
		{
			if(value != _isPurchaseable)
			{
				ShowPurchaseableImage(value);
			}
			_isPurchaseable = value;
		}
	}
	
	public bool IsUnlocked{
		get{return Investor.IsUnlocked;}
	}
	
	#region IListItem implementation
	
	/// <summary>
	/// Every getter in this region reads the Investor, and the empty setters discard their value.
	/// </summary>
	public string ObjectId{
		get{return Investor.ObjectId;}
		set{}
	}
	
	public string ItemName{
		get{return Investor.ItemName;}
		set{}
	}
	
	public ClickerConstants.TopicType ItemTopic{
		get{return Investor.ItemTopic;}
		set{}
	}
	
	public ClickerConstants.UpgradeType UpgradeType
	{
		get{return Investor.UpgradeType;}
		set{}
	}
	
	public ClickerConstants.CashType CashType
	{
		get{return Investor.CashType;}
		set{}
	}
	
	public double Reward
	{
		get{return Investor.Reward;}
		set{}
	}
	
	public double Price
	{
		get{return Investor.Price;}
		set{}
	}
	
	public double StartingPrice
	{
		get{return Investor.StartingPrice;}
		set{}
	}
	
	public bool IsPurchased
	{
		get{return Investor.IsPurchased;}
		set{}
	}

	public bool CanBeShown
	{
		get{return _canBeShown;}
		set{
			_canBeShown = value;
			SetCellActivity();
		}
	}
		
	public void SetData (Dictionary<string, object> data)
	{
    }
	#endregion
	
	private void UpdateTextDisplay()
	{
		// Purchasable cells show the price followed by a localized shares word. Otherwise the
		// label shows four times the price as the unlock point, with a lock icon. Example: a price
		// of 10 shows "Unlocks at 40".
		if(Investor != null && costLabel != null && IsPurchaseable)
		{
			ClickerHelpers.PrettyPrintDoubleWithLabelStrippingZeros(Investor.Price, costLabel, 2);
            costLabel.text = costLabel.text + " " + LocalizationManager.Instance.GetLocalizedText("Misc_Shares", "Shares");
            imageSprite.spriteName = _investor.ImageName;
		}
		else if(Investor != null && costLabel != null)
		{
			costLabel.text = LocalizationManager.Instance.GetLocalizedText("Investor_Locked_First", "Unlocks at") + " " + ClickerHelpers.PrettyPrintDouble(Investor.Price * 4, 0);
            imageSprite.spriteName = "lockicon";
		}		
	}
	
	private void UpdateCost()
	{
		Investor.UpdateCost();
		UpdateTextDisplay();
	}
	
	public void ResetData()
	{
		if(Investor != null)
			Investor.ResetData();
		if(buyCollider != null)
			buyCollider.enabled = true;
	}
	
	private void Start()
	{
		if(buyButton != null)
			buyButton.spriteName = unpurchaseableImageName;
		// The ItemListController sits on the grandparent transform; OnRemoveAnimationComplete
		// skips the grid update if none is found.
		_ilController = transform.parent.parent.GetComponent<ItemListController>();

		// Applies the initial CanBeShown, which stays false until the manager sets it, so a cell
		// that is not shown deactivates itself here.
		SetCellActivity();
	}
	
	private void Update()
	{
		if(Investor != null)
		{
			// Runs every frame, so the button and text follow price and unlock changes without any
			// events.
			ShowPurchaseableImage(Investor.IsPurchasable && Investor.IsUnlocked);
			UpdateTextDisplay();
		}
	}

	private void ShowPurchaseableImage(bool show)
	{
		if(buyButton != null)
		{
			buyButton.spriteName = show ? purchaseableImageName : unpurchaseableImageName;
			// Disabling the collider as well as changing the sprite stops unpurchasable buttons
			// from taking clicks.
			if(buyButton.transform.GetComponent<Collider>() != null)
				buyButton.transform.GetComponent<Collider>().enabled = show;
		}
	}
	
	public void ToDictionary(Dictionary<string, object> data)
	{
		Dictionary<string, object> results = new Dictionary<string, object>();
		results.Add("IsPurchased", Investor.IsPurchased);
		// Only the purchased flag is saved, under the investor's ObjectId; Dictionary.Add throws
		// if another item already used that id.
		data.Add(Investor.ObjectId, results);
	}
	
	public void FromDictionary(Dictionary<string, object> data)
	{
		object value = null;
		
		if(data.TryGetValue("IsPurchased", out value))
		{
			// Convert.ToBoolean accepts either a stored bool or a "True"/"False" string.
			Investor.IsPurchased = System.Convert.ToBoolean(value);
			if(Investor.IsPurchased)
			{
				InvestorManager.Instance.InvestorUpgradePurchased(this, true);
			}
		}
		
		// Runs even when the key is missing, so cost and text are always recomputed after loading.
		UpdateCost();
	}

	public void OnPurchaseCell()
	{
		if(Investor.IsPurchasable)
		{
			// Example: a price of 30 against 100 current shares gives 0.3 and asks for
			// confirmation; a price of 20 gives 0.2 and buys straight away.
			double result = Price / InvestorManager.Instance.CurrentInvestorTotal;
			if(result >= 0.25)
			{
				string titleMessage =  LocalizationManager.Instance.GetLocalizedText("Dialog_InvestorPurchase_Agree_Title", "Perk Purchase");
				string description = LocalizationManager.Instance.GetLocalizedText("Dialog_InvestorPurchase_Agree_Description", "You are about to spend 25% or more of your shares. \n\nAre you sure?");
				
				PopupDialog.Instance.ShowYesNoDialog(titleMessage, description, null, PurchaseAgreed, true, ClickerSound.selection);
			}
			else
			{
				PurchaseAgreed();
			}
		}
	}
	
	private void PurchaseAgreed()
	{
		// Nothing happens when shares are short. On success the collider is disabled so the cell
		// cannot be bought again while the animation plays.
		if(InvestorManager.Instance.RemoveInvestors(Price))
		{
			if(buyCollider != null)
				buyCollider.enabled = false;
			SoundManager.Instance.PlaySoundType (ClickerSound.buyUpgrade, 0.15f, false, false);
			Animator anim = GetComponent<Animator>();
			if(anim != null)
				anim.SetTrigger("Remove");
		}
	}
	
	public void OnRemoveAnimationComplete()
	{
		// Marked bought before the grid update, the manager call and the save, so all three see it
		// as purchased.
		Investor.IsPurchased = true;
		if(_ilController != null)
			_ilController.UpdateGrid(false);
		InvestorManager.Instance.InvestorUpgradePurchased(this);
		ClickerGameController.Instance.SaveData();
	}
	
	public bool IsAvailableForPurchase ()
	{
		return Investor.IsPurchasable && !Investor.IsPurchased;
	}

	private void SetCellActivity()
	{
		bool isActive = false;
		// The cell is inactive once bought, or while it is not allowed to be shown.
		isActive = (!Investor.IsPurchased && CanBeShown == true);
		gameObject.SetActive(isActive);
	}
}
