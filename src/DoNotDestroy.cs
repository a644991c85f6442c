using UnityEngine;

public class DoNotDestroy : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		// This runs in Start rather than Awake, so the object only survives scene loads after its
		// first frame.
		DontDestroyOnLoad(this.gameObject);
	}

	// Update is called once per frame
	void Update() 
	{
	
	}
}
