/*
 * A UserConfig asset holds a username and three boot flags. UserConfigManager is a lazily found
 * singleton that sets CurrentConfig on first access.
 */
using MelriLor.Core;
using UnityEngine;

[AssetCreator]
public class UserConfig : ScriptableObject
{
  public string Username;
  public bool ResetProfileOnBoot, SkipTutorial, IgnoreServerPayload;
}

public class UserConfigManager : MonoBehaviour
{
  private static UserConfigManager s_instance = null;
  public static UserConfigManager Instance
  {
    get
    {
      if (s_instance == null)
      {
        s_instance = FindObjectOfType<UserConfigManager>();
        // A UserConfigManager must exist in the scene; otherwise s_instance is null here.
        s_instance.Initialise();
      }
      return s_instance;
    }
  }

  public UserConfig DefaultConfig;
  public UserConfig[] UserConfigs;

  public UserConfig CurrentConfig { get; private set; }

  private void Initialise()
  {
    CurrentConfig = DefaultConfig;

    // CurrentConfig ends up as the value that ProjectConfig returns.
    CurrentConfig = ProjectConfig.Instance.GetConfig<UserConfig>();
  }
}
