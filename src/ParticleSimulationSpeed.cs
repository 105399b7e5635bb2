using UnityEngine;

/// <summary>
/// Sets the playback speed of the attached particle system.
/// Simulation speed 1 = Normal speed, 2 == 2x speed, 0.5 == half speed
/// </summary>
public class ParticleSimulationSpeed : MonoBehaviour {

    /// <summary>
    /// Multiplier applied once in Start; changing it later at runtime has no effect on the particle
    /// system.
    /// </summary>
    public float SimulationSpeed;

    private void Start() {
        GetComponent<ParticleSystem>().playbackSpeed = SimulationSpeed;
    }
}
