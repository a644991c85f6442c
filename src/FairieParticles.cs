/*
 * Plays the cash, share or gold particle effect for a prize, moving each system onto the
 * "Particle" layer just before it plays and doing nothing for an unassigned one.
 */
using UnityEngine;

public class FairieParticles : MonoBehaviour
{
    public ParticleSystem cashParticle;
    public ParticleSystem shareParticle;
    public ParticleSystem goldParticle;

    public void PlayCashParticle()
    {
        if (cashParticle != null)
        {
            // The layer is reassigned on every play, whatever layer the system had in the prefab.
            cashParticle.gameObject.layer = LayerMask.NameToLayer("Particle");
            cashParticle.Play();
        }
    }

    public void PlayShareParticle()
    {
        if (shareParticle != null)
        {
            shareParticle.gameObject.layer = LayerMask.NameToLayer("Particle");
            shareParticle.Play();
        }
    }

    public void PlayGoldParticle()
    {
        if (goldParticle != null)
        {
            goldParticle.gameObject.layer = LayerMask.NameToLayer("Particle");
            goldParticle.Play();
        }
    }
}
