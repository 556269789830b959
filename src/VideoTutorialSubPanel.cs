/*
 * Shows one tutorial clip with a caption and slides the panel horizontally on and off screen. The
 * clip is either a video drawn into a RenderTexture or, when
 * VideoTutorialController.UseStaticImages is set, a static sprite. Initialize sets offscreenLeft
 * and offscreenRight from the parent Canvas width, and the initialized flag turns repeat calls
 * into no-ops. SetData assigns the clip and starts preparing it. At the end of the slide-in tween
 * the clip plays at once if it is prepared, or through PlayVideo once preparation completes. The
 * slide-out methods deactivate the panel when their tween ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoTutorialSubPanel : VideoTutorialSubPanelBase
{
    [SerializeField]
    private VideoPlayer videoPlayer;
    [SerializeField]
    private Image staticImageForLowMemory;
    [SerializeField]
    private Text text;

    private RenderTexture renderTexture;

    protected override void Awake()
    {
        // Once every clip has been shown, setup is not done here and is left to an explicit
        // Initialize call.
        if (!VideoTutorialController.AllClipsShown)
        {
            Initialize();
        }
    }

    public override void Initialize()
    {
        if (initialized)
        {
            return;
        }

        initialized = true;

        ShowButton(false);

        // Offscreen positions lie one Canvas width left or right of the local origin; for a width
        // of 800 they are (-800,0,0) and (800,0,0).
        float worldWidth = GetComponentInParent<Canvas>().GetComponent<RectTransform>().rect.width;
        if (SafeAreaController.Instance.IsIphoneX)
        {
            //Need to have the real rect size as it is before safe area adjustment
            worldWidth = 1125f;
        }
        offscreenLeft = new Vector3(-worldWidth, 0, 0);
        offscreenRight = new Vector3(worldWidth, 0, 0);

        if (VideoTutorialController.UseStaticImages)
        {
            // Android low memory version
            videoPlayer.gameObject.SetActive(false);
        }
        else
        {
            // Normal video
            staticImageForLowMemory.gameObject.SetActive(false);
            VideoPlayer player = GetComponentInChildren<VideoPlayer>();
            RawImage image = GetComponentInChildren<RawImage>();
            // The RawImage and the player share this texture, so decoded frames appear in the UI;
            // OnDestroy destroys it with the panel.
            renderTexture = new RenderTexture(870, 1024, 0);
            image.texture = renderTexture;
            player.targetTexture = renderTexture;
        }
    }

    void OnDestroy()
    {
        Destroy(renderTexture);
    }

    public override void SetData(VideoTutorialController.TutorialClipData clipData, string description)
    {
        if (VideoTutorialController.UseStaticImages)
        {
            staticImageForLowMemory.sprite = clipData.staticImage;
        }
        else
        {
            videoPlayer.clip = clipData.clip;
            // Preparation starts only when a clip exists; the slide-in tweens later read
            // isPrepared to choose between playing now and waiting.
            if (videoPlayer.clip != null)
            {
                videoPlayer.Prepare();
            }
        }

        text.text = description;
    }

    public override void SlideIn(Action callback = null)
    {
        gameObject.SetActive(true);
        transform.localPosition = offscreenRight;
        // Playback starts only after the one-second tween finishes, so the video does not run
        // while the panel is moving; the callback fires after that.
        LeanTween.moveLocal(gameObject, basePos, 1).setEaseInOutCubic().setOnComplete(() =>
        {
            // Play video
            if (!VideoTutorialController.UseStaticImages)
            {
                if (videoPlayer.isPrepared)
                {
                    videoPlayer.Play();
                }
                else
                {
                    // If preparation is still running, PlayVideo is subscribed and starts playback
                    // when it completes.
                    videoPlayer.prepareCompleted += PlayVideo;
                }
            }

            if (callback != null)
            {
                callback();
            }
        });
    }
    /// <summary>
    /// Mirrors SlideIn but enters from offscreenLeft.
    /// </summary>
    public override void SlideInLeft(Action callback = null)
    {
        gameObject.SetActive(true);
        transform.localPosition = offscreenLeft;
        LeanTween.moveLocal(gameObject, basePos, 1).setEaseInOutCubic().setOnComplete(() =>
        {
            // Play video
            if (!VideoTutorialController.UseStaticImages)
            {
                if (videoPlayer.isPrepared)
                {
                    videoPlayer.Play();
                }
                else
                {
                    videoPlayer.prepareCompleted += PlayVideo;
                }
            }

            if (callback != null)
            {
                callback();
            }
        });
    }
    public void PlayVideo(VideoPlayer source)
    {
        source.Play();
        // Removing the handler keeps it from firing again on a later preparation of the same
        // player.
        source.prepareCompleted -= PlayVideo;
    }

    public override void SlideOut(Action callback = null)
    {
        // Snaps to basePos first so the exit tween starts from the resting spot; the panel is
        // disabled only once it is fully off screen.
        transform.localPosition = basePos;
        LeanTween.moveLocal(gameObject, offscreenLeft, 1).setEaseInOutCubic().setOnComplete(() =>
        {
            gameObject.SetActive(false);
            if (callback != null)
            {
                callback();
            }
        });
    }

    public override void SlideOutRight(Action callback = null)
    {
        // Same as SlideOut but leaves toward offscreenRight.
        transform.localPosition = basePos;
        LeanTween.moveLocal(gameObject, offscreenRight, 1).setEaseInOutCubic().setOnComplete(() =>
        {
            gameObject.SetActive(false);
            if (callback != null)
            {
                callback();
            }
        });
    }
}
