/*
 * Scrolls a texture by moving its UV rect each fixed step, at a speed that setSpeed picks from a
 * timer value.
 */
using UnityEngine;

public class AnimateUV : MonoBehaviour {

	public UITexture xTexture;

	public Vector2 uvAnimationRate = new Vector2( -0.01f, 0.0f );

	public float speed = 0.002f;

	void FixedUpdate () 
	{
		if ( xTexture != null ) 
		{
			Vector2 uvOffset = Vector2.zero;

			// The default rate (-0.01, 0) at a 0.02 s step and speed 0.1 shifts x by -0.00002 per
			// step.
			uvOffset = uvAnimationRate * Time.fixedDeltaTime * speed;

			Rect rect = xTexture.uvRect;

			rect.x += uvOffset.x;
			rect.y += uvOffset.y;

			xTexture.uvRect = rect;
		}
	}

	public void setSpeed( double currentTimer )
	{
		// Smaller timer values give faster scrolling: 0.1 gives speed 0.3, and anything under
		// 0.03125 gives 1.25.
		if ( currentTimer >= 0.25 ) 
		{
			speed = 0.1f;
		}
		else if ( currentTimer >= 0.125 ) 
		{
			speed = 0.3f;
		}
		else if ( currentTimer >= 0.0625 ) 
		{
			speed = 0.6f;
		}
		else if ( currentTimer >= 0.03125 ) 
		{
			speed = 0.9f;
		}
		else 
		{
			speed = 1.25f;
		}

	}
}
