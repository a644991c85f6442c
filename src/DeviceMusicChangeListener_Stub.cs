/*
 * Implements the device-music listener with no effect: registration does nothing and IsActive
 * always returns false.
 */
using UnityEngine;

public class DeviceMusicChangeListener_Stub : IDeviceMusicChangeListener
{
  public DeviceMusicChangeListener_Stub ()
  {}

  public void RegisterAudioEventCallback(string gameobjectReceiverName, string methodReceiverName)
  {
  }

  public bool IsActive()
  {
    return false;
  }
}
