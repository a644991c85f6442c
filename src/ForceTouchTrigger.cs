/*
 * Relays pointer down and pointer up from the event system to two UnityEvents assigned in the
 * inspector. The overloads with no parameters let other code or events raise the same UnityEvents
 * without pointer data.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ForceTouchTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	    public UnityEvent OnMouseDown;
	    public UnityEvent OnMouseUp;

	    public void OnPointerDown(PointerEventData eventData)
	    {
	        OnMouseDown.Invoke();
	    }

	    public void OnPointerUp(PointerEventData eventData)
	    {
	        OnMouseUp.Invoke();
	    }

	    public void OnPointerDown()
	    {
	        OnMouseDown.Invoke();
	    }

	    public void OnPointerUp()
	    {
	        OnMouseUp.Invoke();
	    }
}
