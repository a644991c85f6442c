/*
 * Destroys its GameObject once LifeSpan seconds of frame time have passed, or as soon as the
 * component is disabled.
 */
using UnityEngine;

public class DestroyAfterTimer : MonoBehaviour 
{
  public float LifeSpan = 3.0f;

  void OnDisable ()
  {
    if (gameObject != null)
      Destroy (gameObject);
  }

  void Update ()
  {
    LifeSpan -= Time.deltaTime;

    if (LifeSpan < 0)
      Destroy (gameObject);
  }
}
