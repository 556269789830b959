/*
 * Places a set of particle effects at the ball's position, rotated to match the brick, and replays
 * them from the start on each call.
 */
using UnityEngine;

public class JumpFx : MonoBehaviour
{
    private static JumpFx instance;
    public static JumpFx Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(JumpFx)) as JumpFx;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    public ParticleSystem[] particles;

    public void Show(Transform ball, Transform brick)
    {
        transform.position = ball.position;
        transform.rotation = brick.rotation;
        for (int i = 0; i < particles.Length; i++)
        {
            // Stopping first restarts an effect that is still playing.
            particles[i].Stop();
            particles[i].Play();
        }
    }
}
