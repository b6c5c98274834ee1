/*
 * Plays the edit-mode animations for one storage item through a bound, write-only EditMode
 * property. Turning it on pops in the sell button and starts an endless icon shake. Turning it off
 * shrinks the button away and stops the shake.
 */
using System;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.Logic.Storables.Views {
	public class StorageItemView : MonoBehaviour {
		[EditorAssigned, SerializeField]
		private UnityEngine.UI.Button sellButton;
		
		[SerializeField, EditorAssigned]
		private UnityEngine.UI.Image icon;

		private Tweener shakeTween;
		
		[SerializeField, EditorAssigned]
		private float amplitude = 3f;
		[SerializeField, EditorAssigned]
		private int vibrato = 9;

		[SerializeField, EditorAssigned]
		private float duration = 10f;

		[Binding]
		public bool EditMode {
			set {
				if (value) {
					sellButton.gameObject.SetActive(true);
					sellButton.transform.DOScale(Vector3.zero, .25f).From().SetEase(Ease.OutBack).SetDelay(UnityEngine.Random.value * 0.15f);
					// Removes any tween still running on the icon, so enabling edit mode twice
					// does not stack two shakes.
					DOTween.Kill(icon.transform);
					// With a loop count of -1 the shake repeats forever; the tweener is kept so
					// the off branch can stop it.
					shakeTween = icon.transform.DOShakeRotation(duration, Vector3.forward * amplitude, vibrato).SetLoops(-1, LoopType.Incremental);
				} else {
					sellButton.transform.DOScale(Vector3.zero, .25f).OnComplete(() => {
						// The scale is reset before hiding so that the next From() pop-in grows
						// from zero to full size, not from zero to zero.
						sellButton.transform.localScale = Vector3.one;
						sellButton.gameObject.SetActive(false);
					}).SetDelay(UnityEngine.Random.value * 0.15f);
					if (shakeTween != null) {
						// Kill(false) leaves the icon at whatever tilt it had when stopped, so it
						// is rotated back to zero.
						shakeTween.Kill(false);
						shakeTween = null;
						icon.transform.DORotate(Vector3.zero, 0.1f);
					}
				}

			}
		}
		
	}
}
