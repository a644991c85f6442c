/*
 * Requests the latest remote config from the PCubed RemoteConfigService and passes the game_data
 * text from the downloaded bundle to OnRemoteConfigLoaded. LoadConfigs is held back by
 * m_nextRefreshTime and by a pending operation. The download callback clears the operation and
 * sets the next allowed refresh 300 seconds ahead on success or 10 seconds on failure. Listeners
 * receive null when nothing usable was loaded.
 */
using System;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using MelriLor.Core;
using MelriLor.Core.Storage;
using MelriLor.Notifications;
using UnityEngine;

public class RemoteConfigManager
{
    public const int RemoteConfigAppVersion = 0;
    public const string RemoteConfigResourceName = "GameData";
    private const float RefreshTimeSuccess = 300f;
    private const float RefreshTimeFailure = 10f;

    public Action OnRemoteConfigLoading;
    public Action<string> OnRemoteConfigLoaded;

    private AsyncPCubedOperation<bool> m_pcubedOperation;
    private float m_nextRefreshTime;

    /// <summary>
    /// The manager argument is not stored; both fields start cleared, so the first LoadConfigs call
    /// can run at once.
    /// </summary>
    public RemoteConfigManager(TIRPCubedManager pcubedManager)
    {
        m_pcubedOperation = null;
        m_nextRefreshTime = 0;
    }

    public void LoadConfigs()
    {
        // Returns quietly while a request is pending or before the refresh time has passed, so
        // repeated calls never stack requests.
        if (!CanRefreshConfigs || m_pcubedOperation != null)
        {
            return;
        }

        var remoteConfigService = CoreObjectManager.ServiceManager.GetService<RemoteConfigService>();
        if (remoteConfigService == null)
        {
            return;
        }

        remoteConfigService.AppVersionForConfigs = RemoteConfigAppVersion;
        m_pcubedOperation = remoteConfigService.RequestLatestConfig(false, OnRemoteConfigDownloaded);
        // The loading event fires only after a request has actually been issued.
        if (OnRemoteConfigLoading != null)
        {
            OnRemoteConfigLoading();
        }
    }

    public bool CanRefreshConfigs
    {
        get
        {
            return Time.realtimeSinceStartup > m_nextRefreshTime;
        }
    }

    private void OnRemoteConfigDownloaded(bool success)
    {
        // Cleared first so that a later LoadConfigs call is not blocked by this finished request.
        m_pcubedOperation = null;
        string remoteConfigData = null;

        if (success)
        {
            var remoteConfigService = CoreObjectManager.ServiceManager.GetService<RemoteConfigService>();
            var gameDataResource = remoteConfigService.GetResource(RemoteConfigResourceName);
            if (gameDataResource != null && gameDataResource.Payload != null && gameDataResource.Payload.assetBundle != null)
            {
                var textAsset = gameDataResource.Payload.assetBundle.LoadAsset<TextAsset>("game_data");
                if (textAsset != null)
                {
                    Log.Debug("RemoteConfigService payload loaded successfully");
                    remoteConfigData = textAsset.text;
                    m_nextRefreshTime = Time.realtimeSinceStartup + RefreshTimeSuccess;
                }
            }
        }

        // Covers both a failed download and a successful one that lacked a usable bundle or text
        // asset.
        if (remoteConfigData == null)
        {
            Log.Warning("RemoteConfigService failed to download config successfully");
            m_nextRefreshTime = Time.realtimeSinceStartup + RefreshTimeFailure;
        }

        if (OnRemoteConfigLoaded != null)
        {
            OnRemoteConfigLoaded(remoteConfigData);
        }
    }
}
