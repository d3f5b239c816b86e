/*
 * Each frame, torque from the move input is applied to a rigidbody. Its angular drag is set by
 * spin speed: angularDragAtZero when still, falling to angularDragAtReference at
 * referenceAngularVelocity.
 */
using UnityEngine;
using StarterAssets;

public class TorqueController : MonoBehaviour
{
    public Rigidbody rigidBody;
    public StarterAssetsInputs inputs;

    public float torque = 100f;
    public float maxAngularVelocity = 999f;

    public float referenceAngularVelocity = 100f;
    public float angularDragAtZero = 1;
    public float angularDragAtReference = 0.2f;

    void Start() {}

    void Update()
    {
        rigidBody.maxAngularVelocity = maxAngularVelocity;
        // t is clamped to [0, 1], so drag holds at angularDragAtReference above the reference
        // speed. With defaults, a speed of 50 gives a drag of 0.6.
        float t = Mathf.InverseLerp(0, referenceAngularVelocity, rigidBody.angularVelocity.magnitude);

        rigidBody.angularDrag = Mathf.LerpUnclamped(
            angularDragAtZero,
            angularDragAtReference,
            t
        );
       
        // Horizontal input turns the body around world up and vertical input around world left,
        // scaled by deltaTime.
        rigidBody.AddTorque(
            Vector3.up * -inputs.move.x * torque * Time.deltaTime +
            Vector3.left * -inputs.move.y * torque * Time.deltaTime
        );
    }
}
