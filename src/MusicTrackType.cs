/// <summary>
/// The music tracks MusicManager plays: the three main themes, the red-button screen's track and
/// its follow-up, and the wheel's track and its follow-up.
/// </summary>
public enum MusicTrackType
{
    Main0,
    Main1,
    Main2,
    Button,
    ButtonPost,
    Wheel,
    WheelPost,
}
