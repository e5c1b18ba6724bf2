/*
 * Follows the player every LateUpdate, when PlayerManager calls HandleAllCameraMovement. The mouse
 * axes turn it around the player; while the player is locked on it looks at the target's
 * lockOnTransform instead.
 */
using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
    PlayerManager playerManager;

    [Header("Camera Settings")]
    [SerializeField] Vector3 cameraOffset = new Vector3(0, 2, -4);
    [SerializeField] float lookSpeed = 2;
    [SerializeField] float pivotSpeed = 2;
    [SerializeField] float minimumPivotAngle = -35;
    [SerializeField] float maximumPivotAngle = 35;

    [Header("Camera Angles")]
    public float lookAngle;
    public float pivotAngle;

    private void Awake()
    {
        playerManager = FindObjectOfType<PlayerManager>();
    }

    public void HandleAllCameraMovement()
    {
        lookAngle += Input.GetAxis("Mouse X") * lookSpeed;
        pivotAngle = Mathf.Clamp(pivotAngle - Input.GetAxis("Mouse Y") * pivotSpeed, minimumPivotAngle, maximumPivotAngle);
        transform.rotation = Quaternion.Euler(pivotAngle, lookAngle, 0);
        transform.position = playerManager.transform.position + transform.rotation * cameraOffset;

        if (playerManager.lockedOn)
        {
            transform.rotation = Quaternion.LookRotation(playerManager.currentTarget.lockOnTransform.position - transform.position);
        }
    }
}
