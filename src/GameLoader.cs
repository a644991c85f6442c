/*
 * Drives startup. Start begins loading the online config, waits one frame, then loads the Game
 * scene additively; the two loads run side by side, and each sets its own done flag and calls
 * RefreshLoadingState. Once both are done, the phase waits for the clicker game controller to
 * report GoodToGo, and reaching GameReady deactivates the loading objects. Config comes from the
 * remote config service when the device is online and the reply is non-empty, and that reply is
 * cached as initial data. Otherwise it comes from the cached copy, or failing that from the
 * bundled game_data resource.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MelriLor.Core;
using Storage = MelriLor.Core.Storage;
using MelriLor.Store;

using UnityEngine.SceneManagement;

public class GameLoader : MelriLor.Core.Singleton<GameLoader>
{
	public enum	GameLoadPhase
	{
		WaitingForEverything,
		WaitingForScene,
		WaitingForData,
		WaitingForClickerManager,
		GameReady,
	}

	private bool										m_dataLoaded;
	/// <summary>
	/// Serialized so it can be preset, in which case LoadScene skips loading the scene.
	/// </summary>
	[SerializeField]
	private	bool										m_sceneLoaded;
	/// <summary>
	/// Starts as WaitingForEverything, the enum's first value.
	/// </summary>
	private GameLoadPhase								m_loadPhase;

	private Dictionary<string, List<object>>			m_gameConfigData;
	private	string										m_remoteConfigJson;
	/// <summary>
	/// LoadOnlineData waits until the remote config callback sets this.
	/// </summary>
	private bool										m_remoteConfigDataLoaded;
	private	bool										m_clickerManagerSetupComplete;

    /// <summary>
    /// These objects stay active while loading and are deactivated once the phase becomes
    /// GameReady.
    /// </summary>
    [SerializeField]
    private GameObject[]                                m_loadingObjectsToBeDisabled = new GameObject[0];

    public GameLoadPhase	LoadPhase
	{
		get { return m_loadPhase; }
		private set
		{
			// Objects are toggled only on a real change of phase, so repeated refreshes with the
			// same phase do nothing.
			if (m_loadPhase != value)
			{
				m_loadPhase = value;

				foreach (GameObject go in m_loadingObjectsToBeDisabled)
				{
					go.SetActive(m_loadPhase != GameLoadPhase.GameReady);
				}
			}
		}
	}

	/// <summary>
	/// Sheet name mapped to its rows; null until LoadJSONData has run.
	/// </summary>
	public Dictionary<string, List<object>>	GameConfigData				{ get { return m_gameConfigData; } }

	void	Awake()
	{
		// Having to work this check out manually.
		// because there's same stuff we're destroying in Awake()
		// which means that everything breaks if the instance gets destroyed.
		if (Instance != null && Instance != this)
		{
			// The duplicate deactivates its children before it is destroyed, and is disabled so
			// that its Start never runs and starts a second load.
			foreach (Transform child in transform)
			{
				child.gameObject.SetActive(false);
			}

			Destroy(gameObject);
			enabled = false;
			return;
		}
		
		// The surviving instance makes sure its children are active.
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(true);
		}
	}
	
	// Use this for initialization
	private IEnumerator Start()
	{
		StartCoroutine(LoadOnlineData());

		// One frame passes between starting the data load and starting the scene load.
		yield return null;

		StartCoroutine(LoadScene());
	}

	private IEnumerator LoadScene()
	{
		if (!m_sceneLoaded)
		{
			// Additive, so the scene holding this loader stays loaded alongside Game.
			yield return SceneManager.LoadSceneAsync("Game", LoadSceneMode.Additive);
		}

		m_sceneLoaded = true;

		RefreshLoadingState();
	}

	private	IEnumerator		LoadOnlineData()
	{
		TIRPCubedManager.Instance.Connect();
		// The connection must finish before login starts; login is started but not waited on.
		yield return StartCoroutine(TIRPCubedManager.Instance.WaitForPCubedConnection());

        StartCoroutine(TIRPCubedManager.Instance.LoginToPCubed(null));

		// When offline, no remote config is requested and the store catalogue is not updated.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Log.Debug("Internet not reachable");
			GetLocalParseData();
		}
		else
		{
        // Load remote config data from PCubed
			Log.Debug("Loading game data from server");

			RemoteConfigManager remoteConfig = TIRPCubedManager.Instance.RemoteConfigManager;
			// The handler is subscribed before LoadConfigs so that a callback raised during that
			// call is not missed.
			remoteConfig.OnRemoteConfigLoaded += OnRemoteConfigLoaded;
			remoteConfig.LoadConfigs();

			yield return new WaitUntil(() => m_remoteConfigDataLoaded);
			
			// A null or empty reply falls back to local data, just as being offline does.
			if (string.IsNullOrEmpty(m_remoteConfigJson))
			{
				GetLocalParseData();
			}
			else
			{
				Log.Debug("Loading data from PCubed");
				LoadJSONData(m_remoteConfigJson);

				// save as initial data
				Storage.KeyValueStorage.SetValue("InitialData", m_remoteConfigJson);
			}

            StoreManager.Instance.UpdateCatalogue();
        }

        // Set on every path, after the data has been parsed.
        m_dataLoaded = true;
        RefreshLoadingState();
    }

    void	OnRemoteConfigLoaded(string json)
    {
	    m_remoteConfigDataLoaded	= true;
	    m_remoteConfigJson			= json;
    }

    /// <summary>
    /// Prefers the last remote config cached under "InitialData"; otherwise reads the bundled
    /// game_data text asset from Resources.
    /// </summary>
    void    GetLocalParseData()
    {
        if (Storage.KeyValueStorage.Contains("InitialData"))
        {
            Log.Debug("Loading data from PlayerPrefs");

            string  initialGameData = (string)Storage.KeyValueStorage.GetValue("InitialData", string.Empty);
            LoadJSONData(initialGameData);
        }
        else
        {
            Log.Debug("Loading data from file");

            // Load game data from local file
            TextAsset	initialGameJSON = Resources.Load("game_data") as TextAsset;
            LoadJSONData(initialGameJSON.text);
        }
    }

	/// <summary>
	/// Expects "results" to list sheets, each with a "name" and a "pattern" table whose first row
	/// holds the headers. For example, pattern [["id","cost"],[1,10],[2,20]] named Rooms gives
	/// Rooms → [{id:1,cost:10},{id:2,cost:20}]. A row with more cells than headers, or a repeated
	/// header or sheet name, throws.
	/// </summary>
	void	LoadJSONData(string json)
	{
		var	data = MiniJsonEL.Json.Deserialize(json) as Dictionary<string, object>;
		var	results = data["results"] as List<object>;

		// Rebuilt from scratch on each call, replacing any earlier data.
		m_gameConfigData = new Dictionary<string, List<object>>();

		foreach (Dictionary<string, object> WorksheetData in results)
		{
			List<object>	rows = new List<object>();
			List<object>	table = WorksheetData["pattern"] as List<object>;
			List<object>	headers = table[0] as List<object>;
			for (int row = 1; row < table.Count; ++row)
			{
				List<object>	cells = table[row] as List<object>;
				var				rowData = new Dictionary<string, object>();
				for (int column = 0; column < cells.Count; ++column)
				{
					string	header = headers[column].ToString();
					rowData.Add(header, cells[column]);
				}
				rows.Add(rowData);
			}
			m_gameConfigData.Add((WorksheetData["name"]).ToString(), rows);
		}
	}

	void	RefreshLoadingState()
	{
		if (m_sceneLoaded && m_dataLoaded)
		{
			// GameReady only if the controller already exists and reports GoodToGo; otherwise the
			// loader waits for it.
			LoadPhase = ClickerGameController.Instance != null && ClickerGameController.Instance.GoodToGo ? GameLoadPhase.GameReady : GameLoadPhase.WaitingForClickerManager;

			if (LoadPhase == GameLoadPhase.WaitingForClickerManager)
			{
				StartCoroutine(WaitForClickerManager());
			}
		}
		else if (m_sceneLoaded)
		{
			LoadPhase = GameLoadPhase.WaitingForData;
		}
		else if (m_dataLoaded)
		{
			LoadPhase = GameLoadPhase.WaitingForScene;
		}
		else
		{
			LoadPhase = GameLoadPhase.WaitingForEverything;
		}

	}

	private IEnumerator	WaitForClickerManager()
	{
		// Once the controller is ready, refreshing again moves the phase to GameReady.
		yield return new WaitUntil(() => ClickerGameController.Instance != null && ClickerGameController.Instance.GoodToGo);
		RefreshLoadingState();
	}
}
