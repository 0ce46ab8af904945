/*
 * Drives one AI motorbike from the neural network it inherits. Each physics step it casts rays
 * against the Road layer and feeds the clamped, rescaled distances into FeedForward. The two
 * outputs become thrust and steering. At start, skill values from the SkillsManager on the
 * GameManager-tagged object set the speed limits, acceleration and steering, while
 * RetireController decides how many mirrored side-ray pairs are active. Fitness is rewritten each
 * step from laps, checkpoint number and distance to that checkpoint's object, and the car destroys
 * itself when GameManager's destroyAll flag is set.
 */
using UnityEngine;

public class Car : NeuralNetwork
{
    SkillsManager skillsManager;
    SensorControler sensorcontroller;
    RetireController retireController;

    public float minSpeed = 1f;
    public float maxSpeed = 5f;
    public float acceleration;
    public float steering;

    public Vector2 speedVector;
    public float speed;
    protected Rigidbody2D rb;
    protected Vector2 forward = new Vector2(0, 0.5f);

    protected int layerMaskRoad;
    /// <summary>
    /// Slot 0 is the ray along velocity, and slots 2i+1 and 2i+2 are the mirrored pair for sensor
    /// i, so seven slots hold at most three pairs. Slots of inactive pairs keep their last written
    /// value, 0 at creation.
    /// </summary>
    protected float[] inputs = new float[7];
    protected float[] outputs = new float[2];
    private float minDistanceInput = 0f;
    /// <summary>
    /// Distances are clamped to 0..10 world units before being rescaled to -1..1.
    /// </summary>
    private float maxDistanceInput = 10f;
    public int checkPoint;
    public int laps;
    public float raceTime;
    public float lapTime;

    public bool validLap;

    public Sprite basicSprite;
    public Sprite lastBestSprite;
    public int spriteID;

    // Start is called before the first frame update
    void Start()
    {
        // This assumes the first object tagged GameManager carries SkillsManager, SensorControler
        // and RetireController.
        skillsManager = GameObject.FindGameObjectsWithTag("GameManager")[0].GetComponent<SkillsManager>();
        sensorcontroller = GameObject.FindGameObjectsWithTag("GameManager")[0].GetComponent<SensorControler>();
        retireController = GameObject.FindGameObjectsWithTag("GameManager")[0].GetComponent<RetireController>();
        
        // Skill ids 1 to 4 are read here; GameManager reads ids 5 and 6 for wave size and wait
        // time.
        maxSpeed = skillsManager.getSkillValue(1);
        acceleration = skillsManager.getSkillValue(2);
        minSpeed = skillsManager.getSkillValue(3);
        steering = skillsManager.getSkillValue(4);

        speedVector = transform.up;                                     // Set the initial direction of the car.
        rb = GetComponent<Rigidbody2D>();

        // This is a one-off push along the facing direction. Both the forward ray and the speed
        // clamps work from the velocity direction.
        rb.AddForce(speedVector * minSpeed);
        
        layerMaskRoad = LayerMask.GetMask("Road");

        raceTime = 0;
        lapTime = 0;
        laps = 0;
        validLap = false;

        // GameManager sets spriteID right after Instantiate, and Start runs later, so the chosen
        // sprite reflects that value.
        transform.Find("Moto").GetComponent<SpriteRenderer>().sprite = SelectMotoSprite();
    }

    void FixedUpdate()
    {
        // This is checked every step. Destroy takes effect at the end of the frame, so the rest of
        // this step still runs.
        if (GameObject.FindWithTag("GameManager").GetComponent<GameManager>().destroyAll)
        {
            Destroy(this.gameObject);
        }
        // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so both timers count
        // physics time.
        raceTime += Time.deltaTime;
        lapTime += Time.deltaTime;

        GenerateRays();
        MoveUpdate();

        if (this.GetNeuralNetwork() == GameObject.FindGameObjectsWithTag("GameManager")[0].GetComponent<GameManager>().fitnessCar.GetNeuralNetwork())
        {
            transform.Find("Moto").GetComponent<SpriteRenderer>().color = Color.white;
        }
        else
        {
            transform.Find("Moto").GetComponent<SpriteRenderer>().color = Color.white;
        }
        TestCheckPointLine();
    }

    protected void GenerateRays()
    {
        Vector2[] rayCastDir = new Vector2[7];
        RaycastHit2D[] rayHit = new RaycastHit2D[7];

        // SPEED REQUIRED TO ROTATE DEPENDING ON DIRECTION
        // While going backwards -> INVERT STEERING!    NEEDED FOR NEURAL NETWORK UNDERSTANDING, to know where to go after a fail!
        rayCastDir[0] = rb.velocity.normalized; 
        // The ray follows velocity rather than facing, so during slides or reversing it measures
        // the gap along the path. A ray that hits nothing reports distance 0, which rescales to
        // -1.
        rayHit[0] = Physics2D.Raycast(rb.position, rayCastDir[0], Mathf.Infinity, layerMaskRoad);
        inputs[0] = normalizeInput(rayHit[0].distance, minDistanceInput, maxDistanceInput);
        Debug.DrawLine(rb.position, rayHit[0].point, Color.green);

        // GetRetireLevel is the number of active pairs and must be 3 or less to fit the 7-slot
        // arrays; for example, 2 fills slots 1 to 4.
        for (int i = 0; i < retireController.GetRetireLevel(); i++)
        {
            // Pair i uses plus and minus the sensor angle from the velocity direction; for
            // example, an angle of 30 puts slot 1 at +30 and slot 2 at -30 degrees.
            rayCastDir[2*i+1] = RotateVector(rayCastDir[0], sensorcontroller.GetSensorAngle(i));
            rayCastDir[2*i+2] = RotateVector(rayCastDir[0], sensorcontroller.GetSensorAngle(i)*-1);

            rayHit[2*i+1] = Physics2D.Raycast(rb.position, rayCastDir[2*i+1], Mathf.Infinity, layerMaskRoad);
            rayHit[2*i+2] = Physics2D.Raycast(rb.position, rayCastDir[2*i+2], Mathf.Infinity, layerMaskRoad);

            inputs[2*i+1] = normalizeInput(rayHit[2*i+1].distance, minDistanceInput, maxDistanceInput);
            inputs[2*i+2] = normalizeInput(rayHit[2*i+2].distance, minDistanceInput, maxDistanceInput);

            Debug.DrawLine(rb.position, rayHit[2*i+1].point, Color.green);
            Debug.DrawLine(rb.position, rayHit[2*i+2].point, Color.green);
        }
        
    }

