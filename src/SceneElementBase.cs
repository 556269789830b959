/*
 * Common base for step-driven scene elements, sharing the handled flag and the
 * invisibility-disable setting.
 */
using UnityEngine;

public abstract class SceneElementBase : MonoBehaviour {

	public bool disableAfterBecameInvisible;

	protected bool unhandled;

	public abstract void Handle();

	public abstract void Unhandle();

	public abstract void HandleOnStep(int stepNo);

	public abstract void DisableOnInvisible();
}
