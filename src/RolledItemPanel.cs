/*
 * Shows the result of a cosmetic roll: first a closed ball to tap, then the rolled item's model,
 * labels and, for items built from parts, a ring of part icons. SetObject must run before
 * ShowObject, because it instantiates the model under rolledItemParent and builds the parts
 * display that ShowObject, the burning animation and Hide later use. ShowObject scales the item in
 * and branches on isItemNew: new items lead to the collection buttons, and duplicates lead to a
 * burn effect that hands control back to the shop lottery. Hide undoes the screen, restoring the
 * background gradient captured from SceneLookManager and destroying the shown objects after
 * shrinking them.
 */
using UnityEngine;
using UnityEngine.UI;

public class RolledItemPanel : MonoBehaviour {

	#region Constants

	/// <summary>
	/// Target size in local units for the largest extent of the rolled model's mesh bounds;
	/// SetObject divides it by that extent to get the uniform scale.
	/// </summary>
	private const float BIG_SIZE = 2.5f;

	#endregion

	#region Layout

	[SerializeField] private GameObject tapToOpenObject;

	[SerializeField] private Text duplicateText;
	[SerializeField] private Text itemNameText;
	[SerializeField] private Image rarityLabel;

	[SerializeField] private GuiRectAnim buttonsParent;
    [SerializeField] private GuiRectAnim backButtonParent;
    [SerializeField] private GuiRectAnim[] labelsParents;
	[SerializeField] private GameObject hatsButton;
	[SerializeField] private GameObject ballsButton;

	[SerializeField] private Transform rolledItemParent;

	[SerializeField] private RotatingRays rays;

	[SerializeField] private SpriteRenderer glowingBallSprite;

	/// <summary>
	/// Indexed by the integer value of the rolled item's rarity, so it needs an entry for every
	/// rarity that can be rolled.
	/// </summary>
	[SerializeField] private Color[] rarityColors;

	#endregion

	#region Variables

	public bool IsVisible { get; private set; }

	public CosmeticItem RolledItem { get; private set; }

	private GameObject rolledObject;
	private Transform partsParent;
	private bool isItemNew;
	private MeshFilter[] partMeshes;

	/// <summary>
	/// Background gradient colours captured from SceneLookManager, [0] top and [1] bottom; Hide
	/// writes them back to undo the darkening from ShowObject.
	/// </summary>
	private readonly Color[] baseBgColors = new Color[2];

	#endregion

	// ===========================================================
	// Methods
	// ===========================================================

	#region Core

	private void Start() {
		var mgr = SceneLookManager.Instance;
		baseBgColors[0] = mgr.GetBgGradientTopColor();
		baseBgColors[1] = mgr.GetBgGradientBottomColor ();
		// Set visible first so that Hide does not return early and actually runs its reset of
		// buttons, labels, rays and background.
		IsVisible = true;
		Hide();
	}

    #endregion

	#region Logic

	public void ShowClosedBall()
	{
		IsVisible = true;
		tapToOpenObject.SetActive(true);
	}

	public void SetObject(CosmeticItem item, bool isNew)
	{
		// When a previous roll is replaced, its model and parts display are destroyed at once
		// instead of waiting for Hide.
		if(rolledObject != null)
		{
			Destroy(rolledObject.gameObject);
			if(partsParent != null)
				Destroy(partsParent.gameObject);
		}

		RolledItem = item;
		rolledObject = Instantiate(item.prefab);

		Utils.SetLayerRecursive(rolledObject.transform, rolledItemParent.gameObject.layer);

		rolledObject.transform.parent = rolledItemParent;

		// Only the first MeshFilter found in the prefab's hierarchy decides the size, so the
		// prefab needs at least one.
		var bounds = rolledObject.GetComponentInChildren<MeshFilter>().sharedMesh.bounds;

		rolledObject.transform.localPosition = Vector3.zero;
		// Scale comes from the largest bounds axis: a mesh 5 wide, 2 high and 1 deep gets 2.5 / 5
		// = 0.5, so its widest side shows 2.5 units long.
		var max = Mathf.Max(Mathf.Max(bounds.size.x, bounds.size.y), bounds.size.z);
		var scale = BIG_SIZE / max;

		rolledObject.transform.localScale = Vector3.one * scale;
		rolledObject.transform.localPosition = Vector3.down * bounds.center.z * scale;

		isItemNew = isNew;

		// Reads isItemNew, so it has to come after the assignment above.
		PreparePartIcons();
	}

