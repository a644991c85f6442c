/*
 * Creates a device-music listener and registers this object's name and OnDeviceAudioChanged as its
 * callback. Each callback pauses the game music while the listener reports active and resumes it
 * otherwise.
 */
using UnityEngine;

public class DeviceMusicChangeHandler : MonoBehaviour
{
  private IDeviceMusicChangeListener m_audioListener;

  private void Awake()
  {
    m_audioListener = new DeviceMusicChangeListener_Stub();
    m_audioListener.RegisterAudioEventCallback(gameObject.name, "OnDeviceAudioChanged");
  }

  public virtual void OnDeviceAudioChanged(string message)
  {
    Debug.Log("DeviceAudioChanged: " + message);
    // With the stub listener IsActive is false, so this path always resumes the music.
    if ( m_audioListener.IsActive() )
    {
      MusicManager.Instance.PauseMusicForDeviceMusic(true);
    }
    else
    {
      MusicManager.Instance.PauseMusicForDeviceMusic(false);
    }
  }
}
