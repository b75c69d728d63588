/*
 * Shared hub for visual effects: camera shake, smoke bursts, explosions and floating point
 * numbers. Start keeps only the first instance and prebuilds a pool of PointsEffect copies.
 * DoPointGainEffect reuses a finished copy and grows the pool when none is free. Other components
 * reach it through Instance, which stays null until Start has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectsManager : MonoBehaviour
{
    private static EffectsManager _instance;

    public CameraShake cameraToShake;
    public ParticleSystem smokeParticles;
    public int maxSmokeParticles;
    public PointsEffect pointsEffect;
    public int pointsEffectsToSpawn;
    public GameObject explosionEffect;
    public ParticleSystem[] explosionSystems;
    public int[] particlesToEmit;
    public float explosionCameraShake;

    private List<PointsEffect> _pointsPool;

    public static EffectsManager Instance { get { return _instance; } }

    private void Start()
    {
        // A second manager destroys its whole GameObject and leaves the existing instance in
        // place.
        if(_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;

        _pointsPool = new List<PointsEffect>();
        for(int i = 0; i < pointsEffectsToSpawn; i++)
        {
            PointsEffect p = Instantiate(pointsEffect) as PointsEffect;
            _pointsPool.Add(p);
        }
    }

    public void DoCameraShake(float amount)
    {
        cameraToShake.ShakeCamera(amount);
    }

    public void EmitSmokeParticles(Vector3 position, float amount)
    {
        smokeParticles.transform.position = position;
        // amount scales maxSmokeParticles, and the cast truncates toward zero; for example, 0.5
        // with 41 emits 20 particles.
        smokeParticles.Emit((int)(amount * maxSmokeParticles));
    }

    public void DoPointGainEffect(Vector3 position, int amount)
    {
        PointsEffect ef = null;
        // Takes the first pooled effect whose IsDone reports true.
        for(int i = 0; i < _pointsPool.Count; i++)
        {
            if(_pointsPool[i].IsDone())
            {
                ef = _pointsPool[i];
                break;
            }
        }

        if(ef == null)
        {
            ef = Instantiate(pointsEffect) as PointsEffect;
            _pointsPool.Add(ef);
        }

        ef.transform.position = position;
        ef.DoPointEffect(amount);
    }

    public void DoExplosion(Vector3 position)
    {
        explosionEffect.transform.position = position;

        for(int i = 0; i < explosionSystems.Length; i++)
        {
            // particlesToEmit is indexed in step with explosionSystems, so it needs at least as
            // many entries.
            explosionSystems[i].Emit(particlesToEmit[i]);
        }

        DoCameraShake(explosionCameraShake);
    }
}
