using UnityEngine;
using System.Collections.Generic;

// The class that is used to spawn particle effects.
public class ParticleEffectManager : MonoBehaviour
{
    public static ParticleEffectManager inst;

    [SerializeField] private List<ParticleEffectWrapper> allParticleEffects = new List<ParticleEffectWrapper>();

    private void Awake()
    {
        inst = this;
    }   

    // Spawns in particle effects by the type of the effect. Can spawn it in by itself or can parent it to an object.
    public void SpawnParticles(GameObject location, ParticleEffectWrapper.ParticleEffectType type, bool parent = false)
    {
        ParticleEffectWrapper particleToSpawn = null;
        foreach (var particle in allParticleEffects)
        {
            if (particle.type == type)
            {
                particleToSpawn = particle;
                break;
            }
        }

        if (particleToSpawn != null)
        {
            if (parent)
            {
                GameObject particles = Instantiate(particleToSpawn.particles, location.transform).gameObject;
                particles.transform.position += new Vector3(0, particles.transform.parent.GetComponent<Renderer>().bounds.size.y, 0);
            }
            else
            {
                GameObject particles = Instantiate(particleToSpawn.particles, location.transform.position, location.transform.rotation).gameObject;
                particles.transform.position += new Vector3(0, location.GetComponent<Renderer>().bounds.size.y, 0);
            }
        }
        else
        {
            throw new System.ArgumentOutOfRangeException("type");
        }
    }
}

// Contains the data for the particle effects, indicates what the particle effects is.
[System.Serializable]
public class ParticleEffectWrapper
{
    public enum ParticleEffectType
    {
        Happy,
        Okay,
        Sad,
        Explosion,
        Fire,
        Stone,
    }

    public ParticleEffectType type;
    public ParticleSystem particles;
}
