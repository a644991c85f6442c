using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mutant perk cell, paid for with mutants, with icons looked up in the parent's
/// InvestorImageDatabase. A perk stays locked until the mutants held reach LockedPrice.
/// </summary>
public class DCInvestorObjectController : DCListObjectController
{
  /// <summary>
  /// The mutants needed to unlock the perk: four times its price, e.g. price 50 needs 200.
  /// </summary>
  public double LockedPrice
  {
    get { return Price * 4; }
  }

  #region implemented abstract members of DCListObjectController

  public override bool AttemptPurchase()
  {
    // Returns false when the mutants are not enough, and the purchase flow then stops.
    return InvestorManager.Instance.RemoveInvestors(Price);
  }

  public override bool UpdatePurchaseable()
  {
    double mutants = InvestorManager.Instance.CurrentInvestorTotal;
    return mutants >= Price && mutants >= LockedPrice;
  }

  protected override void ApplyUpgrade()
  {
    InvestorManager.Instance.InvestorUpgradePurchased(this);
  }

  protected override void LoadImage(Dictionary<string,object> data)
  {
    if (data != null && data.ContainsKey("Image"))
    {
      LoadImage(data["Image"].ToString());
    }
  }

  protected override void LoadImage(DCListItem data)
  {
    if (data != null)
    {
      LoadImage(data.Image);
    }
  }

  public override void ToDictionary (Dictionary<string, object> data)
  {
    Dictionary<string, object> dic = new Dictionary<string, object>();
    dic.Add("IsPurchased", IsPurchased);
    data.Add(ObjectId, dic);
  }

  public override void FromDictionary (Dictionary<string, object> data)
  {
    object val = null;
    if(data.TryGetValue("IsPurchased", out val)) {
      IsPurchased = System.Convert.ToBoolean(val);
    }
  }

  #endregion

  void LoadImage(string image)
  {
    if (IconImage != null && image != null)
    {
      // If the parent has no database or no such sprite, the previous sprite stays.
      InvestorImageDatabase images = transform.parent.GetComponent<InvestorImageDatabase>();
      if (images != null && images.Sprites.ContainsKey(image))
      {
        IconImage.sprite = images.Sprites[image];
      }
    }
  }
}
