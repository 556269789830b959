/*
 * Toggles between an enabled and a disabled crown object; the disabled one is optional.
 */
using UnityEngine;

public class MenuCrownHolder : MonoBehaviour
{
    public GameObject enabledCrown;
    public GameObject disabledCrown;

    public void SetEnabled(bool state)
    {
        enabledCrown.SetActive(state);
        if (disabledCrown)
            disabledCrown.SetActive(!state);
    }
}
