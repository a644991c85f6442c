/*
 * Base class for one list cell. It binds a data row, shows its name, description and price, and
 * checks every frame whether the player can afford it. Visibility comes from two flags:
 * SetCellActivity shows the object only while it is not purchased and CanBeShown is true, and both
 * property setters call it. A purchase runs through OnPurchaseCell: AttemptPurchase spends the
 * cash, the effect is spawned, the shared data is flagged purchased, ApplyUpgrade runs and data is
 * saved. The list controller then animates the rows and finally calls Refresh. Subclasses supply
 * the purchase rules, the images and saving.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class DCListObjectController : MonoBehaviour, IListItem
{
  public Text NameLabel;
  public Text DescriptionLabel;
  public Text[] CostLabels;
  public Image IconImage;
  public Button PurchaseButton;
  public GameObject PurchaseEffect;

  /// <summary>
  /// Found in Start. OnPurchaseCell and OnPurchaseComplete rely on it.
  /// </summary>
  protected DCListController m_listController;
  /// <summary>
  /// Set only by SetData(DCListItem), even when that value is null. It is the same object held in
  /// the controller's ListItems, so OnPurchaseCell's purchased flag reaches the controller too.
  /// </summary>
  protected DCListItem m_listItem;
  protected int m_upgradeIndex;
  protected bool m_isPurchaseable;
  /// <summary>
  /// Starts false, so SetCellActivity keeps the cell inactive until CanBeShown is set true, as
  /// SetData(DCListItem) does for unpurchased data.
  /// </summary>
  protected bool m_canBeShown = false;
  protected string m_itemName;
  protected string m_description;
  protected ClickerConstants.TopicType m_itemTopic;
  protected ClickerConstants.UpgradeType m_upgradeType;
  protected ClickerConstants.CashType m_cashType;
  protected double m_reward;
  protected double m_price;
  protected double m_amount;
  protected bool m_isPurchased;

  #region IListItem implementation

  public int UpgradeIndex { get { return m_upgradeIndex; } set { m_upgradeIndex = value; } }

  public virtual bool IsPurchaseable
  {
    get { return m_isPurchaseable; }
    // The setter also makes the purchase button interactable or not.
    set { m_isPurchaseable = value; ShowPurchaseableImage(m_isPurchaseable); }
  }

  public virtual bool CanBeShown
  {
    get { return m_canBeShown; }
    set { m_canBeShown = value; SetCellActivity(); }
  }

  public abstract bool AttemptPurchase();
  public abstract bool UpdatePurchaseable();
  protected abstract void ApplyUpgrade();
  protected abstract void LoadImage(Dictionary<string,object> data);
  protected abstract void LoadImage(DCListItem data);

  public virtual string ObjectId { get; set; }
  public virtual string ItemName { get { return m_itemName; } set { m_itemName = value; } }
  public virtual string Description { get { return m_description; } set {m_description = value;} }
  public virtual ClickerConstants.TopicType ItemTopic { get { return m_itemTopic; } set {m_itemTopic = value;} }
  public virtual ClickerConstants.UpgradeType UpgradeType { get { return m_upgradeType; } set {m_upgradeType = value;} }
  public virtual ClickerConstants.CashType CashType { get { return m_cashType; } set { m_cashType = value; } }
  public virtual double Reward { get { return m_reward; } set {m_reward = value;} }
  public virtual double Price { get { return m_price; } set {m_price = value;} }
  public virtual double Amount { get { return m_amount; } set {m_amount = value;} }
  public virtual bool IsPurchased { get { return m_isPurchased; } set { m_isPurchased = value; SetCellActivity(); } }

  public abstract void ToDictionary(Dictionary<string,object> data);
  public abstract void FromDictionary (Dictionary<string,object> data);

  #endregion

  void Start ()
  {
    if (PurchaseButton != null)
    {
      // The button stays off until the first Update checks whether the item can be bought.
      PurchaseButton.interactable = false;
    }
    m_listController = GetComponentInParent<DCListController>();
    SetCellActivity();
  }

  public virtual void Update ()
  {
    // Checks affordability every frame, so the button follows the cash total.
    IsPurchaseable = UpdatePurchaseable();
  }

  /// <summary>
  /// Dictionary binding. ObjectId must be read first, because the name and description keys are
  /// built from it. Null data deactivates the cell.
  /// </summary>
  public virtual void SetData(Dictionary<string, object> data)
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
        m_itemTopic= (ClickerConstants.TopicType)Enum.Parse(typeof(ClickerConstants.TopicType), gameStr);
      }

      if (NameLabel != null && data.ContainsKey("Name"))
      {
        // Example: ObjectId "u1" gives "u1_Name". It is set only when a NameLabel is assigned.
        ItemName = ObjectId+"_Name";
      }

      if (data.ContainsKey("Amount"))
      {
        m_amount = JSONTools.ReadDouble(data["Amount"]);
      }

      if (DescriptionLabel != null && data.ContainsKey("Description"))
      {
        Description = ObjectId+"_Description";
      }

      if (data.ContainsKey("Type"))
      {
        string typeStr = data["Type"].ToString();
        m_upgradeType = (ClickerConstants.UpgradeType)Enum.Parse(typeof(ClickerConstants.UpgradeType), typeStr);
      }

      if (data.ContainsKey("Amount"))
      {
        m_reward = JSONTools.ReadDouble(data["Amount"]);
      }

      if (data.ContainsKey("Cost"))
      {
        m_price = JSONTools.ReadDouble(data["Cost"]);
      }

      if (data.ContainsKey("CashType"))
      {
        string typeStr = data["CashType"].ToString();
        m_cashType = (ClickerConstants.CashType)Enum.Parse(typeof(ClickerConstants.CashType), typeStr);
      }

      LoadImage(data);
      Refresh();
    }
    else
    {
      gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// IsPurchased is set before CanBeShown because CanBeShown is derived from it. Both setters call
  /// SetCellActivity, so the cell ends up active only for unpurchased data. m_upgradeIndex =
  /// data.Index is what GetNextUpgradeData matches against.
  /// </summary>
  public virtual void SetData(DCListItem data)
  {
    if (data != null)
    {
      ObjectId = data.ObjectId;
      m_itemTopic = data.ItemTopic;
      ItemName = ObjectId+"_Name";
      m_amount = data.Amount;
      Description = ObjectId+"_Description";
      m_upgradeType = data.UpgradeType;
      m_reward = data.Reward;
      m_price = data.Price;
      m_upgradeIndex = data.Index;
      m_cashType = data.CashType;
      IsPurchased = data.IsPurchased;
      CanBeShown = !IsPurchased;
      IsPurchaseable = UpdatePurchaseable();

      LoadImage(data);
      Refresh();
    }
    else
    {
      gameObject.SetActive(false);
    }
    m_listItem = data;
  }

  public virtual void Hide ()
  {
    // Both flags are set so that a later SetCellActivity call keeps the cell hidden.
    IsPurchased = true;
    CanBeShown = false;
    gameObject.SetActive (false);
  }

  public virtual void ResetData()
  {
    // CanBeShown is left unchanged, so whether the cell reappears depends on its earlier value.
    IsPurchased = false;
    if (PurchaseButton != null)
    {
      PurchaseButton.interactable = false;
    }
  }

  public virtual void Refresh()
  {
    if (NameLabel != null)
    {
      NameLabel.SetText(ItemName);
    }

    if (DescriptionLabel != null)
    {
      DescriptionLabel.SetText(Description, m_amount);
    }

    // CostLabels must be assigned, since its Length is read. Every cost label shows the same
    // price.
    for (int i = 0; i < CostLabels.Length; ++i)
    {
      ClickerHelpers.PrettyPrintDoubleWithLabelStrippingZeros(m_price, CostLabels[i], 0, true);
    }

    // Re-checks affordability at once instead of waiting for the next frame.
    Update();
  }

  void PopulateWithNextUpgrade()
  {
    transform.SetAsLastSibling();
  }

  void ShowPurchaseableImage(bool show)
  {
    if (PurchaseButton != null)
    {
      PurchaseButton.interactable = show;
    }
  }

  public virtual void OnPurchaseCell()
  {
    if (AttemptPurchase())
    {
      if (PurchaseButton != null)
      {
        PurchaseButton.interactable = false;
      }
      SoundManager.Instance.PlaySoundType(ClickerSound.buyUpgrade, 0.15f, false, false);

      // Checked before anything changes: when this is the only visible cell, the effect is placed
      // over the scroll area.
      bool coverScrollRect = m_listController.IsLastObject();
      CreatePurchaseEffect(coverScrollRect);

      // Flagged before the animation starts, so GetNextUpgradeData and the final Refresh both skip
      // this entry.
      m_listItem.IsPurchased = true;
      ApplyUpgrade();
      ClickerGameController.Instance.SaveData();

      m_listController.AnimateUnpurchaseObjects(transform, () => { OnPurchaseComplete(); });
    }
  }

  public void CreatePurchaseEffect(bool coverScrollRect = false)
  {
    if (PurchaseEffect != null)
    {
      // The effect is first parented with worldPositionStays false, which puts it at that parent's
      // origin. It is then reparented higher up while keeping its world position, so it stays in
      // place while the cell slides or hides. DestroyAfterTimer removes it later.
      var go = Instantiate(PurchaseEffect).transform;
      if(false == coverScrollRect)
      {
        go.SetParent(transform, false);
        go.SetParent(transform.parent.parent, true);
      }
      else
      {
        go.SetParent(transform.parent.parent, false);
        go.SetParent(transform.parent.parent.parent, true);
      }
      go.gameObject.AddComponent<DestroyAfterTimer> ();
      go.gameObject.SetActive(true);
    }
  }

  void SetCellActivity()
  {
    gameObject.SetActive(!m_isPurchased && m_canBeShown);
  }

  /// <summary>
  /// Unlike UpdatePurchaseable in DCUpgradeObjectController, this also requires that the item has
  /// not been bought yet.
  /// </summary>
  public bool IsAvailableForPurchase()
  {
    return (ClickerGameController.Instance.CurrentCashTotal >= Price && !IsPurchased);
  }

  protected void OnPurchaseComplete()
  {
    m_listController.Refresh();
  }
}