	private void PreparePartIcons()
	{
		// A new, fully unlocked item gets no parts display, and partsParent is left as it was.
		if(isItemNew && RolledItem.IsUnlocked)
			return;

		var parts = RolledItem.NeededParts;
		partMeshes = new MeshFilter[parts];
		partsParent = new GameObject("Parts").transform;
		partsParent.parent = rolledItemParent;
		Utils.ResetTransform(partsParent);
		partsParent.localScale = Vector3.one * 3.7f;

		GameObject go;

		// The background slot plate is built for every duplicate and every newly found part; it
		// sits behind the icons at z 1.1, while the cover sits in front at -1.1.
		go = new GameObject ("PartsBackground");
		go.layer = LayerMask.NameToLayer ("ShopOrtho");
		go.transform.parent = partsParent;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one * 1.15f;
		go.transform.localPosition = new Vector3(0, 0, 1.1f);
		var filt = go.AddComponent<MeshFilter>();
		filt.mesh = ShopSlotMeshBuilder.GetSlotBase(RolledItem.rarity);
		Utils.AddMeshRenderer(go, Shop.Instance.previewPartMaterial);

		// A duplicate of an already unlocked item stops here with only the background.
		if(RolledItem.IsUnlocked)
			return;

		// Icons are spread evenly around the circle: with 4 parts they are 90 degrees apart,
		// rotated 0, -90, -180 and -270 degrees about z.
		var deltaAngle = 360f / parts;

		for(int i = 0; i < parts; i++)
		{
			go = new GameObject ("PartIcon");
			go.layer = LayerMask.NameToLayer ("ShopOrtho");
			go.transform.parent = partsParent;
			Utils.ResetTransform(go.transform);
			go.transform.localScale = Vector3.one;
			filt = go.AddComponent<MeshFilter>();
			Utils.AddMeshRenderer(go, Shop.Instance.previewPartMaterial);
			partMeshes[i] = filt;
			go.transform.eulerAngles = new Vector3(0, 0, -deltaAngle * i);

			// The first unlockedParts icons show as unlocked at z 1 and the rest as locked at z
			// -1; with 2 of 4 unlocked, icons 0 and 1 are unlocked.
			if(i + 1 <= RolledItem.unlockedParts)
			{
				partMeshes[i].sharedMesh = ShopSlotMeshBuilder.GetUnlockedSlotPart(RolledItem.rarity);
                partMeshes[i].transform.localPosition = new Vector3(0, 0, 1);
			}
			else
			{
				partMeshes[i].sharedMesh = ShopSlotMeshBuilder.GetLockedSlotPart(RolledItem.rarity);
                partMeshes[i].transform.localPosition = new Vector3(0, 0, -1);
			}
			
		}

		// The centre cover is added only when the item has more than one part.
		if(RolledItem.NeededParts > 1)
		{
			go = new GameObject ("PartsCover");
			go.layer = LayerMask.NameToLayer ("ShopOrtho");
			go.transform.parent = partsParent;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one * .55f;
			go.transform.localPosition = new Vector3(0, 0, -1.1f);
			filt = go.AddComponent<MeshFilter>();
			filt.mesh = ShopSlotMeshBuilder.GetSlotCover(RolledItem.rarity);
			Utils.AddMeshRenderer(go, Shop.Instance.previewUnlitMaterial);
		}


	}

	public void ShowObject()
	{
        var mgr = SceneLookManager.Instance;
        // Colours are captured again here so that Hide restores the gradient as it is at show
        // time, not as it was at Start.
        baseBgColors[0] = mgr.GetBgGradientTopColor();
        baseBgColors[1] = mgr.GetBgGradientBottomColor();

		if(isItemNew && RolledItem.IsUnlocked)
		{
			// Multiplying a Color also scales its alpha, so alpha is set back to 1; a top colour
			// of (1, 0.5, 0.2, 1) becomes (0.3, 0.15, 0.06, 1).
			var topColor = baseBgColors[0] * 0.3f;
			topColor.a = 1;
			var bottomColor = baseBgColors[1] * 0.3f;
			bottomColor.a = 1;
			mgr.SetBgGradientColors(topColor, bottomColor);
		}

		tapToOpenObject.SetActive(false);

		// Starts from zero so the tween below grows the item to 0.7 over 0.7 seconds with an
		// overshooting ease.
		rolledItemParent.localScale = Vector3.zero;

		ShowLabels();

		var tween = LeanTween.scale(rolledItemParent.gameObject, Vector3.one * .7f, .7f).setEaseOutBack();

		// New items, whether whole or a new part, get the buttons; duplicates go to the burn
		// effect once the scale-in finishes.
		if(isItemNew)
			tween.setOnComplete(ShowButtons);
		else
		{
			tween.setOnComplete(PlayBurningAnimation);
		}

		if(isItemNew && RolledItem.IsUnlocked)
		{
			// Rays appear only for a newly completed item, tinted from rarityColors.
			rays.Color = rarityColors[(int)RolledItem.rarity];
			rays.Show();
		}
	}

