using UnityEngine;

public class GravityAirborneToggle : MonoBehaviour
{
    public float maxGroundedAngle = 45f;

    private Rigidbody ourRigidBody;
    private bool isGrounded;
    private Vector3 currentGravity;
    private ContactPoint[] cPoints;
    private Vector3 groundNormal;

    private void Start()
    {
        ourRigidBody = GetComponent<Rigidbody>();
        ourRigidBody.useGravity = false; // turn off unity's gravity
    }

    private void OnCollisionStay(Collision ourCollision)
    {
        isGrounded = CheckGrounded(ourCollision);
        
    }

    private void OnCollisionExit(Collision ourCollision)
    {
        isGrounded = false;
        groundNormal = default;
    }

    private bool CheckGrounded(Collision newCol)
    {
        cPoints = new ContactPoint[newCol.contactCount];//create an amount of points the size of the total collisions we have
        newCol.GetContacts(cPoints);    //apply that to the array so we can check angles on each point of contact
        foreach (ContactPoint c in cPoints)
        {
            if(maxGroundedAngle > Vector3.Angle(c.normal, -Physics.gravity.normalized))
            {//set the total combined normal to where we're touching a valid angle
                groundNormal = c.normal;

                return true;
            }
        }

        return false;
    }

    private void ObeyGravity()
    {
        if(!isGrounded)
        {
            currentGravity = Physics.gravity * 399;
        }else if (isGrounded)
        {
            currentGravity = -groundNormal * Physics.gravity.magnitude;
        }
        //apply the force
        ourRigidBody.AddForce(currentGravity,ForceMode.Acceleration);
    }

    private void FixedUpdate()
    {
        ObeyGravity();
    }
}
