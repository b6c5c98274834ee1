/*
 * Draws an on-screen label with frame time, frames per second, a triangle count and a detail
 * counter, and raises the target frame rate to 300.
 */
namespace GalraLio.MyGym.View
{
	using UnityEngine;

	public class fps: MonoBehaviour
	{
		private int counter = 9;
		private float deltaTime;
		private int triangles;

		/* measure average frames per second */
		const float fpsMeasurePeriod = 0.5f;
		private int fpsAccumulator = 0;
		private float fpsNextPeriod = 0;
		private float currentFps;


		void Awake() {
			Application.targetFrameRate = 300;
		}

		void Start ()
		{
			fpsNextPeriod = Time.realtimeSinceStartup + fpsMeasurePeriod;
		}

		void Update ()
		{
			// measure average frames per second
			fpsAccumulator++;
			if (Time.realtimeSinceStartup > fpsNextPeriod) {
				// Frames are counted over one 0.5 s period, so 30 frames gives 60 fps.
				currentFps = fpsAccumulator / fpsMeasurePeriod;
				fpsAccumulator = 0;
				// Advancing from the previous deadline rather than from now keeps the periods back
				// to back.
				fpsNextPeriod += fpsMeasurePeriod;
			}

			deltaTime = 1 / currentFps;
		}

		void OnGUI ()
		{
			int w = Screen.width, h = Screen.height;

			GUIStyle style = new GUIStyle ();

			// The label band and the font are both 4% of screen height in integer math, so a 1080
			// px screen gives 43.
			Rect rect = new Rect (0, 0, w, h * 2 / 50);
			style.alignment = TextAnchor.UpperLeft;
			style.fontSize = h * 2 / 50;
			style.normal.textColor = new Color (0.0f, 0.0f, 0.5f, 1.0f);
			float ms = deltaTime * 1000.0f;
			float fps = 1.0f / deltaTime;
			string text = string.Format ("{0:0.0} ms ({1:0.} fps) tris : {2}K  (Detail : {3})", ms, fps, triangles / 1000, counter);
			GUI.Label (rect, text, style);
		}
	}
}
