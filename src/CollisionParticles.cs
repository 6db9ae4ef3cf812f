using UnityEngine;

public class CollisionParticles : MonoBehaviour {

	/// <summary>
	/// Tints every particle system on this object and its children with the given start colour.
	/// </summary>
	public void Config (Color color) {
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem particle in particles)
        {
            particle.startColor = color;
        }
    }
}
