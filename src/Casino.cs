/*
 * Holds one casino's record, filled from a parsed data dictionary, and works out localization
 * keys, its purchased state and whether the player's cash covers its cost.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Casino {

	public Casino(){

	}
	
	/// <summary>
	/// A null dictionary or a missing key leaves that property at its default, so CasinoCost stays
	/// 0 and the casino then counts as purchased.
	/// </summary>
	public Casino(Dictionary<string, object> data){
		if(data != null) {
			if(data.ContainsKey("ObjectId")){
				ObjectId = data["ObjectId"].ToString();
			}
			if(data.ContainsKey("Cost")) {
				CasinoCost = Convert.ToDouble(data["Cost"]);
			}
			if(data.ContainsKey("GooglePlayAchievement")) {
				GooglePlayAchievement = data["GooglePlayAchievement"].ToString();
			}
		}
	}

	public string ObjectId { get; set;}
	public string GooglePlayAchievement { get; set;}
	/// <summary>
	/// This returns a localization key built from the id, not display text; an id "A" gives
	/// "A_Name".
	/// </summary>
	public string CasinoName { get{ return ObjectId + "_Name"; } }
	public string CasinoDescription { get{ return ObjectId + "_Description"; } }
	
	public double CasinoCost { get; set;}
	public double PriceModifier { get; set;}
	public double ProfitModifier { get; set;}
	
	private bool _isPurchased;
	
	public bool IsPurchased 
	{
		get 
		{ 
			// A casino with zero cost always reports purchased, whatever the stored flag says.
			return CasinoCost == 0 ? true : _isPurchased; 
		}
		set {_isPurchased = value;}
	}	
	
	public bool IsPurchaseable
	{
		get{return ClickerGameController.Instance.CurrentCashTotal >= CasinoCost;}
	}
}
