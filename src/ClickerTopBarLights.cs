/*
 * Plays a timed blink sequence on a group of lights. DoLightShow turns the group on with the first
 * set lit and the second set off. FixedUpdate then toggles the second set every blinkTimer
 * seconds, and the show ends by hiding the whole group. A new show cannot start while one is
 * running, and the static Instance is found lazily and cached.
 */
using UnityEngine;

public class ClickerTopBarLights : MonoBehaviour 
{
	public int totalBlinks = 3;
	public float blinkTimer = 0.5f;

	public GameObject lightGroupObject;
	public GameObject firstGroup;
	public GameObject secondGroup;
	bool _isShowing = false;
	float _currentTimer = 0;
	int _currentBlinks = 0;

	static ClickerTopBarLights _instance;

	public static ClickerTopBarLights Instance
	{
		get
		{
			if (_instance == null )
			{
				_instance = UnityEngine.Object.FindObjectOfType<ClickerTopBarLights>();
			}
			return _instance;
		}
	}

	void FixedUpdate()
	{
		if (_isShowing)
		{
			_currentTimer += Time.fixedDeltaTime;
			// With totalBlinks 3 and blinkTimer 0.5, the start counts as blink 1 and the toggles
			// at 0.5 s and 1.0 s raise the count to 3. The group hides at 1.5 s, because the timer
			// resets on each toggle before the end check runs.
			if (_currentBlinks < totalBlinks && _currentTimer >= blinkTimer)
			{
				BlinkLights();
				_currentTimer = 0;
			}
			
			if (_currentBlinks >= totalBlinks && _currentTimer >= blinkTimer)
			{
				EndLightShow();
			}
		}
	}


	public void DoLightShow()
	{
		if (lightGroupObject != null && firstGroup != null && secondGroup != null && !_isShowing)
		{
			lightGroupObject.SetActive(true);
			firstGroup.SetActive(true);
			secondGroup.SetActive(false);
			_currentTimer = 0;
			_currentBlinks = 0;
			_currentBlinks++;
			_isShowing = true;
		}
	}

	void EndLightShow()
	{
		if (lightGroupObject != null)
		{
			lightGroupObject.SetActive(false);
		}
		_isShowing = false;
	}

	void BlinkLights()
	{
		if (secondGroup != null)
		{
			secondGroup.SetActive(!secondGroup.activeSelf);
		}
		_currentBlinks++;
	}


}
