/*
 * Draws a grid of lines on the local XZ plane and controls its color and visibility. Size changes
 * rebuild the line set in the required LineSetRenderer, and each color change is written to that
 * renderer's property block as _Color. Fades run on LeanTween. When a fade or a direct color ends
 * at near-zero alpha, the component disables itself, and OnDisable then disables the renderer too.
 */
using GalraLio.Utils;
using UnityEngine;

namespace GalraLio.MyGym.View.RenderHelpers {
    [DisallowMultipleComponent]
    [RequireComponent(typeof(LineSetRenderer))]
    [AddComponentMenu("Kingdom/View/Render Helpers/Draw Grid")]
    public class DrawGrid : MonoBehaviour {
        public int sizeX;
        public int sizeY;
        public float cellSize = 1f;
        public Color color;

        /// <summary>
        /// Taken in Awake; the null checks below skip renderer work until it is set.
        /// </summary>
        private LineSetRenderer lineSetRenderer;

        private void Awake() {
            lineSetRenderer = GetComponent<LineSetRenderer>();
        }

        private void Start() {
            UpdateLines();
            UpdateColor();
        }

        private void OnEnable() {
            if (lineSetRenderer != null) {
                lineSetRenderer.enabled = true;
            }
        }

        private void OnDisable() {
            if (lineSetRenderer != null) {
                lineSetRenderer.enabled = false;
            }
        }

        public void SetSize(int sizeX, int sizeY) {
            if (this.sizeX != sizeX || this.sizeY != sizeY) {
                this.sizeX = sizeX;
                this.sizeY = sizeY;
                UpdateLines();
                UpdateColor();
            }
        }
        
        public void SetSize(int sizeX, int sizeY, float cellSize) {
            if (this.sizeX != sizeX || this.sizeY != sizeY || cellSize != this.cellSize) {
                this.cellSize = cellSize;
                this.sizeX = sizeX;
                this.sizeY = sizeY;
                UpdateLines();
                UpdateColor();
            }
        }
        
        /// <summary>
        /// With time above zero the grid stays enabled for the whole fade, starting at fromColor
        /// after any earlier tween on this object is cancelled. With zero or negative time it jumps
        /// to toColor and stays enabled only if that color has visible alpha.
        /// </summary>
        public void Animate(Color fromColor, Color toColor, float time) {
            if (!gameObject.activeSelf) {
                gameObject.SetActive(true);
            }

            if (time > 0) {
                enabled = true;
                color = fromColor;
                LeanTween.cancel(gameObject);
                LeanTween.value(gameObject, fromColor, toColor, time).setOnUpdate(OnTweenUpdate).setOnComplete(OnTweenComplete);
            } else {
                color = toColor;
                enabled = color.a > Mathf.Epsilon;
            }

            UpdateColor();
        }

        /// <summary>
        /// Cancels any running fade first so a pending OnTweenUpdate cannot overwrite this color.
        /// </summary>
        public void SetColor(Color color) {
            if (!gameObject.activeSelf) {
                gameObject.SetActive(true);
            }

            LeanTween.cancel(gameObject);
            this.color = color;
            enabled = color.a > Mathf.Epsilon;
            UpdateColor();
        }

        private void OnTweenUpdate(Color color) {
            this.color = color;
            UpdateColor();
        }

        private void OnTweenComplete() {
            enabled = color.a > Mathf.Epsilon;
        }

        private void UpdateColor() {
            if (lineSetRenderer != null) {
                lineSetRenderer.materialPropertyBlock.SetColor("_Color", color);
            }
        }
        
        /// <summary>
        /// Builds sizeX + 1 lines along Z and sizeY + 1 lines along X. With sizeX 3, sizeY 2 and
        /// cellSize 1, that is 4 lines of length 2 at x = 0..3 and 3 lines of length 3 at z = 0..2,
        /// matching count = sizeX + sizeY + 2. Width 0 makes each line use the renderer's
        /// lineWidth.
        /// </summary>
        private void UpdateLines() {
            if (lineSetRenderer != null) {
                if (sizeX > 0 && sizeY > 0 && cellSize > Mathf.Epsilon) {
                    int count = sizeX + sizeY + 2;
                    lineSetRenderer.Reset(count);

                    for (int i = 0; i <= sizeX; ++i) {
                        lineSetRenderer.AddLine(new Vector3(i * cellSize, 0, 0), new Vector3(i * cellSize, 0, sizeY * cellSize), 0);
                    }

                    for (int i = 0; i <= sizeY; ++i) {
                        lineSetRenderer.AddLine(new Vector3(0, 0, i * cellSize), new Vector3(sizeX * cellSize, 0, i * cellSize), 0);
                    }
                    
                    lineSetRenderer.Finish();
                } else {
                    // A non-positive size or cell size empties the line set so nothing is drawn.
                    lineSetRenderer.Reset(0);
                }
            }
        }
    }
}
