/*
 * Gives a signed horizontal angle from a character's facing to a target direction, through a
 * static instance.
 */
using UnityEngine;

public class WorldUtilityManager : MonoBehaviour
{
    public static WorldUtilityManager instance;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public float GetAngleOfTarget(Transform characterTransform, Vector3 targetsDirection)
    {
        targetsDirection.y = 0;

        float viewableAngle = Vector3.Angle(characterTransform.forward, targetsDirection);
        Vector3 cross = Vector3.Cross(characterTransform.forward, targetsDirection);

        // Vector3.Angle is unsigned, but the cross product's y is negative when the target lies to
        // the left, so forward (0,0,1) and target (-1,0,0) give -90.
        if (cross.y < 0)
            viewableAngle = -viewableAngle;

        return viewableAngle;
    }


}
