/*
 * Each frame, advances every ParticleSystem on this object and its descendants by the unscaled
 * frame time. They keep moving when Time.timeScale is slowed or zero.
 */
using UnityEngine;

public class Particle : MonoBehaviour {

    void Update() {
        SetUnscaleTimeParticle(transform);
    }

    void SetUnscaleTimeParticle(Transform target) {
        if (target.GetComponent<ParticleSystem>()) {
            // withChildren is false because the recursion below reaches each child itself.
            target.GetComponent<ParticleSystem>().Simulate(Time.unscaledDeltaTime, false, false);
        }

        for (int i = 0; i < target.childCount; i++) {
            SetUnscaleTimeParticle(target.GetChild(i));
        }
    }
}
