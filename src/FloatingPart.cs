/*
 * A sprite copy of a dragged part follows the pointer at z 0 while assembling, then moves, scales
 * and fades out on SetAssembled before destroying itself.
 */
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Assemble2D
{
	[RequireComponent (typeof(SpriteRenderer))]
	public class FloatingPart : MonoBehaviour
	{
		private SpriteRenderer spriteRenderer;
		private Camera mainCamera;
		private bool assembling;

		private void Awake ()
		{
			spriteRenderer = GetComponent<SpriteRenderer> ();
			mainCamera = Camera.main;
		}

		private void Update ()
		{
			if (assembling) {
				Vector3 mouseWorld = mainCamera.ScreenToWorldPoint (Input.mousePosition);
				transform.position = new Vector3 (mouseWorld.x, mouseWorld.y, 0);
			}
		}

		public void Setup (Part part)
		{
			assembling = true;
			SpriteRenderer thumb = part.thumb;
			if (thumb != null) {
				spriteRenderer.sprite = thumb.sprite;
			}
			transform.localRotation = part.transform.localRotation;
		}

		/// <summary>
		/// A hit grows to 1.3x over 0.3 s, and a miss shrinks to 0.8x over 0.1 s; for a hit the
		/// fade starts at 0.15 s and ends at 0.45 s, when OnComplete destroys the object.
		/// </summary>
		public void SetAssembled (bool success, Vector3 position)
		{
			assembling = false;
			float scale = 1.3f;
			float tweenTime = 0.3f;
			if (!success) {
				scale = 0.8f;
				tweenTime = 0.1f;
			}

			// The move is skipped when the target is the current position, as on a miss.
			if (position != transform.position) {
				iTween.MoveTo (gameObject, position, tweenTime * 1.5f);
			}
			iTween.ScaleTo (gameObject, Vector3.one * scale, tweenTime);
			iTween.ValueTo (gameObject, iTween.Hash ("from", 1f, "to", 0f, "delay", tweenTime / 2, "time", tweenTime,
				"onupdate", "OnUpdate", "oncomplete", "OnComplete"));
		}

		private void OnUpdate (object value)
		{
			spriteRenderer.color = new Color (Color.white.r, Color.white.g, Color.white.b, (float)value);
		}

		private void OnComplete ()
		{
			Destroy (gameObject);
		}
	}
}
