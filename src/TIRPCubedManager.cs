using System;
using MelriLor.Core;
using MelriLor.Core.Networking;
using MelriLor.Core.Storage;
using MelriLor.Notifications;
using MelriLor.PCubed;
using MelriLor.PCubed.AppIntegration;
using MelriLor.PCubed.Services;
using MelriLor.PCubed.Tasks;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implementation in to have client talk directly with PCubed
/// </summary>
public class TIRPCubedManager : Singleton<TIRPCubedManager>
{
    [SerializeField]
    private ConnectionConfig m_connectionConfigProduction;

    [SerializeField]
    private ConnectionConfig m_connectionConfigTest;

    [SerializeField]
    private int m_secondsBetweenOnlineCheck;

    [SerializeField]
    private int m_numOnlineCheckAttempts;

    //profile keys
    const string c_profileKeyPCubedUserType = "PCUB_user_auth_type";
    const string c_profileKeyPCubedUserAuthID = "PCUB_user_auth_id";
    const string c_profileKeyPCubedUserToken = "PCUB_user_auth_token";
    const string c_profileKeyDeviceRegisteredForPush = "DEV_push_registered";

    /// <summary>
    /// Event fired when the connection to PCubed is complete
    /// </summary>
    public Action<bool> OnPCubedLoggedIn;

    /// <summary>
    /// Manager object that handles loading remote configs from PCubed
    /// </summary>
    private RemoteConfigManager m_remoteConfigManager;

    /// <summary>
    /// The PCubed client manager
    /// </summary>
    public PCubedManager PCubedManager
    {
        get
        {
            // Looked up on every access; PCubedManager must sit on the same game object, otherwise
            // this logs and returns null.
            PCubedManager p3 = GetComponent<PCubedManager>();
            if (p3 == null)
            {
                Log.Error("Please attach the PCubed Manager to this game object");
                return null;
            }

            return p3;
        }
    }

    public RemoteConfigManager RemoteConfigManager
    {
        get {
            return m_remoteConfigManager;
        }
    }

    void Awake()
    {
        // Created in Awake so RemoteConfigManager is non-null for other components from their
        // Start onward.
        m_remoteConfigManager = new RemoteConfigManager(this);
    }

    /// <summary>
    /// Init PCubed and connect
    /// </summary>
    public void Connect()
    {
        // Always uses the production config; the test config is never selected here.
        PCubedManager.Connect(m_connectionConfigProduction);
    }

    /// <summary>
    /// Register the device for push notifications if it was registered before, or on Android
    /// </summary>
    public void Start()
    {    
        bool pushRegistered;
        // Registers again if a previous registration was stored, and always on Android, where no
        // user prompt is assumed here.
        if (KeyValueStorage.TryGetValue(c_profileKeyDeviceRegisteredForPush, out pushRegistered) && pushRegistered
            || (Application.platform == RuntimePlatform.Android))
        {
            PushNotifications.Instance.RegisterDevice();
        }
    }

    /// <summary>
    /// Attempt to connect to PCubed
    /// </summary>
    public IEnumerator WaitForPCubedConnection()
    {
        // Gives the network state one second to settle before counting attempts.
        if (NetworkState.CurrentState == NetworkState.State.Unknown)
        {
            yield return new WaitForSeconds(1.0f /* seconds */);
        }

        // Waits at most about m_numOnlineCheckAttempts times m_secondsBetweenOnlineCheck seconds
        // and ends quietly; callers must check IsReady themselves.
        for (int i = 0; i < m_numOnlineCheckAttempts; i++)
        {
            if (CoreObjectManager.ServerConnection != null && CoreObjectManager.ServerConnection.IsReady)
            {
                break;
            }
            float timeForNextCheck = Time.realtimeSinceStartup + m_secondsBetweenOnlineCheck;
            // While the state is unknown, an attempt takes only one frame, so attempts can be used
            // up quickly.
            if (NetworkState.CurrentState == NetworkState.State.Unknown)
            {
                yield return new WaitForEndOfFrame();
            }
            else
            {
                // Wait until the server connection is ready or until some seconds have elapsed (start of next iteration)
                yield return new WaitUntil(() => (CoreObjectManager.ServerConnection != null && CoreObjectManager.ServerConnection.IsReady) ||
                    (Time.realtimeSinceStartup >= timeForNextCheck));
            }
        }
    }