    protected Vector2 RotateVector(Vector2 v, float angle) // rotates the vector around z axis
    {
        // This is a standard 2D rotation in which positive angles turn counterclockwise; for
        // example, (0,1) rotated by 90 gives (-1,0).
        float radian = angle * Mathf.Deg2Rad;
        float _x = v.x * Mathf.Cos(radian) - v.y * Mathf.Sin(radian);
        float _y = v.x * Mathf.Sin(radian) + v.y * Mathf.Cos(radian);
        return new Vector2(_x, _y);
    }

    protected void MoveUpdate()
    {
        outputs = FeedForward(inputs); // 0 = direction, 1 = acceleration/brake
        float steeringInput = outputs[0];
        float accelerationInput = outputs[1];

        // Thrust is always along the bike's facing, so a negative output pushes backward and acts
        // as a brake.
        speedVector = transform.up * (accelerationInput * acceleration);                                                // transform is this.gameObject.transform
        rb.AddForce(speedVector);
        speed = rb.velocity.magnitude;
        // This keeps speed within [minSpeed, maxSpeed] without changing direction. A zero velocity
        // normalizes to zero and stays zero here.
        if (rb.velocity.magnitude > maxSpeed)                                                                      // limite velocity
        {
            rb.velocity = rb.velocity.normalized * maxSpeed;
        }
        else if (rb.velocity.magnitude < minSpeed)
        {
            rb.velocity = rb.velocity.normalized * minSpeed;
        }

        // The sign of velocity along the bike's up axis tells forward from reverse travel.
        // Steering is flipped in reverse so an output turns the path the same way.
        if (Vector2.Dot(rb.velocity, rb.GetRelativeVector(Vector2.up)) >= 0) // going forward, normal steering
        {
            // Rotation is set directly and torque is added, both scaled by speed, so slow bikes
            // turn little. For example, output 0.5 with steering 10 at speed 5 adds 5 degrees.
            rb.rotation += steeringInput * steering * (rb.velocity.magnitude / 5f);
            rb.AddTorque(steeringInput * steering * (rb.velocity.magnitude / 10f));
        }
        else                                                            // going backwards, reversed steering
        {
            rb.rotation -= steeringInput * steering * (rb.velocity.magnitude / 5f);
            rb.AddTorque(-steeringInput * steering * (rb.velocity.magnitude / 10f));
        }

        float angle;
        // The spin sign picks which side the local (0,0.5) vector is turned to, giving the lateral
        // axis.
        if (rb.angularVelocity > 0) { angle = -90f; }
        else { angle = 90f; }

        Vector2 orthogonalVelocity = Quaternion.AngleAxis(angle, Vector3.forward) * forward;
        float orthogonalSpeed = Vector2.Dot(rb.velocity, rb.GetRelativeVector(orthogonalVelocity.normalized));
        // The force opposes the sideways velocity at ten times its size, damping slides; for
        // example, lateral speed 2 gives a counter force of 20.
        Vector2 counterForce = orthogonalVelocity.normalized * -1f * (orthogonalSpeed * 10f);
        Debug.DrawLine(rb.position, rb.GetRelativePoint(counterForce), Color.red);
        rb.AddForce(rb.GetRelativeVector(counterForce));
    }

    private float normalizeInput(float input, float min, float max)
    {
        if (input < min)
        {
            input = min;
        }
        else if (input > max)
        {
            input = max;
        }

        // This maps [min,max] onto [-1,1]; with 0..10, a distance of 2.5 gives 0.25*2-1 = -0.5.
        return ((input - min) / (max - min)) * 2 - 1; 
    }

    private void TestCheckPointLine()
    {
        // The lookup is by name each step. If no object has that name, or a wave is ending,
        // fitness keeps its previous value.
        GameObject checkPointLine = GameObject.Find("CheckPoint " + checkPoint);
        if (checkPointLine != null && !GameObject.FindWithTag("GameManager").GetComponent<GameManager>().destroyAll)
        {
            // Laps weigh 10000 and checkpoints 100, with the distance added on top. For example, 1
            // lap at checkpoint 3 and 12.5 units away gives 10312.5.
            fitness = (laps * 10000) + (checkPoint * 100) + Vector2.Distance(rb.position, checkPointLine.transform.position);
            Debug.DrawLine(rb.position, checkPointLine.transform.position, Color.green);
        }
    }

    private Sprite SelectMotoSprite()
    {
        // GameManager gives spriteID 2 to the unmutated copy of the parent network, and any other
        // value falls back to the basic sprite.
        switch (spriteID)
        {
            case 1:
                return basicSprite;
            
            case 2:
                return lastBestSprite;
            
            default:
                return basicSprite;
        }
    }
}
