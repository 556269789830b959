/*
 * Base for the pages that VideoTutorialController slides in and out. Subclasses supply setup,
 * content and four slide animations, each taking an optional callback. OnEnable saves the local
 * position only on the first enable, so basePos keeps that first position however often the panel
 * is re-enabled.
 */
using System;
using UnityEngine;

public abstract class VideoTutorialSubPanelBase : MonoBehaviour
{
    public GameObject button;

    protected bool initialized;
    protected Vector3 offscreenLeft;
    protected Vector3 offscreenRight;
    protected Vector3 basePos;

    private bool basePosSet;

    protected abstract void Awake();

    protected void OnEnable()
    {
        if (basePosSet)
            return;
        basePosSet = true;
        basePos = transform.localPosition;
    }

    public abstract void Initialize();

    public void ShowButton(bool show)
    {
        if (button)
            button.SetActive(show);
    }

    public abstract void SetData(VideoTutorialController.TutorialClipData clipData, string description);
    public abstract void SlideIn(Action callback = null);
    public abstract void SlideInLeft(Action callback = null);
    public abstract void SlideOut(Action callback = null);
    public abstract void SlideOutRight(Action callback = null);
}
