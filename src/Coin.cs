/*
 * On any trigger contact, plays the coin sound unless the level is won, shows the shared pickup
 * effect here, then hides itself.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{

    [HideInInspector]
    public Transform trans;

    void Start()
    {
        trans = transform;
    }

    void OnTriggerEnter(Collider c)
    {
        if (!GameManager.Instance.levelWin)
        {
            SoundManager.Instance.Play(SoundManager.Sound.coin, false);
        }

        CoinPickUp.Instance.Show(trans);

        gameObject.SetActive(false);
    }
}