    /// <summary>
    /// Attempt to login to PCubed
    /// </summary>
    /// <returns>If the login was successful</returns>
    public IEnumerator LoginToPCubed(Action<bool> connectionSuccessfulCallback)
    {
        // Fails at once when not connected; ServerConnection must already exist or this throws.
        if (!CoreObjectManager.ServerConnection.IsReady)
        {
            OnPCubedLoggedInEvent(false, connectionSuccessfulCallback);
            yield break;
        }
        CoreObjectManager.ServerConnection.SetLanguageAcceptHeader(SystemLanguageHeaderMappings.GetHeaderStringFromSystemLanguage(Application.systemLanguage));
        // Null when no credentials are stored; the auto-login task gets that null user.
        User user = GetStoredUser();
        ServerTaskMachine loginMachine = UserLoginTaskMachineFactory.CreateAutoLogin();
        loginMachine.Begin(null, new Dictionary<string, object>() { { "user", user } }, true);

        // Polls once per frame until the login task settles.
        while (loginMachine.TaskResult == ServerTaskMachine.Result.Undetermined)
        {
            yield return false;    
        }

        if (loginMachine.TaskResult == ServerTaskMachine.Result.Success)
        {
            // Callbacks fire before the credentials are saved, so a callback that reads storage
            // still sees the old values.
            OnPCubedLoggedInEvent(true, connectionSuccessfulCallback);
            //Store user credentials
            WriteUserCredentials(CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser);
        }
        else
        {
            OnPCubedLoggedInEvent(false, connectionSuccessfulCallback);
        }
    }

    /// <summary>
    /// The per-call callback runs before the shared event.
    /// </summary>
    private void OnPCubedLoggedInEvent(bool success, Action<bool> connectionSuccessfulCallback)
    {
        if (connectionSuccessfulCallback != null)
        {
            connectionSuccessfulCallback(success);
        }

        if (OnPCubedLoggedIn != null)
        {
            OnPCubedLoggedIn(success);
        }
    }

    /// <summary>
    /// Register device for push notifications
    /// </summary>
    public void RegisterForPushNotifications()
    {
        PushNotifications.Instance.RegisterDevice();
    }

    /// <summary>
    /// Retrieve stored user from local store, if any exists
    /// </summary>
    /// <returns>Stored PCubed User, if available, or null</returns>
    private User GetStoredUser()
    {
        //attempt to retrieve stored user
        User storedUser = null;
        // Credentials are used only when all three keys exist; a partial set counts as no stored
        // user.
        if (KeyValueStorage.Contains(TIRPCubedManager.c_profileKeyPCubedUserType) &&
            KeyValueStorage.Contains(TIRPCubedManager.c_profileKeyPCubedUserToken) &&
            KeyValueStorage.Contains(TIRPCubedManager.c_profileKeyPCubedUserAuthID) )
        {
            storedUser = new User(
                (string) KeyValueStorage.GetValue(TIRPCubedManager.c_profileKeyPCubedUserType, string.Empty),
                (string) KeyValueStorage.GetValue(TIRPCubedManager.c_profileKeyPCubedUserAuthID, string.Empty),
                (string) KeyValueStorage.GetValue(TIRPCubedManager.c_profileKeyPCubedUserToken, string.Empty));
        }
        return storedUser;
    }

    /// <summary>
    /// Store user details in local store
    /// </summary>
    private void WriteUserCredentials(User user)
    {
        UserAuthService mainUserAuthService = user.PrimaryAuthService;
        // Without a primary auth service nothing is written, but storage is still flushed.
        if(mainUserAuthService != null)
        {
            KeyValueStorage.SetValue(TIRPCubedManager.c_profileKeyPCubedUserType, mainUserAuthService.Type);
            KeyValueStorage.SetValue(TIRPCubedManager.c_profileKeyPCubedUserAuthID, mainUserAuthService.ID);
            KeyValueStorage.SetValue(TIRPCubedManager.c_profileKeyPCubedUserToken, mainUserAuthService.Token);
        }
        // Flush makes the written credentials persist.
        KeyValueStorage.Flush();
    }
}
