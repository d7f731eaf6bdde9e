/*
 * Rotates this object from mouse movement every frame, in one of three modes picked by axes: yaw
 * and pitch together, yaw only, or pitch only. Yaw is read back from the transform and added to,
 * while pitch is summed in rotationY and clamped before being written back. Start stops an
 * attached Rigidbody from rotating the object.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour
{
    public enum RotationAxes
    {
        MouseXAndY = 0,
        MouseX = 1,
        MouseY = 2
    }

    public RotationAxes axes;
    /// <summary>
    /// Pitch is summed here rather than read from localEulerAngles.x, which Unity reports in the 0
    /// to 360 range and so could not be clamped against minimumY and maximumY directly.
    /// </summary>
    private float rotationY;
    public float sensitivityX = 15f;
    public float sensitivityY = 15f;

    public float minimumX = -360f;
    public float maximumX = 360f;

    public float minimumY = -60f;
    public float maximumY = 60f;

    private void Update()
    {
        if (this.axes == RotationAxes.MouseXAndY)
        {
            float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * this.sensitivityX;
            this.rotationY += Input.GetAxis("Mouse Y") * this.sensitivityY;
            this.rotationY = Mathf.Clamp(this.rotationY, this.minimumY, this.maximumY);
            // Pitch is negated so that positive Mouse Y tilts the view upward, and roll is forced
            // to zero. Example: rotationY summing to 70 is clamped to 60, giving an x angle of
            // -60.
            transform.localEulerAngles = new Vector3(-this.rotationY, rotationX, 0f);
        }
        else if (this.axes == RotationAxes.MouseX)
        {
            // Applies a relative yaw turn with no clamp.
            transform.Rotate(0f, Input.GetAxis("Mouse X") * this.sensitivityX, 0f);
        }
        else
        {
            this.rotationY += Input.GetAxis("Mouse Y") * this.sensitivityY;
            this.rotationY = Mathf.Clamp(this.rotationY, this.minimumY, this.maximumY);
            transform.localEulerAngles = new Vector3(-this.rotationY, transform.localEulerAngles.y, 0f);
        }
    }

    private void Start()
    {
        // Freezing rotation keeps physics from turning the object against the mouse.
        if (GetComponent<Rigidbody>())
        {
            GetComponent<Rigidbody>().freezeRotation = true;
        }
    }
}
