/*
 * Drives a motorbike with a neural network held as a field rather than inherited. Each physics
 * step it casts five rays around its velocity against the Road layer and feeds the raw hit
 * distances to the network. The two outputs are applied as thrust and steering. Fitness, mutation
 * and brain replacement calls are passed straight through to the held network, and the public
 * fitness field mirrors the network's value after each step.
 */
using UnityEngine;

public class CarScript : MonoBehaviour
{
    Vector2 forward = new Vector2(0, 0.5f);

    public float minSpeed = 1f;
    public float maxSpeed = 5f;
    public float acceleration;
    public float steering;

    Rigidbody2D rb;

    int layerMaskRoad;
    /// <summary>
    /// This is null until NewBrain or SetBrain runs, and FixedUpdate uses it, so one of them must
    /// run before the first physics step.
    /// </summary>
    NeuralNetwork brain;
    float[] inputs = new float[5];
    float[] outputs = new float[2];
    /// <summary>
    /// The 5 inputs match the five rays and the 2 outputs match steering and thrust. NewBrain
    /// builds a fresh network of this shape.
    /// </summary>
    int[] layers = new int[] { 5, 10, 10, 2 };
    public float fitness;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        rb.AddForce(transform.up * minSpeed);
        fitness = 0;

        layerMaskRoad = LayerMask.GetMask("Road");
    }

    void FixedUpdate()
    {
        GenerateRays();
        MoveUpdate();
        // The value is copied after moving, so the public field matches the network's own fitness.
        fitness = brain.GetFitness(); 
    }

    public void AddFitness(float fit)
    {
        brain.AddFitness(fit);
    }

    public void SetFitness(float fit)
    {
        brain.SetFitness(fit);
    }

    public float GetFitness()
    {
        return brain.GetFitness();
    }

    public NeuralNetwork GetBrain()
    {
        return brain;
    }

    public void SetBrain(NeuralNetwork newBrain)
    {
        brain = newBrain;
    }

    public void NewBrain()
    {
        brain = new NeuralNetwork(layers);
    }

    /// <summary>
    /// The default rate of 10 is passed on unchanged to the network's Mutate.
    /// </summary>
    public void Mutate(float mutationRate = 10f)
    {
        brain.Mutate(mutationRate);
    }

    void GenerateRays()
    {
        // Rays are aimed from the velocity direction at 0, ±45 and ±90 degrees.
        Vector2 forwardDir = rb.velocity.normalized;                // SPEED REQUIRED!
        Vector2 rightHalfDir = RotateVector(forwardDir, 45f);
        Vector2 leftHalfDir = RotateVector(forwardDir, -45f);
        Vector2 rightDir = RotateVector(forwardDir, 90f);
        Vector2 leftDir = RotateVector(forwardDir, -90f);

        RaycastHit2D forwardHit = Physics2D.Raycast(rb.position, forwardDir, Mathf.Infinity, layerMaskRoad);
        RaycastHit2D rightHalfHit = Physics2D.Raycast(rb.position, rightHalfDir, Mathf.Infinity, layerMaskRoad);
        RaycastHit2D leftHalfHit = Physics2D.Raycast(rb.position, leftHalfDir, Mathf.Infinity, layerMaskRoad);
        RaycastHit2D rightHit = Physics2D.Raycast(rb.position, rightDir, Mathf.Infinity, layerMaskRoad);
        RaycastHit2D leftHit = Physics2D.Raycast(rb.position, leftDir, Mathf.Infinity, layerMaskRoad);


        Debug.DrawLine(rb.position, forwardHit.point, Color.green);
        Debug.DrawLine(rb.position, rightHalfHit.point, Color.green);
        Debug.DrawLine(rb.position, leftHalfHit.point, Color.green);
        Debug.DrawLine(rb.position, rightHit.point, Color.green);
        Debug.DrawLine(rb.position, leftHit.point, Color.green);

        // Distances go in unscaled, and a ray that hits nothing gives 0, the same value as
        // touching the edge.
        inputs[0] = forwardHit.distance;
        inputs[1] = rightHalfHit.distance;
        inputs[2] = leftHalfHit.distance;
        inputs[3] = rightHit.distance;
        inputs[4] = leftHit.distance;
    }

    Vector2 RotateVector(Vector2 v, float angle)    // rotates the vector around z axis
    {
        float radian = angle * Mathf.Deg2Rad;
        float _x = v.x * Mathf.Cos(radian) - v.y * Mathf.Sin(radian);
        float _y = v.x * Mathf.Sin(radian) + v.y * Mathf.Cos(radian);
        return new Vector2(_x, _y);
    }

    private void MoveUpdate()
    {
        // The network must accept 5 inputs and return at least 2 outputs.
        outputs = brain.FeedForward(inputs); // 0 = direction, 1 = acceleration/brake
        float steeringInput = outputs[0];
        float accelerationInput = outputs[1];

        Vector2 desiredVelocity = transform.up * (accelerationInput * acceleration);                                                // transform is this.gameObject.transform
        rb.AddForce(desiredVelocity);
        // Direction is kept while speed is clamped; for example, velocity (6,8) with maxSpeed 5
        // becomes (3,4).
        if (rb.velocity.magnitude > maxSpeed)                                                                      // limite velocity
        {
            rb.velocity = rb.velocity.normalized * maxSpeed;
        }
        else if (rb.velocity.magnitude < minSpeed)
        {
            rb.velocity = rb.velocity.normalized * minSpeed;
        }

        if (Vector2.Dot(rb.velocity, rb.GetRelativeVector(Vector2.up)) >= 0) // going forward, normal steering
        {
            // Only rotation changes here, with no torque, so turning scales with speed; for
            // example, output 1 with steering 5 at speed 5 turns 5 degrees per step.
            rb.rotation += steeringInput * steering * (rb.velocity.magnitude / 5f);
        }
        else                                                            // going backwards, reversed steering
        {
            rb.rotation -= steeringInput * steering * (rb.velocity.magnitude / 5f);
        }

        float angle;
        if (rb.angularVelocity > 0) { angle = -90f; }
        else { angle = 90f; }

        // The lateral axis is the local (0,0.5) turned ±90 degrees by the spin sign. The force
        // below pushes against ten times the sideways speed along it to damp sliding.
        Vector2 orthogonalVelocity = Quaternion.AngleAxis(angle, Vector3.forward) * forward;
        float orthogonalSpeed = Vector2.Dot(rb.velocity, rb.GetRelativeVector(orthogonalVelocity.normalized));
        Vector2 counterForce = orthogonalVelocity.normalized * -1f * (orthogonalSpeed * 10f);
        Debug.DrawLine(rb.position, rb.GetRelativePoint(counterForce), Color.red);
        rb.AddForce(rb.GetRelativeVector(counterForce));

    }

}
