/*
 * Traffic car AI. Start gathers the wheel colliders and meshes by child path and adds a Pilot
 * child used to aim. Each physics step advances waypoint index c along the route Way, turns Pilot
 * toward that waypoint and turns its local yaw into a steering Angle. A front line-cast then
 * chooses between driving, braking and reversing. The car destroys itself once it is more than
 * 1100 units from the player.
 */
using UnityEngine;

public class trafficCar : MonoBehaviour {

    public int maxSpeed;
    public float speed;
    private float Angle;
    public AudioSource sound;
    public float steeringSmooth;
    public Transform frontSensor;
    public GameObject player;
    public WheelCollider FL;
    public WheelCollider FR;
    public WheelCollider RL;
    public WheelCollider RR; 
    public Transform FLWheel;
    public Transform FRWheel;
    public Transform RLWheel;
    public Transform RRWheel;
    public Transform Pilot;
    public Transform target;
    public Transform Way;
    public int c;
    public int step = 1;

	void Start () {
        player = GameObject.FindGameObjectWithTag("Player");
        maxSpeed = Random.Range(40, 0);
        // Pilot sits at the car's origin, so after LookAt its local yaw is the bearing to the
        // waypoint relative to the car.
        Pilot = new GameObject("Pilot").transform;
        this.Pilot.transform.parent = this.transform;
        this.Pilot.transform.localPosition = Vector3.zero;

        this.sound = this.transform.Find("EngineSound").GetComponent<AudioSource>();

        this.FL = this.transform.Find("FL/Collider").GetComponent<WheelCollider>();
        this.FR = this.transform.Find("FR/Collider").GetComponent<WheelCollider>();
        this.RL = this.transform.Find("RL/Collider").GetComponent<WheelCollider>();
        this.RR = this.transform.Find("RR/Collider").GetComponent<WheelCollider>();

        this.FLWheel = this.transform.Find("FL/Wheel");
        this.FRWheel = this.transform.Find("FR/Wheel");
        this.RLWheel = this.transform.Find("RL/Wheel");
        this.RRWheel = this.transform.Find("RR/Wheel");
	    
        // Lowers the centre of mass by one unit.
        this.GetComponent<Rigidbody>().centerOfMass += new Vector3(0, -1, 0);
	}

	void FixedUpdate () 
    {
        if(Vector3.Distance(this.transform.position, player.transform.position)>1100 )
        {
            Destroy(this.gameObject);
        }
        // Speed is the rigidbody's velocity times 1.6; for example, 10 units per second gives 16
        // and an engine pitch of 0.16.
        speed = GetComponent<Rigidbody>().velocity.magnitude * 1.6f;
        sound.pitch = (speed / 100);
        if (Pilot != null)
        {
            if(this.Way!=null)
            {
                    // A waypoint counts as reached within speed/2 units, so at speed 40 that is 20
                    // units and a stopped car never advances. When c hits the route's first index
                    // it jumps to the last one (step below zero), and at the last index it jumps
                    // to zero (step zero or above), without first getting close.
                    if (step < 0)
                    {
                        if (c > 0)
                        {
                            if (Vector3.Distance(transform.position, Way.transform.GetChild(c).position) < 5 * (speed / 10))
                            {
                                c += step;
                            }
                        }
                        else
                        {
                            c = Way.childCount - 1;
                        }
                    }
                    else
                    {
                        if (c < Way.childCount - 1)
                        {
                            if (Vector3.Distance(transform.position, Way.transform.GetChild(c).position) < 5 * (speed / 10))
                            {
                                c += step;
                            }
                        }
                        else
                        {
                            c = 0;
                        }
                    }
                

                this.Pilot.LookAt(Way.transform.GetChild(c));
            }

            // Yaw below 110 steers directly (30 gives 30, 80 gives 55). Yaw above 250 steers left
            // (340 gives -20). Yaw in between uses yaw minus 90 (120 gives 30, 180 gives 55).
            if (Pilot.localEulerAngles.y < 110)
            {
                Angle = Mathf.Clamp(Pilot.localEulerAngles.y, -55, 55); 
            }
            if (Pilot.localEulerAngles.y > 250)
            {
                Angle = -Mathf.Clamp(360 -(Pilot.localEulerAngles.y), -55, 55);
            }

            if (Pilot.localEulerAngles.y <= 250 && Pilot.localEulerAngles.y >= 110)
            {
                Angle = -Mathf.Clamp(90 - Pilot.localEulerAngles.y, -55, 55);
            }
        
        }

        // The sensor reaches 3 + speed/2 units ahead; for example, 13 units at speed 20. With a
        // clear path the car drives below maxSpeed, coasts above it, and never brakes.
        if(!Physics.Linecast(frontSensor.position,frontSensor.position+frontSensor.forward*(3+ speed/2)))
        {
                if (speed < maxSpeed)
                {
                    this.FL.motorTorque = 1000;
                    this.FR.motorTorque = 1000;
                    this.RL.motorTorque = 1000;
                    this.RR.motorTorque = 1000;
                }
                else
                {
                    this.FL.motorTorque = 0;
                    this.FR.motorTorque = 0;
                    this.RL.motorTorque = 0;
                    this.RR.motorTorque = 0;
                }

                this.FL.brakeTorque = 0;
                this.FR.brakeTorque = 0;
                this.RL.brakeTorque = 0;
                this.RR.brakeTorque = 0;

                this.FL.steerAngle = Angle;
                this.FR.steerAngle = Angle;
        }
        else
        {
            this.FL.motorTorque = 0;
            this.FR.motorTorque = 0;
            this.RL.motorTorque = 0;
            this.RR.motorTorque = 0;

            // When blocked above speed 20 the car brakes hard; at lower speed it reverses with the
            // steering mirrored.
            if (speed > 20)
            {
                this.FL.motorTorque = 0;
                this.FR.motorTorque = 0;
                this.RL.motorTorque = 0;
                this.RR.motorTorque = 0;

                this.FL.brakeTorque = 4000;
                this.FR.brakeTorque = 4000;
                this.RL.brakeTorque = 4000;
                this.RR.brakeTorque = 4000;
            }
            else
            {
                this.FL.motorTorque = -3000;
                this.FR.motorTorque = -3000;
                this.RL.motorTorque = -3000;
                this.RR.motorTorque = -3000;
                
                this.FL.brakeTorque = 0;
                this.FR.brakeTorque = 0;
                this.RL.brakeTorque = 0;
                this.RR.brakeTorque = 0;
            }


            this.FL.steerAngle = -Angle;
            this.FR.steerAngle = -Angle;
        }


        ApplyLocalPositionToVisuals(FL);
        ApplyLocalPositionToVisuals(FR);
        ApplyLocalPositionToVisuals(RL);
        ApplyLocalPositionToVisuals(RR);
       
	}

    /// <summary>
    /// The visible wheel is the "Wheel" sibling under the collider's parent; it copies the
    /// collider's simulated world position and rotation.
    /// </summary>
    void ApplyLocalPositionToVisuals(WheelCollider collider)
    {
        Transform visualWheel = collider.transform.parent.transform.Find("Wheel");
        Vector3 position;
        Quaternion rotation;
        collider.GetWorldPose(out position,out rotation);
        visualWheel.transform.position = position;
        visualWheel.transform.rotation = rotation;
    }
        
}
