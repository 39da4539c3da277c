using UnityEngine;

/// <summary>
/// The camera rig: follows its target, and eases its pivot and camera to the desired place.
/// </summary>
public class FixedFollowCamera : MonoBehaviour
{
    public float DesiredPivotPositionY = 2;
    public float DesiredPivotRotationY = 0;
    public float DesiredCameraPositionZ = -8;
    public float DesiredCameraRotationX = 10;
    public bool StartPlay;

    Character _target;

    /// <summary>
    /// The character to follow; null follows none.
    /// </summary>
    public void SetTarget(Character target)
    {
        _target = target;
    }

    public void Reset()
    {
        Move(1);
    }

    void LateUpdate()
    {
        Move(2 * Time.deltaTime);
    }

    void Move(float t)
    {
        if (_target != null)
        {
            transform.position = _target.ThisTransform.position;
        }
        Transform pivot = transform.Find("Pivot");
        Transform mainCamera = pivot.Find("MainCamera");
        pivot.localPosition = new Vector3(0, Mathf.Lerp(pivot.localPosition.y, DesiredPivotPositionY, t), 0);
        pivot.localEulerAngles = new Vector3(0, Mathf.Lerp(pivot.localEulerAngles.y, DesiredPivotRotationY, t), 0);
        mainCamera.localPosition = new Vector3(0, 0, Mathf.Lerp(mainCamera.localPosition.z, DesiredCameraPositionZ, t));
        mainCamera.localEulerAngles = new Vector3(Mathf.Lerp(mainCamera.localEulerAngles.x, DesiredCameraRotationX, t), 0, 0);
    }
}
