/// <summary>
/// The perk icons, looked up by the upgrade rows' "Image" name as the mutant perks' icons are.
/// </summary>
public class PerksImageDatabase : InvestorImageDatabase
{
}
