/*
 * HandleEnter shakes the camera, plays a fireworks sound and turns on particle emission for
 * particleTime seconds; emission stays off the rest of the time.
 */
using UnityEngine;
using System.Collections;

public class PlayParticlesOnEnter : MonoBehaviour 
{
	public ParticleSystem particles;
	public float particleTime = 2f;
    
	private void Start()
	{
		particles.enableEmission = false;
	}

	public void HandleEnter()
	{
        EffectsManager.Instance.DoCameraShake(2.0f);
        SoundManager.PlaySFX("Fireworks");

		// Overlapping calls each start their own timer, so the first timer to finish turns
		// emission off.
		StartCoroutine(PlayParticles());
	}

	private IEnumerator PlayParticles()
	{
		particles.enableEmission = true;
		yield return new WaitForSeconds(particleTime);
		particles.enableEmission = false;
	}
}
