/// <summary>
/// Tells DeviceMusicChangeHandler whether music from another app is playing on the device.
/// </summary>
public interface IDeviceMusicChangeListener
{
  void RegisterAudioEventCallback(string gameobjectReceiverName, string methodReceiverName);
  bool IsActive();
}
