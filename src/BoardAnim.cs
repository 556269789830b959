/*
 * Groups a panel's GUI animations so the panel can be shown or hidden as one, either animated or
 * immediately, and records the outcome in isShown. Each method walks the arrays in the same order.
 * Awake makes the rect, image and control animations disable their objects once hidden.
 */
using UnityEngine;

public class BoardAnim : MonoBehaviour
{
    /// <summary>
    /// isShown is set by every show and hide method except HideControls.
    /// </summary>
    public bool dontHideOther, isShown;
    public GuiAnim[] guiAnims;
    public GuiRectAnim[] guiRectAnims;
    public GuiImageAnim[] guiImageAnims;
    public GuiRectAnim[] controllsAnims;


    void Awake()
    {
        // guiAnims are not given disableObjectOnHide here.
        for (int i = 0; i < guiRectAnims.Length; i++)
        {
            guiRectAnims[i].disableObjectOnHide = true;
        }
        for (int i = 0; i < guiImageAnims.Length; i++)
        {
            guiImageAnims[i].disableObjectOnHide = true;
        }
        for (int i = 0; i < controllsAnims.Length; i++)
        {
            controllsAnims[i].disableObjectOnHide = true;
        }
    }

    public void Show()
    {
        isShown = true;
        for (int i = 0; i < guiAnims.Length; i++)
        {
            guiAnims[i].Show();
        }
        for (int i = 0; i < guiRectAnims.Length; i++)
        {
            guiRectAnims[i].Show();
        }
        for (int i = 0; i < guiImageAnims.Length; i++)
        {
            guiImageAnims[i].Show();
        }
        for (int i = 0; i < controllsAnims.Length; i++)
        {
            controllsAnims[i].Show();
        }
    }

    public void Hide()
    {
        isShown = false;
        for (int i = 0; i < guiAnims.Length; i++)
        {
            guiAnims[i].Hide();
        }
        for (int i = 0; i < guiRectAnims.Length; i++)
        {
            guiRectAnims[i].Hide();
        }
        for (int i = 0; i < guiImageAnims.Length; i++)
        {
            guiImageAnims[i].Hide();
        }
        for (int i = 0; i < controllsAnims.Length; i++)
        {
            controllsAnims[i].Hide();
        }
    }

    public void ShowWithoutAnim()
    {
        isShown = true;
        for (int i = 0; i < guiAnims.Length; i++)
        {
            guiAnims[i].ShowWithoutAnim();
        }
        for (int i = 0; i < guiRectAnims.Length; i++)
        {
            // Rect and control animations use ShowImmediately, while GuiAnim and GuiImageAnim use
            // their own ShowWithoutAnim.
            guiRectAnims[i].ShowImmediately();
        }
        for (int i = 0; i < guiImageAnims.Length; i++)
        {
            guiImageAnims[i].ShowWithoutAnim();
        }
        for (int i = 0; i < controllsAnims.Length; i++)
        {
            controllsAnims[i].ShowImmediately();
        }
    }

    public void HideImmediately()
    {
        isShown = false;
        for (int i = 0; i < guiAnims.Length; i++)
        {
            guiAnims[i].HideImmediately();
        }
        for (int i = 0; i < guiRectAnims.Length; i++)
        {
            guiRectAnims[i].HideImmediately();
        }
        for (int i = 0; i < guiImageAnims.Length; i++)
        {
            // Image animations are hidden with their regular Hide here, unlike the other three
            // groups.
            guiImageAnims[i].Hide();
        }
        for (int i = 0; i < controllsAnims.Length; i++)
        {
            controllsAnims[i].HideImmediately();
        }
    }

    public void HideControls()
    {
        // Leaves isShown unchanged, so the board still counts as shown after only its controls
        // hide.
        for (int i = 0; i < controllsAnims.Length; i++)
        {
            controllsAnims[i].Hide();
        }
    }

    /// <summary>
    /// Skips guiImageAnims, so they keep their current state while the rest of the board hides.
    /// </summary>
    public void HideWithoutDimmers()
    {
        isShown = false;
        for (int i = 0; i < guiAnims.Length; i++)
        {
            guiAnims[i].Hide();
        }
        for (int i = 0; i < guiRectAnims.Length; i++)
        {
            guiRectAnims[i].Hide();
        }
        for (int i = 0; i < controllsAnims.Length; i++)
        {
            controllsAnims[i].Hide();
        }
    }
}
