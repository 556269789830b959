/*
 * Plays the game-over particles at the ball's position. Instance finds the component on first use
 * and yields null when none exists.
 */
using UnityEngine;

public class GameOverFx : MonoBehaviour
{
    private static GameOverFx instance;
    public static GameOverFx Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(GameOverFx)) as GameOverFx;
                if (instance == null)
                    return null;
            }
            return instance;
        }
    }

    public ParticleSystem[] particles;

    public void Show(Transform ball)
    {
        transform.position = ball.position;
        for (int i = 0; i < particles.Length; i++)
        {
            // Each system is stopped before Play, so the burst begins again even if it is still
            // playing.
            particles[i].Stop();
            particles[i].Play();
        }
    }
}
