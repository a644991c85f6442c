/*
 * A concrete upgrade cell. It buys with cash through ClickerGameController.RemoveCash, counts as
 * affordable whenever the cash total reaches the price, and reports a purchase to UpgradesManager.
 * Icons are looked up by name in a PerksImageDatabase on the parent object. The saved state adds
 * UpgradeIndex to the purchased flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class DCUpgradeObjectController : DCListObjectController
{
  #region implemented abstract members of DCListObjectController

  public override bool AttemptPurchase()
  {
    // A false result from RemoveCash stops OnPurchaseCell before any purchase step runs.
    return ClickerGameController.Instance.RemoveCash(Price);
  }

  public override bool UpdatePurchaseable()
  {
    return ClickerGameController.Instance.CurrentCashTotal >= Price;
  }

  protected override void ApplyUpgrade()
  {
    UpgradesManager.Instance.UpgradePurchased(this, false);
  }

  protected override void LoadImage(Dictionary<string,object> data)
  {

    if (data != null && data.ContainsKey("Image"))
    {
      string image = data["Image"].ToString();
      if (IconImage != null)
      {
        // Looks only at the direct parent. An unknown image name leaves the current sprite
        // unchanged.
        PerksImageDatabase perks = transform.parent.GetComponent<PerksImageDatabase>();
        if(perks != null && perks.Sprites.ContainsKey(image))
        {
          IconImage.sprite = perks.Sprites[image];
        }
      }
    }
  }

  protected override void LoadImage(DCListItem data)
  {
    if (data != null && IconImage != null)
    {
      PerksImageDatabase perks = transform.parent.GetComponent<PerksImageDatabase>();
      if(perks != null && perks.Sprites.ContainsKey(data.Image))
      {
        IconImage.sprite = perks.Sprites[data.Image];
      }
    }
  }

  public override void ToDictionary (Dictionary<string, object> data)
  {
    Dictionary<string, object> dic = new Dictionary<string, object>();
    dic.Add("IsPurchased", IsPurchased);
    dic.Add("UpgradeIndex", m_upgradeIndex);
    // Add throws if another entry has already saved under the same ObjectId.
    data.Add(ObjectId, dic);
  }

  public override void FromDictionary (Dictionary<string, object> data)
  {
    object val = null;
    if(data.TryGetValue("IsPurchased", out val)) {
      IsPurchased = System.Convert.ToBoolean(val);
    }
    if(data.TryGetValue("UpgradeIndex", out val)) {
      // Unboxing requires the stored value to be a boxed long; a boxed int would throw
      // InvalidCastException.
      m_upgradeIndex = (int)((long)val);
    }
  }

  #endregion
}
