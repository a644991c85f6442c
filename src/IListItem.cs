using System.Collections.Generic;

/// <summary>
/// One entry of a list: a room, a venue, a perk or a shop item, filled from a config row and saved
/// under its ObjectId.
/// </summary>
public interface IListItem
{
    string ObjectId { get; set; }
    string ItemName { get; set; }
    ClickerConstants.TopicType ItemTopic { get; set; }
    ClickerConstants.UpgradeType UpgradeType { get; set; }
    ClickerConstants.CashType CashType { get; set; }
    double Reward { get; set; }
    double Price { get; set; }
    bool IsPurchased { get; set; }

    void SetData(Dictionary<string, object> data);
    void ResetData();
    void ToDictionary(Dictionary<string, object> data);
    void FromDictionary(Dictionary<string, object> data);
}
