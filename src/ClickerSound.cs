/// <summary>
/// The game's sound effects. SoundManager.SoundClips holds one clip per value, at the value's
/// index, and the "Games" sheet names these values in its UnlockSound column.
/// </summary>
public enum ClickerSound
{
    // The plain UI sound comes first, so it is what an unset sound field plays.
    selection,
    alarm,
    buyBunker,
    buyUpgrade,
    celebration,
    critterKill,
    critterKillVox,
    goldUpgrade,
    levelUpSmall,
    nufPopup,
    platinumUpgrade,
    redButton,
    redButtonCoverOpen,
    silverUpgrade,
    siren,
    storePurchase,
    wheelBigWin,
    wheelSpin,
}
