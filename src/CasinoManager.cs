/*
 * Builds a Casino for each controller from game data and keeps their purchase flags. The flags are
 * saved and loaded as a list of strings, and cleared on reset except for the first casino. On a
 * purchase it saves the game, updates that controller's grid and the buy multiplier, and reports
 * analytics and an achievement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJsonEL;

public class CasinoManager : MonoBehaviour
{
    public List<CasinoController> casinoControllers = null;
	public List<Sprite> casinoImages = null;

	
	static private CasinoManager _instance;
	
	
	public static CasinoManager Instance
	{
		get
		{
			if (_instance ==  null )
				_instance = FindObjectOfType(typeof(CasinoManager)) as CasinoManager;
			
			return _instance;
		}
	}	

	public void Setup( List<object> gameData) 
	{
		if ( gameData != null && casinoControllers != null ) 
		{			
			for( int i=0; i < casinoControllers.Count; i++) 
			{
				// Entries are matched by position, so gameData, and casinoImages wherever a
				// controller has an environment image, need at least as many entries as there are
				// controllers.
				var parsedData = gameData[i] as Dictionary<string, object>;
				if ( parsedData != null ) 
				{
					casinoControllers[i].Casino = new Casino( parsedData );
					if( casinoControllers[i].EnvironmentImage != null ) 
					{
						casinoControllers[i].EnvironmentImage.sprite = casinoImages[i];
					}
				}
			}
		}
	}

	public void Reset()
	{
		if ( casinoControllers != null ) 
		{
			for(int i = 0; i < casinoControllers.Count; i++ ) 
			{	
				if ( casinoControllers[i].Casino != null )
				{			
					// The first casino stays purchased across a reset.
					if ( i > 0 )
					{			
						casinoControllers[i].Casino.IsPurchased = false;
					}

					SproingyScrollRect scrollRect = casinoControllers[i].GetComponentInChildren<SproingyScrollRect>(true);
					if ( scrollRect != null )
					{
                        Debug.Log(scrollRect, scrollRect.content.gameObject);
                        // 1 is the top of a vertical scroll rect, so each casino's list is
                        // scrolled back to its start.
                        scrollRect.verticalNormalizedPosition = 1.0f;
					}
				}
			}
		}
	}
	
	public Dictionary<string,object> ToDictionary() 
	{
		var result = new Dictionary<string,object>();
		
        List<object> purchaseList = new List<object>();
        for (int i = 0; i < casinoControllers.Count; i++)
		{
			// Flags are stored as strings in controller order, one for each controller; one
			// without a casino stores False, so the later flags keep their positions.
			purchaseList.Add( ( casinoControllers[i].Casino != null && casinoControllers[i].Casino.IsPurchased ).ToString() );
		}
		result.Add( "Purchased", purchaseList );
		
		return result;
	}
	
	public void FromDictionary( Dictionary<string, object> data )
	{
		object purchasedList = null;
        Debug.Log("\"data\": {0}" + Json.Serialize(data));

		if ( data.TryGetValue( "Purchased", out purchasedList ) == true ) 
		{
			List<object> rawData = purchasedList as List<object>;
			for( int i = 0; i < rawData.Count; i++) 
			{
				if ( casinoControllers != null && casinoControllers[i] != null && casinoControllers[i].Casino != null )
				{	
					// Convert.ToBoolean parses the "True"/"False" strings that ToDictionary
					// writes. A flag is skipped for a controller with no casino.
					casinoControllers[i].Casino.IsPurchased  = Convert.ToBoolean( rawData[i] );
				}
			}
		}
	}
	
	public void OnCasinoPurchase(CasinoController casinoController )
	{
		ClickerGameController gameController = ClickerGameController.Instance;
		
		// The game is saved before the grid and multiplier updates below.
		gameController.SaveData();
		
		Casino casino = casinoController.Casino;
		casinoController.UpdateGrid( false );
        Debug.Log("Purchasing: " + casino.CasinoName);

		gameController.ForceBuyMulitplierUpdate();

		if ( casinoControllers != null ) 
		{
            int index = casinoControllers.IndexOf( casinoController );
			if ( index >= 0 ) 
			{
				// Analytics count casinos from 1, so the third controller, at index 2, reports 3.
				ClickerAnalytics.Instance.ReportCasinoPurchase( index + 1 );
			}

			// The first casino earns no achievement. The third one reports "Environment_2", or its
			// own Google Play code on Android, with a value of 100.
			if ( index > 0 )
			{
				string achnCode = string.Format("Environment_{0}", index);
				if (Application.platform == RuntimePlatform.Android)
				{
					achnCode = casino.GooglePlayAchievement;
				}

				gameController.ReportAchievement(achnCode, 100);	
			}
		}
	}
	
}
