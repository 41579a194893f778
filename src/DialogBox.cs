using UnityEngine;
using System.Collections;

/// <summary>
/// The box a conversation shows in: a backdrop of the box's size, a triangle under it pointing at the
/// speaker and an overlay over it that the dialog fader darkens. Sizes and positions are in viewport
/// units; the box stands centred above the point the triangle points at and grows upward. The
/// backdrop's and overlay's meshes are unit squares about their origin, the triangle's a unit
/// triangle with its tip at its origin.
/// </summary>
public class DialogBox : MonoBehaviour {
	public static float dialogBoxFadeTime = 0.25f;
	// Set by the DialogFader: 1 while the screen is clear, 0 when it is dark.
	public static float overlayAlbedo = 1f;

	public GameObject backdrop;
	public GameObject triangle;
	public GameObject overlay;
	public float triangleSize = 0.02f;

	[HideInInspector]
	public bool showArrow = true;

	private Vector3 position;
	private float alpha;

	public float Width { get; set; }
	public float Height { get; set; }

	public Vector3 Position {
		set { position = value; }
	}

	public float Left {
		get { return position.x - Width / 2f; }
	}

	public float Top {
		get { return position.y + triangleSize + Height; }
	}

	public void SetPositionFromWorld(Vector3 worldPosition) {
		position = Camera.main.WorldToViewportPoint(worldPosition);
	}

	public void Hide() {
		SetAlpha(0);
	}

	public IEnumerator AnimateFadeIn(float duration) {
		while (alpha < 1) {
			SetAlpha(duration > 0 ? Mathf.MoveTowards(alpha, 1, Time.deltaTime / duration) : 1);
			yield return null;
		}
	}

	public IEnumerator AnimateFadeOut(float duration) {
		while (alpha > 0) {
			SetAlpha(duration > 0 ? Mathf.MoveTowards(alpha, 0, Time.deltaTime / duration) : 0);
			yield return null;
		}
	}

	/// <summary>
	/// Placed after the display has sized and moved the box this frame.
	/// </summary>
	void LateUpdate() {
		Vector3 center = new Vector3(position.x, position.y + triangleSize + Height / 2f, 0);
		backdrop.transform.position = center;
		backdrop.transform.localScale = new Vector3(Width, Height, 1);
		overlay.transform.position = center;
		overlay.transform.localScale = new Vector3(Width, Height, 1);
		triangle.transform.position = new Vector3(position.x, position.y, 0);
		triangle.transform.localScale = new Vector3(triangleSize, triangleSize, 1);

		triangle.renderer.enabled = alpha > 0 && showArrow;
		overlay.renderer.material.SetFloat("_Albedo", overlayAlbedo);
	}

	private void SetAlpha(float value) {
		alpha = value;
		backdrop.renderer.enabled = alpha > 0;
		overlay.renderer.enabled = alpha > 0;
		triangle.renderer.enabled = alpha > 0 && showArrow;
		backdrop.renderer.material.SetFloat("_Alpha", alpha);
		overlay.renderer.material.SetFloat("_Alpha", alpha);
		if (showArrow) {
			triangle.renderer.material.SetFloat("_Alpha", alpha);
		}
	}
}
