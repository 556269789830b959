/*
 * Moves to the player and restarts every particle system there, so each call replays the burst.
 */
using UnityEngine;

public class TeleportEffect : MonoBehaviour
{
    public ParticleSystem[] particles;

    public void Show()
    {
        transform.position = PlayerMovingTowards.Instance.trans.position;
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Stop();
            particles[i].Play();
        }
    }
}
