/// <summary>
/// One row of the level table: a room reaches the level once its count is at least xp, and the
/// level's band ends at nextXp. A new GameLevel is the starting level 0.
/// </summary>
public class GameLevel
{
    public int level;
    public ClickerConstants.Rarity rarity;
    public int starCount;
    public double bonus;
    public ClickerConstants.UpgradeType type;
    public int xp;
    public int nextXp;
}
