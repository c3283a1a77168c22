/*
 * Plays a copy of the given particle system once with looping off, destroying it after its
 * duration plus its constant start lifetime; null is ignored.
 */
using UnityEngine;

public class PlayerParticle : MonoBehaviour, IObjectsPlayer<ParticleSystem>
{
    public void PlayOneShot(ParticleSystem obj)
    {
        if(obj == null)
        {
            return;
        }
        ParticleSystem ps = Instantiate(obj);
        ps.time = 0;
        var main = ps.main;
        main.loop = false;
        ps.gameObject.SetActive(true);
        ps.Play();
        Destroy(ps.gameObject, main.duration + main.startLifetime.constant);
    }
}
