/*
 * Represents one buyable casino entry in a list. SetData fills its labels and fields from a
 * configuration dictionary, and ToDictionary and FromDictionary save and restore only its
 * purchased flag. The keys ObjectId, Game, Name, Description, Cost and CashType are each optional.
 * The cost label is redrawn from whatever price and cash type are held after parsing. ResetData
 * clears the purchased flag and leaves the parsed configuration alone.
 */
using UnityEngine;
using System.Collections.Generic;

public class CasinoObjectController : MonoBehaviour, IListItem {

	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public UILabel costLabel;
	public UISprite buyButton;

	public string purchaseableImageName = "ButtonOrangeUp";
	public string unpurchaseableImageName = "ButtonSteelUp";

	private string _itemName = null; 
	public string ItemName {
		get { 
			return _itemName; 
		} 
		set {
			_itemName = value;
		}
	}

	public string ObjectId { get; set; }

	private ClickerConstants.TopicType _itemTopic;
	public ClickerConstants.TopicType ItemTopic {
		get { 
			return _itemTopic; 
		} 
		set {
			_itemTopic = value;
		}
	}

	private ClickerConstants.UpgradeType _upgradeType;
	public ClickerConstants.UpgradeType UpgradeType {
		get { 
			return _upgradeType; 
		} 
		set {
			_upgradeType = value;
		}
	}

	private ClickerConstants.CashType _cashType;
	public ClickerConstants.CashType CashType {
		get { 
			return _cashType; 
		} 
		set {
			_cashType = value;
		}
	}

	private double _reward = 0;
	public double Reward {
		get { 
			return _reward; 
		} 
		set {
			_reward = value;
		}
	}
	
	private double _price = 0;
	public double Price {
		get { 
			return _price; 
		} 
		set {
			_price = value;
		}
	}

	private bool _isPurchased;
	public bool IsPurchased {
		get {
			return _isPurchased;
		}
		set {
			_isPurchased = value;
		}
	}

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}	
		
	/// <summary>
	/// Reads each known key when present and leaves the field unchanged when the key is absent. A
	/// Game or CashType string that is not an enum member name makes Enum.Parse throw, which stops
	/// parsing before the cost label is drawn.
	/// </summary>
	public void SetData(Dictionary<string, object> data) {
		if (data != null) {
			if (data.ContainsKey("ObjectId")) {
				ObjectId = data["ObjectId"].ToString();
			}

			if (data.ContainsKey("Game")) {
				string topicString = data["Game"].ToString();
				_itemTopic =  (ClickerConstants.TopicType)System.Enum.Parse(typeof(ClickerConstants.TopicType), topicString);
			}
			
			// The name is stored only when a name label is assigned, so ItemName stays null on an
			// entry without one.
			if (nameLabel != null && data.ContainsKey("Name")) {
				string name = data["Name"].ToString();
				nameLabel.text = name;
				_itemName = name;
			}

			if (descriptionLabel != null && data.ContainsKey("Description")) {
				descriptionLabel.text = data["Description"].ToString();
			}

			if (data.ContainsKey("Cost")) {
				double cost = JSONTools.ReadDouble(data["Cost"]);

				_price = cost;
			}

			if (data.ContainsKey("CashType")) {
				string cashTypeString = data["CashType"].ToString();
				_cashType =  (ClickerConstants.CashType)System.Enum.Parse(typeof(ClickerConstants.CashType), cashTypeString);
			}

			// Drawn whenever data is non-null, even without Cost or CashType keys. In that case
			// the previously held price and cash type are shown, formatted with the argument 2.
			costLabel.text = ClickerHelpers.FormatCost(_price, _cashType, 2);
		}
	}

	public void ResetData() {
		IsPurchased = false;
	}

	/// <summary>
	/// Writes a nested dictionary holding only IsPurchased under this entry's ObjectId.
	/// Dictionary.Add throws if the target already has that key or ObjectId is null.
	/// </summary>
	public void ToDictionary(Dictionary<string, object> data) {
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("IsPurchased", IsPurchased);
		data.Add(ObjectId, dict);
	}
		
	/// <summary>
	/// Expects the inner per-entry dictionary written by ToDictionary, not the outer one keyed by
	/// ObjectId. A missing IsPurchased key leaves the flag unchanged, and Convert.ToBoolean also
	/// accepts strings such as "True".
	/// </summary>
	public void FromDictionary(Dictionary<string, object> data) {
		object purchasedValue;
		if (data.TryGetValue("IsPurchased", out purchasedValue)) {
			IsPurchased = System.Convert.ToBoolean(purchasedValue);
		}
	}	
}
