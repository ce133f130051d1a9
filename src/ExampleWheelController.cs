/*
 * Spins a rigidbody wheel about its local X axis while the up or down arrow is held, and each
 * frame passes a clamped share of its spin to a shader value on an optional renderer. Start raises
 * the spin limit before Update begins adding torque.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    private static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    private Rigidbody m_Rigidbody;

    public float acceleration;
    public Renderer motionVectorRenderer;

    // Start is called before the first frame update
    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Unity's default limit of 7 rad/s would stop the wheel spinning faster long before the
        // value sent to the shader below reaches its clamp.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1.0f * acceleration, 0.0f, 0.0f), ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1.0f * acceleration, 0.0f, 0.0f), ForceMode.Acceleration);

        // Spin is scaled down by 100 and negated, so the up arrow's negative X torque gives a
        // positive amount; for example, -40 rad/s gives 0.4, which is clamped to 0.25.
        float amount = -m_Rigidbody.angularVelocity.x / 100f;

        // Has a material been assigned to the renderer? Then update movecs
        if (motionVectorRenderer)
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(amount, -0.25f, 0.25f));
    }
}