	private void PlayBurningAnimation()
	{
		// After a one-second pause the model and parts are hidden and the glow sprite takes their
		// place; partsParent exists here because PreparePartIcons always builds it for items that
		// are not new.
		LeanTween.delayedCall(1, 
			() =>
		{
			glowingBallSprite.gameObject.SetActive(true);
            glowingBallSprite.color = Color.white;
            glowingBallSprite.transform.localScale = Vector3.one * 2.1f;
            rolledObject.SetActive(false);
            partsParent.gameObject.SetActive(false);

            Shop.Instance.UpdateDustBar();

			for(int i = 0; i < labelsParents.Length; i++)
				labelsParents[i].Hide();

            // Over one second the glow fades from opaque to clear while growing from 2.1 to 3.5;
            // at value 0.5, for example, alpha is 0.5 and scale is 2.8.
            System.Action<float> onUpdate = (value) =>
            {
                glowingBallSprite.color = new Color(1, 1, 1, 1 - value);
                glowingBallSprite.transform.localScale = Vector3.Lerp(Vector3.one * 2.1f, Vector3.one * 3.5f, value);
            };

            LeanTween.value(base.gameObject, onUpdate, 0, 1, 1f).setOnComplete(() =>
			    {
				glowingBallSprite.gameObject.SetActive(false);
                // Control returns to the shop once the glow is gone.
                Shop.Instance.ShowLottery();
            });
		});
	}

    private void ShowButtons()
    {
		// Only the button for the item's own collection is shown: balls for ball items, hats for
		// every other type.
		var isBall = RolledItem.itemType == CosmeticItem.ItemType.Ball;
		ballsButton.SetActive(isBall);
		hatsButton.SetActive(!isBall);
		buttonsParent.Show();
        backButtonParent.Show();
    }

	private void ShowLabels()
	{
		var isBall = RolledItem.itemType == CosmeticItem.ItemType.Ball;

		rarityLabel.GetComponentInChildren<Text>().text = CosmeticItem.RarityName(RolledItem.rarity).ToUpper();
		rarityLabel.color = CosmeticItem.Colors.GetRarityColor(RolledItem.rarity, true);

		string text, itemName;
		// A new, unlocked item gets NewBall or NewHat with the plain name; a new but incomplete
		// item gets NewPart with the name plus progress; a repeat gets Duplicate.
		if(isItemNew)
		{
			if(RolledItem.IsUnlocked)
			{
				text = isBall ? Translator.GetValidatedString("NewBall") : Translator.GetValidatedString("NewHat");
				itemName = RolledItem.ItemName;
			}
			else
			{
				text = Translator.GetValidatedString("NewPart");
				itemName = RolledItem.ItemNameWithProgress;
			}
		}
		else
		{
			text = Translator.GetValidatedString("Duplicate");
			itemName = RolledItem.ItemName;
		}

		duplicateText.text = text;
		itemNameText.text = itemName;

		for(int i = 0; i < labelsParents.Length; i++)
			labelsParents[i].Show ();
	}

    public void Hide()
    {
		// Guards against hiding twice, which would restore the gradient and start another shrink
		// tween.
		if(!IsVisible)
			return;

        IsVisible = false;
        buttonsParent.Hide();
        backButtonParent.Hide();

        for (int i = 0; i < labelsParents.Length; i++)
            labelsParents[i].Hide();

		SceneLookManager.Instance.SetBgGradientColors(baseBgColors[0], baseBgColors[1]);

        rays.Hide();

        tapToOpenObject.gameObject.SetActive(false);

        // Nothing has been rolled yet, so there is no model to shrink.
        if (rolledObject == null)
            return;


        // The current objects are captured in locals so the delayed destroy removes these ones,
        // not objects a later SetObject assigns to the fields during the 0.4-second shrink.
        GameObject hiddenObject = rolledObject;
        Transform hiddenParts = partsParent;
        LeanTween.scale(rolledItemParent.gameObject, Vector3.zero, .4f).setOnComplete(() =>
			{
				Destroy(hiddenObject);
				if(hiddenParts != null)
					Destroy(hiddenParts.gameObject);
			});
	}
    #endregion
}
