/*
 * Places a camera every frame relative to a target transform, according to the selected mode. In
 * String mode the offset is rotated only by controlAngle, so the camera orbits in world space
 * whatever way the target faces. In CarView the target's own yaw is added, so the camera swings
 * round with the target as it turns. FirstPerson leaves the camera where it is. Other components
 * steer it by writing the public fields directly.
 */
using UnityEngine;

[System.Serializable]
public enum RentanorCameraControllerMode { FirstPerson, String, CarView }

public class RentanorCameraController : MonoBehaviour
{
    public Camera controlCamera;
    public RentanorCameraControllerMode controlMode;
    public Transform controlTarget;

    public float controlDistance;
    public float controlHeight;
    public float controlAngle;

    private Vector3 cameraTargetPosition;

    void Start()
    {
        
    }

    void Update()
    {
        switch (controlMode)
        {
            case RentanorCameraControllerMode.FirstPerson: break;
            case RentanorCameraControllerMode.String:

                Vector3 cameraOffset;
                cameraOffset = Quaternion.Euler(0f, controlAngle, 0f) * Vector3.forward * controlDistance;
                // Height replaces the offset's y rather than adding to it: with angle 0, distance
                // 5 and height 2 the offset is (0, 2, 5).
                cameraOffset.y = controlHeight;

                controlCamera.transform.position = controlTarget.position + cameraOffset;
                controlCamera.transform.LookAt(controlTarget);

                break;

            case RentanorCameraControllerMode.CarView:

                float baseAngle = controlTarget.eulerAngles.y;
                Vector3 cameraOffsetCar;
                cameraOffsetCar = Quaternion.Euler(0f, baseAngle + controlAngle, 0f) * Vector3.forward * controlDistance;
                cameraOffsetCar.y = controlHeight;

                controlCamera.transform.position = controlTarget.position + cameraOffsetCar;
                controlCamera.transform.LookAt(controlTarget);

                break;
        }
    }

    public Transform GetCameraTransform()
    {
        return controlCamera.transform;
    }
}
