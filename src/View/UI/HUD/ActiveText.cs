/*
 * Polls textGetter every frame and shows its string in a cached Text, hiding that Text while the
 * string is null or empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD
{
	[AddComponentMenu("Kingdom/View/UI/HUD/Active Text")]
	[DisallowMultipleComponent]
	public class ActiveText : MonoBehaviour
	{
		public ActiveTextDelegate textGetter;
		protected Text text_;

		protected string timeValue
		{
			set
			{
				if(text_ == null) 
				{
					// Looked up only while nothing is cached; if no match exists, the assignment
					// is dropped and the lookup is retried next frame.
					text_ = gameObject.GetComponentInSelfOrChild<Text>("ActiveText");
					if(text_ == null) return;
				}
				text_.text = value;
				text_.gameObject.SetActive(!string.IsNullOrEmpty(value));
			}
		}

		private void Update()
		{
			timeValue = textGetter != null ? textGetter() : string.Empty;
		}
	}
}
