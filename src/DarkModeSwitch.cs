/*
 * A toggle between normal and extreme mode for a menu level object, usable only after Unlock shows
 * it. Initialize resets it to hidden, locked and normal. Each switch updates the label and asks
 * the owner to refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class DarkModeSwitch : MonoBehaviour
{
    public enum State { normal, dark }

    public State state = State.normal;
    public Text label;

    private MenuLevelObject owner;
    private bool unlocked;

    public void Initialize(MenuLevelObject owner)
    {
        this.owner = owner;
        unlocked = false;
        state = State.normal;
        GetComponent<GuiRectAnim>().HideImmediately();
        UpdateLabel();
    }

    public void Unlock()
    {
        if (unlocked)
            return;

        unlocked = true;
        GetComponent<GuiRectAnim>().Show();
        UpdateLabel();
    }

    public void SwitchButton()
    {
        // Presses are ignored while locked, so a hidden switch cannot change state.
        if (!unlocked)
            return;

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        state = state == State.dark ? State.normal : State.dark;
        UpdateLabel();
        owner.UpdateLevelObject();
    }

    void UpdateLabel()
    {
        if (label)
            label.text = Translator.GetValidatedString("Extreme") + " " + Translator.GetValidatedString(state == State.dark ? "on" : "off");
    }
}
