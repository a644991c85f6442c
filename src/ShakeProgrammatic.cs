/*
 * Shakes the transform around a snapshot of its pose. DoShake, or setting startshake for the next
 * Update, records position and rotation and loads intensity and decay. Each Update then offsets
 * the position inside a sphere of the current intensity and optionally jitters the rotation. It
 * lowers the intensity by the decay until it is no longer positive, then restores the snapshot
 * once. justZ jitters only rotation z, and staticZ pins position z to the snapshot every frame.
 */
using UnityEngine;
		
public class ShakeProgrammatic : MonoBehaviour
{
    public bool staticZ;
    public bool justZ;
    public bool startshake;    
    public float ShakeIntensity = 0.3f;      
    public float ShakeDecay = 0.02f;
    public bool useRotation = true;

 
    private Vector3 OriginalPos;
    private Quaternion OriginalRot;
    private bool Shaking;
    private float CurrShakeIntensity;
    /// <summary>
    /// Decay is copied at shake start, so editing ShakeDecay mid-shake has no effect until the next
    /// DoShake.
    /// </summary>
    private float CurrShakeDecay;


    void Start()
    {
        Shaking = false;
        CurrShakeIntensity = 0f;
        CurrShakeDecay = 0f;
        // staticZ pins z to the snapshot, so it starts from where the object stands.
        OriginalPos = transform.position;
    }

    void Update()
    {
        if (startshake)
        {
            DoShake();
            startshake = false;
        }
        // Decay is per frame, so the duration depends on frame rate; at defaults 0.3 and 0.02 the
        // shake lasts about 15 frames, and a decay of zero or less never ends it.
        if (CurrShakeIntensity > 0)
        {           
            if (justZ)
            {
                // Quaternion components are offset directly, by at most 0.2 times intensity, which
                // is 0.06 at the start with defaults.
                transform.rotation = new Quaternion(
                OriginalRot.x,
                OriginalRot.y,
                OriginalRot.z + Random.Range(-CurrShakeIntensity, CurrShakeIntensity)*.2f,
                OriginalRot.w);
            }
            else
            {
                transform.position = OriginalPos + Random.insideUnitSphere * CurrShakeIntensity;
                if (useRotation)
                {
                    transform.rotation = new Quaternion(
                    OriginalRot.x + Random.Range(-CurrShakeIntensity, CurrShakeIntensity) * .2f,
                    OriginalRot.y + Random.Range(-CurrShakeIntensity, CurrShakeIntensity) * .2f,
                    OriginalRot.z + Random.Range(-CurrShakeIntensity, CurrShakeIntensity) * .2f,
                    OriginalRot.w + Random.Range(-CurrShakeIntensity, CurrShakeIntensity) * .2f);
                }
            }
            CurrShakeIntensity -= CurrShakeDecay;
        }
        else if (Shaking)
		{
		    Shaking = false;
		    transform.position = OriginalPos;
            transform.rotation = OriginalRot;
		}

        if (staticZ)
        {            
            // This runs whether or not a shake is active, so z stays locked to the last snapshot.
            transform.position = new Vector3(transform.position.x, transform.position.y, OriginalPos.z);
        }
    }

    public void DoShake()
    {
        // Snapshotting here means a shake started mid-shake treats the jittered pose as its rest
        // pose.
        OriginalPos = transform.position;
        OriginalRot = transform.rotation;

        CurrShakeIntensity = ShakeIntensity;
        CurrShakeDecay = ShakeDecay;
        Shaking = true;
    }
}
