/*
 * Base for HUD buttons. At Start it wires the required Button's click to the overridable OnClick
 * first and to the Clicked event second, so subclass handling runs before outside listeners.
 */
using System;
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Strange.Signals;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons
{
	[RequireComponent(typeof(Button))]
	public abstract class HudButton : HudElement
	{
		public event Action Clicked = delegate { };

		protected override void Start()
		{
			base.Start();
			GetComponent<Button>().onClick.AddListener(OnClick);

			GetComponent<Button>().onClick
				.AddListener(delegate { Clicked(); });
		}

		protected virtual void OnClick()
		{
			
		}
	}
}
