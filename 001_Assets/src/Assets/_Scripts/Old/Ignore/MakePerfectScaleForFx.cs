/*
 * At Start, divides the start size, gravity modifier and start speed of particle systems under
 * this object by 320.
 */
using UnityEngine;

public class MakePerfectScaleForFx : MonoBehaviour
{
    void Start()
    {

        MakeParticlePerfectScale(gameObject);
    }

    void MakeParticlePerfectScale(GameObject go)
    {
        // Only children are checked, recursively; a ParticleSystem on the root object itself is
        // left unchanged.
        foreach (Transform item in go.transform)
        {
            var particle = item.GetComponent<ParticleSystem>();
            if (particle)
            {
                particle.startSize /= 320;
                particle.gravityModifier /= 320;
                particle.startSpeed /= 320;
            }
            MakeParticlePerfectScale(item.gameObject);
        }

    }
}
