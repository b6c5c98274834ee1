/*
 * Eases a slider toward Value each frame and shows it as a percentage label.
 */
using UnityEngine;
using UnityEngine.UI;

public class GaugeAnimator : MonoBehaviour {
	
	public Slider SliderToAnimate;
	public Text TextToAnimate;
	public float Value { get; set; }
	public bool valueAlreadySet;

	void Update() {
		float val = Mathf.Lerp (SliderToAnimate.value, Value, 5 * Time.deltaTime);
		// The first Update jumps straight to Value; 0.437 shows "43%".
		if (!valueAlreadySet) {
			val = Value;
			valueAlreadySet = true;
		}

		SliderToAnimate.value = val;
		TextToAnimate.text = val >= 0.995f ? "Complete" : Mathf.FloorToInt(val*100).ToString () + "%";
	}
}
