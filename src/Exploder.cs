/*
 * Waits until the GameManager reports game over and the TileMover has stopped. It then detaches
 * the held Rigidbody and flings it upward with a random sideways push and spin. It also fires the
 * crash effects, hides the listed objects and removes itself, so all of this happens once.
 */
using UnityEngine;

public class Exploder : MonoBehaviour 
{
	public Rigidbody toExplode;
	public GameObject[] toTurnOff;
	public float upForce;
	public float maxSideForce;
	public GameManager manager;
	public TileMover mover;

	private void Start()
	{
		// Kinematic keeps physics from moving the body until the explosion.
		toExplode.isKinematic = true;
	}

	private void Update()
	{
		if(manager.GameOver && mover.IsStopped)
		{
			SoundManager.PlaySFX("Crash");

			toExplode.isKinematic = false;
			// Unparenting lets the body fly freely instead of following its old parent.
			toExplode.transform.parent = null;
			toExplode.AddForce(new Vector3(Random.Range(-maxSideForce, maxSideForce), upForce, Random.Range(-maxSideForce, maxSideForce)));
			toExplode.AddTorque(new Vector3(Random.Range(-maxSideForce, maxSideForce), Random.Range(-maxSideForce, maxSideForce), Random.Range(-maxSideForce, maxSideForce)));

            EffectsManager.Instance.DoExplosion(transform.position);

			foreach(GameObject g in toTurnOff)
			{
				g.SetActive(false);
			}

			Destroy(this);
		}
	}
}
