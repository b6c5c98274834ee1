/*
 * Developer free-fly camera: while enabled, the mouse turns it and the movement axes fly it along
 * its own forward and right, with Shift for faster, Control for slower, and Q/E to climb or sink.
 * It starts disabled; ScrollLock or F12 toggles it and locks the cursor when turning it on, and
 * End toggles the cursor lock by itself.
 */
using UnityEngine;

namespace GalraLio.MyGym.View.CameraHelpers
{
    [AddComponentMenu("Kingdom/View/Camera/Extended Flycam")]
    [RequireComponent(typeof(UnityEngine.Camera))]
    [DisallowMultipleComponent]
    public class ExtendedFlycam : MonoBehaviour
    {
        /// <summary>
        /// Yaw and pitch in degrees, accumulated from mouse input; rotationY is kept between -90
        /// and 90.
        /// </summary>
        private float rotationX;
        private float rotationY;

        public float cameraSensitivity = 90f;
        public float climbSpeed = 4f;
        public float normalMoveSpeed = 10f;
        public float slowMoveFactor = 0.25f;
        public float fastMoveFactor = 3f;

        private bool developerUpdateEnabled = true;


        private void Start()
        {
            developerUpdateEnabled = false;

            var euler = this.transform.localRotation.eulerAngles;

            rotationX = euler.y;
            // Turns the pitch euler angle into the signed angle used with Vector3.left in Update:
            // x = 30 gives -30, and x = 350 gives 10.
            rotationY = Mathf.Clamp(euler.x <= 180 ? -euler.x : 360 - euler.x, -90, 90);
        }

        private void Update()
        {
            if (developerUpdateEnabled)
            {
                rotationX += Input.GetAxis("Mouse X") * cameraSensitivity * Time.deltaTime;
                rotationY += Input.GetAxis("Mouse Y") * cameraSensitivity * Time.deltaTime;
                rotationY = Mathf.Clamp(rotationY, -90, 90);

                // Rebuilt from the stored angles each frame, yaw around world up and then pitch,
                // so no roll builds up.
                transform.localRotation = Quaternion.AngleAxis(rotationX, Vector3.up);
                transform.localRotation *= Quaternion.AngleAxis(rotationY, Vector3.left);

                // Shift wins when both modifiers are held: the default speed of 10 becomes 30
                // units per second, and Control makes it 2.5.
                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                {
                    transform.position += transform.forward * (normalMoveSpeed * fastMoveFactor) *
                                          Input.GetAxis("Vertical")
                                          * Time.deltaTime;
                    transform.position += transform.right * (normalMoveSpeed * fastMoveFactor) *
                                          Input.GetAxis("Horizontal") * Time.deltaTime;
                }
                else if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                {
                    transform.position += transform.forward * (normalMoveSpeed * slowMoveFactor) *
                                          Input.GetAxis("Vertical")
                                          * Time.deltaTime;
                    transform.position += transform.right * (normalMoveSpeed * slowMoveFactor) *
                                          Input.GetAxis("Horizontal") * Time.deltaTime;
                }
                else
                {
                    transform.position += transform.forward * normalMoveSpeed * Input.GetAxis("Vertical") *
                                          Time.deltaTime;
                    transform.position += transform.right * normalMoveSpeed * Input.GetAxis("Horizontal") *
                                          Time.deltaTime;
                }

                // Climbing uses the camera's own up axis, so it tilts with pitch.
                if (Input.GetKey(KeyCode.Q)) transform.position += transform.up * climbSpeed * Time.deltaTime;
                if (Input.GetKey(KeyCode.E)) transform.position -= transform.up * climbSpeed * Time.deltaTime;
            }

            if (Input.GetKeyDown(KeyCode.End))
            {
                Cursor.lockState = Cursor.lockState != CursorLockMode.Locked
                                   ? CursorLockMode.Locked
                                   : CursorLockMode.None;
            }

            // Handled even while disabled, so the mode can be switched back on.
            if (Input.GetKeyDown(KeyCode.ScrollLock) || Input.GetKeyDown(KeyCode.F12))
            {
                developerUpdateEnabled = !developerUpdateEnabled;
                Cursor.lockState = (!developerUpdateEnabled) ? CursorLockMode.None : CursorLockMode.Locked;
                Cursor.visible = true;
            }
        }
    }
}
