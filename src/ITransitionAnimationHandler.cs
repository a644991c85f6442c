/// <summary>
/// Told when its enter, reopen or exit transition animation ends.
/// </summary>
public interface ITransitionAnimationHandler
{
    void OnEnterAnimationComplete();
    void OnReopenAnimationComplete();
    void OnExitAnimationComplete();
}
