/*
 * Drives the wheel's decorative lights. During a spin, four lit lamps chase around the lights
 * ring, stepping every 0.1 s. For a reward, the four corner groups and the globe blink on and off
 * every 0.2 s. FixedUpdate advances whichever show is flagged, and both shows share one timer.
 * ResetLights turns everything off and returns the four chase positions to their starting indices;
 * StartSpinLights calls it before lighting them.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdBoostLightController : MonoBehaviour
{
	public GameObject glowGlobe;
	public GameObject glowArrow;
	public List<GameObject> lights;

	public List<GameObject> upperLeftLights;
	public List<GameObject> lowerLeftLights;
	public List<GameObject> upperRightLights;	
	public List<GameObject> lowerRightLights;

	private bool spinLightShowStarted;
	private bool rewardLightShowStarted;

	// Separating lights up into 4 chunks. So there are 4 light icons that are the head of the chunks.
	private int firstLightIndex = 3;	
	private int secondLightIndex = 8;	
	private int thirdLightIndex = 12;	
	private int fourthLightIndex = 17;	

	private float lightMoveTimer;
	private float lightMoveSpeed = 0.1f;

	void Start()
	{
		SetLightsOff();
	}

	void FixedUpdate()
	{
		if (spinLightShowStarted == true) 
		{
			// The spin and reward shows add to the same timer, and each step sets it back to zero.
			lightMoveTimer += Time.deltaTime;
			if ( lightMoveTimer >= lightMoveSpeed ) 
			{
				MoveLights ();
				lightMoveTimer = 0;
			}
		}

		if ( rewardLightShowStarted == true ) 
		{
			lightMoveTimer += Time.deltaTime;
			if ( lightMoveTimer >= 0.2f ) 
			{
				UpdateRewardLightShow ();
				lightMoveTimer = 0;
			}
		}
	}

	private void SetLightsOff()
	{
		if (glowGlobe != null) 
		{
			glowGlobe.SetActive (false);
		}

		if (glowArrow != null) 
		{
			glowArrow.SetActive (false);
		}

		if (lights != null) 
		{
			for( int i = 0; i < lights.Count; i++)
			{
				lights[i].SetActive(false);
			}
		}

		if (upperLeftLights != null) 
		{
			for( int i = 0; i < upperLeftLights.Count; i++)
			{
				upperLeftLights[i].SetActive(false);
			}
		}
		if (upperRightLights != null) 
		{
			for( int i = 0; i < upperRightLights.Count; i++)
			{
				upperRightLights[i].SetActive(false);
			}
		}
		if (lowerLeftLights != null) 
		{
			for( int i = 0; i < lowerLeftLights.Count; i++)
			{
				lowerLeftLights[i].SetActive(false);
			}
		}
		if (lowerRightLights != null) 
		{
			for( int i = 0; i < lowerRightLights.Count; i++)
			{
				lowerRightLights[i].SetActive(false);
			}
		}
	}

	public void ResetLights() 
	{
		SetLightsOff ();

		firstLightIndex = 3;	
		secondLightIndex = 8;	
		thirdLightIndex = 12;	
		fourthLightIndex = 17;	

		spinLightShowStarted = false;
		rewardLightShowStarted = false;
	}

	public void StartSpinLights()
	{
		ResetLights ();

		spinLightShowStarted = true;

		// The chase starts at indices 3, 8, 12 and 17, so lights needs at least 18 entries.
		GameObject light1 = lights[firstLightIndex];
		GameObject light2 = lights[secondLightIndex];
		GameObject light3 = lights[thirdLightIndex];
		GameObject light4 = lights[fourthLightIndex];

		if( light1 != null && light2 != null)
		{
			light1.SetActive (true);
			light2.SetActive (true);
			light3.SetActive (true);
			light4.SetActive (true);

			spinLightShowStarted = true;
		}
	}	

	public void StopSpinLights()
	{
		ResetLights ();
	}

	public void MoveLights()
	{
		if (lights != null) 
		{
			GameObject light1 = lights [firstLightIndex];
			GameObject light2 = lights [secondLightIndex];
			GameObject light3 = lights[thirdLightIndex];
			GameObject light4 = lights[fourthLightIndex];

			if (light1 != null && light2 != null) 
			{				
				light1.SetActive (false);
				light2.SetActive (false);
				light3.SetActive (false);
				light4.SetActive (false);
			}

			// Each step moves every lamp one index down and wraps below 0 to the last index; with
			// 20 lights, a lamp at index 0 moves to 19.
			firstLightIndex--;
			secondLightIndex--;
			thirdLightIndex--;
			fourthLightIndex--;

			// Each index is wrapped on its own because the four reach 0 at different steps.
			if (firstLightIndex < 0) 
			{
				firstLightIndex = lights.Count - 1;
			}
			if (secondLightIndex < 0) 
			{
				secondLightIndex = lights.Count - 1;
			}
			if (thirdLightIndex < 0) 
			{
				thirdLightIndex = lights.Count - 1;
			}
			if (fourthLightIndex < 0) 
			{
				fourthLightIndex = lights.Count - 1;
			}

			light1 = lights[firstLightIndex];
			light2 = lights[secondLightIndex];
			light3 = lights[thirdLightIndex];
			light4 = lights[fourthLightIndex];

			if (light1 != null && light2 != null) 
			{
				light1.SetActive (true);
				light2.SetActive (true);
				light3.SetActive (true);
				light4.SetActive (true);
			}
		}
	}

	public void ShowRewardLights(bool show)
	{
		// The upper-left and lower-right groups and the globe are switched on here, and the other
		// two groups are not touched. If those two were off, as after ResetLights, each toggle in
		// UpdateRewardLightShow makes the diagonal pairs alternate.
		rewardLightShowStarted = true;

		if (glowArrow != null) 
		{
			// Only the arrow follows show; every other light in this method is switched on
			// regardless.
			glowArrow.SetActive (show);
		}

		if (upperLeftLights != null) 
		{
			for( int i = 0; i < upperLeftLights.Count; i++)
			{
				upperLeftLights[i].SetActive(true);
			}
		}

		if (lowerRightLights != null) 
		{
			for( int i = 0; i < lowerRightLights.Count; i++)
			{
				lowerRightLights[i].SetActive(true);
			}
		}

		if (glowGlobe != null) 
		{
			glowGlobe.SetActive(true);
		}
	}

	private void UpdateRewardLightShow()
	{
		if (upperLeftLights != null) 
		{
			for( int i = 0; i < upperLeftLights.Count; i++)
			{
				// Each light is flipped from its own current state rather than set, so the lights
				// keep their phase relative to each other.
				upperLeftLights[i].SetActive(!upperLeftLights[i].activeSelf);
			}
		}
		if (upperRightLights != null) 
		{
			for( int i = 0; i < upperRightLights.Count; i++)
			{
				upperRightLights[i].SetActive(!upperRightLights[i].activeSelf);
			}
		}
		if (lowerLeftLights != null) 
		{
			for( int i = 0; i < lowerLeftLights.Count; i++)
			{
				lowerLeftLights[i].SetActive(!lowerLeftLights[i].activeSelf);
			}
		}
		if (lowerRightLights != null) 
		{
			for( int i = 0; i < lowerRightLights.Count; i++)
			{
				lowerRightLights[i].SetActive(!lowerRightLights[i].activeSelf);
			}
		}

		if (glowGlobe != null) 
		{
			glowGlobe.SetActive(!glowGlobe.activeSelf);
		}
	}
}
