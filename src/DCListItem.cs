/*
 * A plain data record for one upgrade entry, filled from a dictionary row. SetData reads only the
 * keys it finds; Enum.Parse throws when a "Game", "Type" or "CashType" value is not a member name.
 * Only the purchased flag is saved and restored, keyed by ObjectId.
 */
using System;
using System.Collections.Generic;

public class DCListItem : IListItem
{
  public int Index { get; set; }
  public string ObjectId { get; set; }
  public string ItemName { get; set; }
  public ClickerConstants.TopicType ItemTopic { get; set; }
  public ClickerConstants.UpgradeType UpgradeType { get; set; }
  public ClickerConstants.CashType CashType { get; set; }
  public Double Reward { get; set; }
  public Double Price { get; set; }
  /// <summary>
  /// Shared with the cell controller that shows this entry: OnPurchaseCell sets it, ResetData
  /// clears it.
  /// </summary>
  public bool IsPurchased { get; set; }
  public string Description { get; set; }
  public Double Amount { get; set; }
  public string Image { get; set; }

  public void SetData (Dictionary<string, object> data)
  {
    if (data != null)
    {
      if (data.ContainsKey("ObjectId"))
      {
        ObjectId = data["ObjectId"].ToString();
      }

      if (data.ContainsKey("Game"))
      {
        string gameStr = data["Game"].ToString();
        ItemTopic = (ClickerConstants.TopicType)Enum.Parse(typeof(ClickerConstants.TopicType), gameStr);
      }

      if (data.ContainsKey("Name"))
      {
        ItemName = data["Name"].ToString();
      }

      if (data.ContainsKey("Amount"))
      {
        // "Amount" is parsed before "Description" so that the amount can fill the description's
        // {0} placeholder.
        Amount = JSONTools.ReadDouble(data["Amount"]);
      }

      if (data.ContainsKey("Description"))
      {
        string description = data["Description"].ToString();
        // Example: "Earn {0}" with Amount 1500 gives "Earn 1,500"; the group separator follows the
        // current culture.
        Description = string.Format(description,Amount.ToString("N0"));
      }

      if (data.ContainsKey("Type"))
      {
        string typeStr = data["Type"].ToString();
        UpgradeType = (ClickerConstants.UpgradeType)Enum.Parse(typeof(ClickerConstants.UpgradeType), typeStr);
      }

      if (data.ContainsKey("Amount"))
      {
        // Reward takes the same "Amount" value as Amount.
        Reward = JSONTools.ReadDouble(data["Amount"]);
      }

      if (data.ContainsKey("Cost"))
      {
        Price = JSONTools.ReadDouble(data["Cost"]);
      }

      if (data.ContainsKey("CashType"))
      {
        string typeStr = data["CashType"].ToString();
        CashType = (ClickerConstants.CashType)Enum.Parse(typeof(ClickerConstants.CashType), typeStr);
      }

      if (data.ContainsKey("Image"))
      {
        Image = data["Image"].ToString();
      }
    }
  }

  /// <summary>
  /// Adds a nested dictionary under ObjectId. Dictionary.Add throws if that key is already present.
  /// </summary>
  public void ToDictionary (Dictionary<string, object> data)
  {
    Dictionary<string, object> dic = new Dictionary<string, object>();
    dic.Add("IsPurchased", IsPurchased);
    data.Add(ObjectId, dic);
  }

  public void FromDictionary (Dictionary<string, object> data)
  {
    object val = null;
    if(data.TryGetValue("IsPurchased", out val)) {
      IsPurchased = System.Convert.ToBoolean(val);
    }
  }

  public void ResetData()
  {
    IsPurchased = false;
  }
}
