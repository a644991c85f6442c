/*
 * Builds an investor record from a parsed data dictionary and answers purchase and unlock
 * questions by comparing its price against InvestorManager's running investor total. The display
 * name and description are looked up through LocalizationManager using the ObjectId, and the
 * values from the data are only the fallback. UpdateCost and ResetData restore the price and
 * purchase flag to their starting state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Investor {
	
	public Investor(){
		
	}
	
	public Investor(Dictionary<string, object> data){
		if(data != null) {
			if(data.ContainsKey("ObjectId")){
				ObjectId = data["ObjectId"].ToString();
			}
			if(data.ContainsKey("Name")) {

				ItemName = data["Name"].ToString();
			}
			if(data.ContainsKey("Description")) {

				Description = data["Description"].ToString();
			}
			// Enum.Parse is case-sensitive here and throws on a name that is not in the enum, so
			// one bad "Game", "Type" or "CashType" value aborts the whole constructor.
			if(data.ContainsKey("Game")) {
				string type = data["Game"].ToString();
				ItemTopic = (ClickerConstants.TopicType) Enum.Parse(typeof(ClickerConstants.TopicType), type);
			}
			if(data.ContainsKey("Type")) {
				string type = data["Type"].ToString();
				UpgradeType = (ClickerConstants.UpgradeType) Enum.Parse(typeof(ClickerConstants.UpgradeType), type);
			}
			if(data.ContainsKey("CashType")) {
				string type = data["CashType"].ToString();
				CashType = (ClickerConstants.CashType) Enum.Parse(typeof(ClickerConstants.CashType), type);
			}
			if(data.ContainsKey("Amount")) {
				Reward = JSONTools.ReadDouble(data["Amount"]);
			}
			if(data.ContainsKey("Cost")) {
				// The cost is stored twice: StartingPrice keeps the base value and Price is the
				// working value that UpdateCost later resets to it.
				double cost = JSONTools.ReadDouble(data["Cost"]);
				StartingPrice = cost;
				Price = StartingPrice;
			}
			if(data.ContainsKey("Image")) {
				ImageName = data["Image"].ToString();
			}
		
		}
	}
	
	public string ObjectId { get; set;}
	
	private string _itemName;
	public string ItemName 
	{
		get 
		{	
			// The localization key is ObjectId + "_Name"; if no text is found for it, the "Name"
			// value read in the constructor is returned.
			return LocalizationManager.Instance.GetLocalizedText(ObjectId + "_Name", _itemName);
		}
		set 
		{
			_itemName = value;
		}
	}
	
	private string _description;
	public string Description 
	{
		get 
		{			
			return LocalizationManager.Instance.GetLocalizedText(ObjectId + "_Description", _description);
		}
		set
		{
			_description = value;
		}
	}

	public ClickerConstants.TopicType ItemTopic { get; set;}
	public ClickerConstants.UpgradeType UpgradeType { get; set;}
	public ClickerConstants.CashType CashType { get; set;}
	public double Reward { get; set;}
	public double StartingPrice { get; set;}
	public double Price { get; set;}
	public string ImageName { get; set; }
	
	public bool IsPurchased { get; set;}

	
	public bool IsPurchasable 
	{
		get { return InvestorManager.Instance.CurrentInvestorTotal >= Price; }
	}

	public bool IsUnlocked 
	{
		// Unlocking needs four times the price, so an investor priced 10 unlocks once the total
		// reaches 40 but is purchasable from 10.
		get { return InvestorManager.Instance.CurrentInvestorTotal >= Price * 4; }
	}
	
	public void UpdateCost(){
		Price = StartingPrice;
	}
	
	/// <summary>
	/// Only the purchase flag is cleared; the price is left as it is until UpdateCost runs.
	/// </summary>
	public void ResetData(){
		IsPurchased = false;
	}
}
