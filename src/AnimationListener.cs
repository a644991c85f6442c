/*
 * Receives an animation event and passes the clip in its object parameter to every IAnimListener
 * component on the listed objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationListener : MonoBehaviour {

	public List<GameObject> objectsWithMethods;

	public void OnAnimationEnd( AnimationEvent sender )
	{
		if (objectsWithMethods != null) 
		{
			for( int i = 0; i < objectsWithMethods.Count; i++)
			{
				if ( objectsWithMethods[i] != null )
				{
                    MonoBehaviour[] behaviours = objectsWithMethods[i].GetComponents<MonoBehaviour>();
					if ( behaviours != null && behaviours.Length > 0 )
					{
						for (int j = 0; j < behaviours.Length; j++)
						{
							// The object parameter is cast to AnimationClip, so listeners get null
							// when the event carries no object or some other type.
							if ( behaviours[j] is IAnimListener )
							{
								(behaviours[j] as IAnimListener).OnAnimationEnd(  sender.objectReferenceParameter as AnimationClip );
							}
						}
					}
				}
			}
		}
    }
}
