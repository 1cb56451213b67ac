/*
 * Simulates a drivable car on four Unity WheelColliders. Start reads saved upgrade and paint
 * settings from PlayerPrefs, finds child wheels, smoke and cameras by path, and derives per-gear
 * speed thresholds from engine power. Update handles one-off key presses such as manual shifts and
 * the camera swap. FixedUpdate reads held input, steers, smooths driven-wheel RPM into engine
 * sound pitch, and uses that pitch as the engine's rev state for torque, automatic shifting and
 * rev limiting. The Clutch flag, held by the shift coroutines for 0.3 seconds, suspends shifting
 * and drive torque, and SetFriction then sets each wheel's grip, smoke and skid audio per surface
 * tag.
 */
using UnityEngine;
using System.Collections;

public class Car : MonoBehaviour {
	public Material BodyColor;
	public Material RimsColor;
	public int SteerLock = 40;
	public bool TouchControls;
	public GameObject HeadLights;
	public int price;
	public int year;
	public string enginename;
	/// <summary>
	/// Inspector power captured before upgrades, so SetPower rebuilds EnginePower from it instead
	/// of adding upgrades on top of earlier upgrades.
	/// </summary>
	float StockEnginePower;
	public float EnginePower;
	public float UpgradeEnginePower;
	public AnimationCurve EnginePowerCurve;
	public AnimationCurve EngineTorqueCurve;
	public float WheelsEnginePower;
	/// <summary>
	/// Torque split between axles: 1 sends all motor torque to the rear wheels, 0 to the front,
	/// values between split it; at 0.5 or more RPM is sampled from the rear axle.
	/// </summary>
	public float DriveTrain = 1;
	public bool Turbo;

	public float Speed;

	/// <summary>
	/// Speed thresholds per gear in the same scale as Speed, not ratios; Start overwrites any
	/// inspector values, and G indexes this array.
	/// </summary>
	public float[] Gears;
	public int G;

	public AudioSource EngineSound;
	public AudioSource BOV;
	public AudioSource TurboWhistle;
	public GameObject BackFireObj;
	public AudioSource BackFireSound;
	public GameObject BrakeLight;
	public AudioClip OffRev;
	public AudioClip OnRev;
	public int BrakePower;

	public float Angle;

	public WheelCollider FL;
	public WheelCollider FR;
	public WheelCollider RL;
	public WheelCollider RR;

	public Transform FLWheel;
	public Transform FRWheel;
	public Transform RLWheel;
	public Transform RRWheel;

	public ParticleSystem FLSmoke;
	public ParticleSystem FRSmoke;
	public ParticleSystem RLSmoke;
	public ParticleSystem RRSmoke;
	public AudioClip SkidSound;
	public AudioClip GrassSound;

	public KeyCode Gas;
	public KeyCode Brake;
	public KeyCode EBrake;

	public bool GasBool;
	public bool BrakeBool;
	public bool EBrakeBool;
	/// <summary>
	/// Reverse flag, set when the brake is held while forward velocity is under 0.1.
	/// </summary>
	public bool R;
	public bool Clutch;

	public Vector3 localVel;

	float RPM;

	public bool Drivable;

	public GameObject Cam;
	/// <summary>
	/// Slows how fast engine pitch follows RPM after a shift or e-brake; decays by 0.02 per physics
	/// step when the e-brake is off.
	/// </summary>
	public float clutchTime;
	public float overgasTime;
	public GameObject Interior;

	float targetAngle;
	public Transform CameraFPS;
	public GameObject MainCam;

	public float AxisX;

	WheelHit Rhit;
	WheelHit Lhit;

	/// <summary>
	/// Waits 0 to 0.06 s, shows the flash and plays the sound, then hides the flash after another
	/// 0.01 to 0.05 s.
	/// </summary>
	public IEnumerator BackFire()
	{
		yield return new WaitForSeconds(Random.Range(0, 0.06f));
		BackFireObj.SetActive(true);
		BackFireSound.Play();
		yield return new WaitForSeconds(Random.Range(0.01f, 0.05f));
		BackFireObj.SetActive(false);

	}

	public void SetPower () {
	
		// Weighted sum of upgrade stages stored under keys prefixed with the object's name; absent
		// keys read as 0. Example: TurboStage 1 and ECUStage 2 add 50 + 10 = 60 power. Turbo is
		// only ever switched on here, never off.
		UpgradeEnginePower = (PlayerPrefs.GetInt(name+"TurboStage")*50 + PlayerPrefs.GetInt(name+"ExhaustStage")*2 + PlayerPrefs.GetInt(name+"BlockStage")*3 + PlayerPrefs.GetInt(name+"HeadStage")*3 + PlayerPrefs.GetInt(name+"PistonsStage")*2 + PlayerPrefs.GetInt(name+"ECUStage")*5 + PlayerPrefs.GetInt(name+"IntakeStage")*2);
		EnginePower = StockEnginePower + UpgradeEnginePower;
		if (PlayerPrefs.GetInt(name+"TurboStage") > 0) {
		
			Turbo = true;
		
		}
	
	}

	/// <summary>
	/// Body colour comes from saved RGB floats, so absent keys give black. The material's colour is
	/// changed directly, so every renderer sharing that material changes too.
	/// </summary>
	public void SetPaint () {

		BodyColor.color = new Color(PlayerPrefs.GetFloat(name+"BodyColorR"), PlayerPrefs.GetFloat(name+"BodyColorG"), PlayerPrefs.GetFloat(name+"BodyColorB"));

		// First call for this car stores white rims and marks FactoryPaint, so later calls keep
		// whatever rim colour was saved since.
		if (PlayerPrefs.GetInt(name+"FactoryPaint") != 1) {
		
			PlayerPrefs.SetFloat(name+"RimsColorR", 1);
			PlayerPrefs.SetFloat(name+"RimsColorG", 1);
			PlayerPrefs.SetFloat(name+"RimsColorB", 1);
			PlayerPrefs.SetInt(name+"FactoryPaint", 1);
		
		}
		RimsColor.color = new Color(PlayerPrefs.GetFloat(name+"RimsColorR"), PlayerPrefs.GetFloat(name+"RimsColorG"), PlayerPrefs.GetFloat(name+"RimsColorB"));

	}

	void Start () {
		// Must precede SetPower, which adds upgrades to this captured value.
		StockEnginePower = EnginePower;
		SetPaint();
		SetPower();
		MainCam = Camera.main.gameObject;
		Cam = transform.Find("CAM").gameObject;
		CameraFPS = transform.Find("CameraFPS");
		// In a garage scene the car is shown but not driven and its headlights stay as set.
		if (Application.loadedLevelName.Contains("Garage")) {
		
			Drivable = false;

		} else {
			HeadLights.SetActive(true);
			Drivable = true;

		}
		
		for (int i=0;i<Gears.Length;i++) {

			// Example with EnginePower 150: base 90 + 50 = 140, so gear 0 is 140 × 0.23 + 20 =
			// 52.2, gear 1 is 84.4, gear 2 is 116.6.
			Gears[i] = (90 + (EnginePower)/3) * (0.23f*(i+1)) + 20;

		}

		EngineSound = transform.Find("EngineSound").GetComponent<AudioSource>();

		if (transform.Find("Interior") != null) {

			Interior = transform.Find("Interior").gameObject;	

		}

		// These paths assume children named FL, FR, RL, RR each holding Collider, Collider/Smoke
		// and Wheel; a missing child makes Find return null and the chained call throw.
		FL=transform.Find("FL/Collider").GetComponent<WheelCollider>();
		FR=transform.Find("FR/Collider").GetComponent<WheelCollider>();
		RL=transform.Find("RL/Collider").GetComponent<WheelCollider>();
		RR=transform.Find("RR/Collider").GetComponent<WheelCollider>();

		FLSmoke = transform.Find("FL/Collider/Smoke").GetComponent<ParticleSystem>();
		FRSmoke = transform.Find("FR/Collider/Smoke").GetComponent<ParticleSystem>();
		RLSmoke = transform.Find("RL/Collider/Smoke").GetComponent<ParticleSystem>();
		RRSmoke = transform.Find("RR/Collider/Smoke").GetComponent<ParticleSystem>();

		FLWheel = transform.Find("FL/Wheel");
		FRWheel = transform.Find("FR/Wheel");
		RLWheel = transform.Find("RL/Wheel");
		RRWheel = transform.Find("RR/Wheel");

		// Lowers the centre of mass 0.4 units, making the body less prone to rolling over.
		GetComponent<Rigidbody>().centerOfMass += new Vector3(0,-0.4f,0);

		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {

			TouchControls = true;

		}

	}

	IEnumerator ShiftUp () {

		// Does nothing in top gear. Clutch is set before the first yield, so callers see it at
		// once and cannot start a second shift; blow-off plays only if the turbo whistle is loud.
		if (G < Gears.Length-1) {
	
			Clutch = true;
			if (TurboWhistle.volume > 0.5f) {

				BOV.volume = TurboWhistle.volume;
				BOV.Play();

			}
			yield return new WaitForSeconds(0.3f);
			// clutchTime 0.7 below cuts the pitch easing rate from 0.2 to 0.2 / 6.6 ≈ 0.03 per
			// step until it decays.
			EngineSound.pitch += 0.2f;

			clutchTime = 0.7f;
			G++;

			Clutch = false;

			BOV.Stop();

		}

	}

	IEnumerator ShiftDown () {

		// Does nothing in first gear; otherwise holds Clutch for 0.3 s before dropping a gear.
		if (G > 0) {
	
			Clutch = true;
			yield return new WaitForSeconds(0.3f);
			G--;
			Clutch = false;

		}

	}

	public void ChangeCam () {

		// Toggles the cockpit camera and the main camera in opposite directions, so exactly one
		// stays active only if they start in opposite states.
		CameraFPS.GetChild(0).gameObject.SetActive(!CameraFPS.GetChild(0).gameObject.activeSelf);
		MainCam.SetActive(!MainCam.activeSelf);

	}

	void Update () {

		if (Drivable) {

			if (Input.GetKeyDown(KeyCode.T)) {
			
				TouchControls = !TouchControls;
			
			}

			if (Input.GetKeyDown(KeyCode.V)) {
			
				ChangeCam();
			
			}

			// Manual shifts are ignored while a shift coroutine holds the clutch.
			if (!Clutch) {
			
				if (Input.GetKeyDown(KeyCode.LeftShift)) {
	
					StartCoroutine(ShiftUp());
		
				}
			
				if (Input.GetKeyDown(KeyCode.LeftControl)) {
			
					StartCoroutine(ShiftDown());
				
				}
			
			}

			if (Input.GetKeyUp(Gas) && TurboWhistle.volume > 0.5f) {

				BOV.volume = TurboWhistle.volume;
				BOV.Play();

			}


			if (Input.GetKeyDown(Gas)) {

				// Adds up to 0.2 to the pitch target, decaying to zero over five physics steps.
				overgasTime = 0.1f;
			
			}

		}

	}

	void FixedUpdate () {

		AxisX = Input.GetAxis("Steering");

		Speed = GetComponent<Rigidbody>().velocity.magnitude*1.6f;

		if (Interior != null) {

			Transform Wheel = Interior.transform.Find("SteeringWheel");
			
			// Steering wheel model eases toward six times the road-wheel angle.
			targetAngle = Mathf.Lerp (targetAngle, -Angle*6f, 0.1f);
			
			Wheel.localEulerAngles = new Vector3(Wheel.localEulerAngles.x, Wheel.localEulerAngles.y, targetAngle);
			
			// Cockpit camera yaws with sideways velocity relative to forward speed, clamped to ±60
			// degrees.
			CameraFPS.transform.GetChild(0).localEulerAngles = new Vector3(CameraFPS.transform.GetChild(0).localEulerAngles.x, Mathf.Clamp(localVel.x / (1.1f + Mathf.Abs(localVel.z))*20, -60, 60), 0);
		
		}

		if (Drivable) {

			if (GasBool) {

				EngineSound.volume = 1;

			} else {

				EngineSound.volume = 0.7f;

			}

			if (!TouchControls) {

				GasBool = Input.GetKey(Gas);

				BrakeBool = Input.GetKey(Brake);

				EBrakeBool = Input.GetKey(EBrake);

				// Sum of a counter-steer term from lateral velocity and player input whose share
				// shrinks with speed. Example: SteerLock 40, no slide, full input at Speed 90
				// gives 40 / 2 = 20 degrees.
				Angle = Mathf.Clamp(localVel.x / (1 + Mathf.Abs(localVel.z))*SteerLock/1.5f + Input.GetAxis("Horizontal")*SteerLock/(1+Speed/90), -SteerLock, SteerLock);

			} else {

				// Touch mode steers by device tilt; the gas and brake flags are not read from keys
				// on this path.
				Angle = Mathf.Clamp(localVel.x / (1f + Mathf.Abs(localVel.z))*SteerLock/1.5f + (Input.acceleration.x*1.8f)*SteerLock/(1+Speed/90), -SteerLock, SteerLock);

			}

		} else {
		
			EngineSound.volume = 0;
		
		}


		if (Turbo) {

			if (!Clutch) {

				if (GasBool) {

					// Whistle volume and pitch creep 1.6% per step toward 1.3 × engine pitch
					// capped at 1; below engine pitch 0.5 the whistle pitch falls away instead.
					TurboWhistle.volume = Mathf.Lerp(TurboWhistle.volume, Mathf.Clamp(EngineSound.pitch*1.3f,0,1), 0.016f);

					if (EngineSound.pitch > 0.5f) {

						TurboWhistle.pitch = Mathf.Lerp(TurboWhistle.pitch, Mathf.Clamp(EngineSound.pitch*1.3f,0,1), 0.016f);

					} else {

						TurboWhistle.pitch = Mathf.Lerp(TurboWhistle.pitch, 0, 0.15f);

					}


				} else {

					TurboWhistle.volume = Mathf.Lerp(TurboWhistle.volume, 0, 0.05f);
					TurboWhistle.pitch = Mathf.Lerp(TurboWhistle.pitch, 0, 0.03f) ;
					
				}

			} else {

				TurboWhistle.volume = Mathf.Lerp(TurboWhistle.volume, 0, 0.05f);
				TurboWhistle.pitch = Mathf.Lerp(TurboWhistle.pitch, 0, 0.03f) ;

			}

		}

		localVel = transform.InverseTransformDirection(GetComponent<Rigidbody>().velocity);
		if (DriveTrain >= 0.5f) {
			// Absolute value of the smoothed mean driven-axle RPM, so reversing also raises pitch.
			RPM = Mathf.Abs(Mathf.Lerp(RPM, (RL.rpm + RR.rpm) / 2, 0.15f));

		} else {
		
			RPM = Mathf.Abs(Mathf.Lerp(RPM, (FL.rpm + FR.rpm) / 2, 0.15f));
		
		}

		// Pitch 0.99 is the rev limit. Below it power is recomputed; at it power is zeroed only
		// near the gear's top speed, otherwise the last value is kept.
		if (EngineSound.pitch < 0.99f) {

			if (Turbo) {

				// Higher gears have larger thresholds and so less torque. Example: EnginePower 150
				// in gear 0 (52.2) gives 150 / 3.088 × 90 ≈ 4372 times the curve value; the turbo
				// factor runs from 0.6 to 1.0 with whistle pitch.
				WheelsEnginePower = (EnginePowerCurve.Evaluate(EngineSound.pitch) * (EnginePower/(1+Gears[G]/25))) * (90) * (0.6f+(Mathf.Clamp(TurboWhistle.pitch/2,0, 0.4f)));

			} else {
			
				WheelsEnginePower = (EnginePowerCurve.Evaluate(EngineSound.pitch) * (EnginePower/(1+Gears[G]/25))) * (90 );
			
			}

		} else if (Speed >= Gears[G]/1.05f ){
		
				WheelsEnginePower = 0;

		}

		// Front wheels close 40% of the gap to Angle each step.
		FL.steerAngle = Mathf.Clamp(Mathf.Lerp(FL.steerAngle, Angle, 0.4f), -SteerLock, SteerLock);
		FR.steerAngle = Mathf.Clamp(Mathf.Lerp(FR.steerAngle, Angle, 0.4f), -SteerLock, SteerLock);

		if (!EngineSound.isPlaying) {

			EngineSound.Play();

		} else {

			if (!Clutch) {

				if (overgasTime > 0) {

					overgasTime -= 0.02f;

				}

				if (RPM > 100) {

					// Target pitch is RPM over nine times the gear threshold plus the over-gas
					// boost, clamped to 0.1–1. Example: RPM 500 in gear 0 gives 500 / 469.8 ≈
					// 1.06, clamped to 1.
					EngineSound.pitch = Mathf.Lerp(EngineSound.pitch, Mathf.Clamp(Mathf.Abs(RPM)/(Gears[G]*9)+overgasTime*2, 0.1f, 1), 0.2f/(1+clutchTime*8));

				} else if (GasBool || BrakeBool) {

					EngineSound.pitch = Mathf.Lerp(EngineSound.pitch, 0.6f, 0.07f);

				} else {

					EngineSound.pitch = Mathf.Lerp(EngineSound.pitch, 0.1f, 0.04f);

				}

				// Gear 0 (52.2) upshifts at 37.3 and gear 1 (84.4) downshifts at 32.5, so a shift
				// does not trigger the reverse shift straight away.
				if(Speed >= Gears[G]/1.4f ) {
			
					StartCoroutine(ShiftUp());
			
				}
			
				if (Speed <= Gears[G]/2.6f) {
				
					StartCoroutine(ShiftDown());
			
				}

				// Rev limiter pulse: brakes the driven axle and knocks pitch down, with a backfire
				// on turbo cars.
				if (EngineSound.pitch >= 0.99f) {

				
					if (GasBool) {


						FL.brakeTorque = (1-DriveTrain) * 10000;
						FR.brakeTorque = (1-DriveTrain) * 10000;
				
						RL.brakeTorque = (DriveTrain) * 10000;
						RR.brakeTorque = (DriveTrain) * 10000;

				} else {


						FL.brakeTorque = (1-DriveTrain) * 10000;
						FR.brakeTorque = (1-DriveTrain) * 10000;
				
						RL.brakeTorque = (DriveTrain) * 10000;
						RR.brakeTorque = (DriveTrain) * 10000;
				}

				if (Turbo) {

					StartCoroutine(BackFire());
					EngineSound.pitch -= 0.06f;

				} else {

					EngineSound.pitch -= 0.12f;

				}

			} else {

				// Below the limit brake torques reset every step, so limiter braking lasts one
				// step unless the input code below sets brakes again.
				FL.brakeTorque = 0;
				FR.brakeTorque = 0;
				
				RL.brakeTorque = 0;
				RR.brakeTorque = 0;

			}

			} else {

				// While the clutch is held, pitch falls toward idle.
				EngineSound.pitch = Mathf.Lerp(EngineSound.pitch, 0.1f, 0.04f);


			}

		}

		if (BrakeLight != null) {

			BrakeLight.SetActive(BrakeBool && !R);

		}

		// Order matters: reverse torque set here is overwritten by the forward block unless the
		// brake is held.
		if (!Clutch) {
			//Reverse
			if (R) {
				EngineSound.clip = OnRev;

				FL.motorTorque = -(1-DriveTrain) * WheelsEnginePower;
				FR.motorTorque = -(1-DriveTrain) * WheelsEnginePower;
				
				RL.motorTorque = -(DriveTrain) * WheelsEnginePower;
				RR.motorTorque = -(DriveTrain) * WheelsEnginePower;

			} else {

				FL.motorTorque = 0;
				FR.motorTorque = 0;
				
				RL.motorTorque = 0;
				RR.motorTorque = 0; 

			}

			if (!BrakeBool) {
			if (GasBool) {

				EngineSound.clip = OnRev;
			
					R = false;

				FL.motorTorque = (1-DriveTrain) * WheelsEnginePower;
				FR.motorTorque = (1-DriveTrain) * WheelsEnginePower;
				
				RL.motorTorque = (DriveTrain) * WheelsEnginePower;
				RR.motorTorque = (DriveTrain) * WheelsEnginePower;

			} else {

				EngineSound.clip = OffRev;
				
				FL.motorTorque = 0;
				FR.motorTorque = 0;
				
				RL.motorTorque = 0;
				RR.motorTorque = 0;

			}

			}

			if (!GasBool) {

				if (BrakeBool) {
					
					// Moving forward, all four wheels brake; in reverse the brakes are released so
					// the negative torque above can drive the car backward.
					if (!R) {
						
						EngineSound.clip = OffRev;
							
							FL.brakeTorque = BrakePower * 20;
							FR.brakeTorque = BrakePower * 20;
							
							RL.brakeTorque = BrakePower* 20;
							RR.brakeTorque = BrakePower* 20;
						
					} else {
						
						FL.brakeTorque = 0;
						FR.brakeTorque = 0;
						
						RL.brakeTorque = 0;
						RR.brakeTorque = 0;
						
					}
					
					// Slower than 0.1 forward while braking switches to reverse and first gear;
					// releasing the brake then clears R.
					if (localVel.z < 0.1) {

							R = true;
						
						G = 0;
						
					} else {
						
						R = false;

					}
					
				} else {
					
					EngineSound.clip = OffRev;
					
					R = false;

					FL.brakeTorque = 0;
					FR.brakeTorque = 0;
					
					RL.brakeTorque = 0;
					RR.brakeTorque = 0;
					
				}
				
			}

			//+GasBreaks
			if (GasBool && BrakeBool) {
				
				EngineSound.clip = OnRev;
				
				R = false;
				
				// Brakes the undriven axle while still driving the other. With DriveTrain 1 the
				// fronts get BrakePower × 20 and the driven rears spin freely.
				FL.brakeTorque = DriveTrain * BrakePower *20;
				FR.brakeTorque = DriveTrain * BrakePower * 20;
				
				RL.brakeTorque = (1 - DriveTrain)  * BrakePower *20;
				RR.brakeTorque = (1 - DriveTrain)  * BrakePower *20;

				FL.motorTorque = (1-DriveTrain) * WheelsEnginePower;
				FR.motorTorque = (1-DriveTrain) * WheelsEnginePower;
				
				RL.motorTorque = (DriveTrain) * WheelsEnginePower;
				RR.motorTorque = (DriveTrain) * WheelsEnginePower;

			}

			//Rear EBreak
			if (EBrakeBool) {
				
				// Overrides any rear brake torque set above in this step.
				RL.brakeTorque = 30000;
				RR.brakeTorque = 30000;


				if (GasBool) {

					EngineSound.pitch = Mathf.Lerp(EngineSound.pitch, 0.99f, 0.3f);
					// Holding gas on the e-brake pins pitch near the limit and sets clutchTime to
					// 1, which takes 50 steps to decay.
					clutchTime = 1f;

				}
				
			} else {
				
				if (clutchTime > 0) {
					
					clutchTime -= 0.02f;
					
				}

			}
			
		} else {

			// During a shift no wheel is driven and reverse is cleared.
			EngineSound.clip = OffRev;
			
			FL.motorTorque = 0;
			FR.motorTorque = 0;
			
			RL.motorTorque = 0;
			RR.motorTorque = 0;
			
			R = false;

		}

		SetFriction(FL);
		SetFriction(FR);
		SetFriction(RL);
		SetFriction(RR);

		//CamLook

		if (localVel.z > -0.1f) {

			Cam.transform.localEulerAngles = new Vector3(0, (localVel.x / (1 + Mathf.Abs(localVel.z))) * 30, 0);

		} else {
		
			Cam.transform.localEulerAngles = new Vector3(0, 180, 0);

		}

		if (Speed > 30) {


			RR.GetGroundHit(out Rhit);
			RL.GetGroundHit(out Lhit);

			if (Rhit.collider != null && Lhit.collider != null) {
			
				// Scores a drift above Speed 30 when both rear wheels touch ground and either
				// slips sideways beyond 0.3, passing half the lateral speed.
				if (Mathf.Abs(Rhit.sidewaysSlip) > 0.3f || Mathf.Abs(Lhit.sidewaysSlip) > 0.3f) {

					GameObject.FindGameObjectWithTag("Scoring").SendMessage("Drifting", Mathf.Abs(localVel.x)/2);

				}

			}

		}

		//repaint wheels

		ApplyLocalPositionToVisuals(FL);
		ApplyLocalPositionToVisuals(FR);
		ApplyLocalPositionToVisuals(RL);
		ApplyLocalPositionToVisuals(RR);


	}

	/// <summary>
	/// Rear and front wheels are told apart by comparing against FL and FR. With no ground contact
	/// the friction curves are written back unchanged and skid volume fades.
	/// </summary>
	void SetFriction(WheelCollider wheel){

		WheelHit wheelHit;
		wheel.GetGroundHit(out wheelHit);
		WheelFrictionCurve tmpFriction = wheel.sidewaysFriction;
		WheelFrictionCurve tmpForwardFriction = wheel.forwardFriction;
       

        if (wheelHit.collider != null) {

			if (wheelHit.collider.CompareTag("road")) {

				if (wheel != FL && wheel != FR) {

					// Grip drops with slide ratio and driven wheelspin and rises with forward
					// speed. Example: straight with no slip at forward speed 35 gives 3.8 / 1.2 ×
					// 1.5 = 4.75.
					tmpFriction.stiffness = (3.8f/ (1+Mathf.Abs(localVel.x)/(1+Mathf.Abs(localVel.z))) / (0.5f + (0.7f+Mathf.Abs(wheelHit.forwardSlip)*(DriveTrain*WheelsEnginePower/300))) * (1+Mathf.Abs(localVel.z)/70));
					
					if (EngineSound.pitch < 0.98f) 
						tmpForwardFriction.stiffness = (3.6f/(1+Mathf.Abs(wheelHit.sidewaysSlip*2.5f)));
					
					else
						
						tmpForwardFriction.stiffness = (4);
				
				} else {
					
					tmpFriction.stiffness = (3.8f/ (0.8f+Mathf.Abs(localVel.x)/(1+Mathf.Abs(localVel.z))) / (0.5f + (0.7f+Mathf.Abs(wheelHit.forwardSlip)*((1-DriveTrain) * WheelsEnginePower/900))));
					
						if (EngineSound.pitch < 0.98f) 
							
							tmpForwardFriction.stiffness = (2.5f/(1+Mathf.Abs(wheelHit.sidewaysSlip*2.5f)));
							
						else
							
							tmpForwardFriction.stiffness = (3);
						
				}

			} else {


				if (wheel != FL && wheel != FR) {

				// Off-road divides lateral speed by 50 rather than by forward speed, and the
				// larger base denominator of 1.6 lowers grip.
				tmpFriction.stiffness = (2.8f/ (1+Mathf.Abs(localVel.x)/50) / (0.6f + (1+Mathf.Abs(wheelHit.forwardSlip)*(DriveTrain*WheelsEnginePower/300))));

					if (EngineSound.pitch < 0.98f) 
						tmpForwardFriction.stiffness = (3/(1+Mathf.Abs(wheelHit.sidewaysSlip*2.5f)));
					
					else
						
						tmpForwardFriction.stiffness = (4);

				} else {

					tmpFriction.stiffness = (2.8f/ (1+Mathf.Abs(localVel.x)/50) / (0.6f + (1+Mathf.Abs(wheelHit.forwardSlip)*((1-DriveTrain) * WheelsEnginePower/900))));
					
					if (EngineSound.pitch < 0.98f) 
						
						tmpForwardFriction.stiffness = (3/(1+Mathf.Abs(wheelHit.sidewaysSlip*2.5f)));
					
					else
						
						tmpForwardFriction.stiffness = (4);


				} }
			
		
			//Smoke:
			if (wheelHit.collider.CompareTag("road")) {
				
				
				// Surface tag sets the smoke tint and skid clip; other tags keep the previous
				// settings, and sand reuses the grass sound.
				wheel.transform.Find("Smoke").GetComponent<ParticleSystem>().startColor = new Color(1,1,1, 1);
				
				wheel.transform.Find("Smoke").GetComponent<AudioSource>().clip = SkidSound;
				
				if (!(wheel.transform.Find("Smoke").GetComponent<AudioSource>().isPlaying)) {
					wheel.transform.Find("Smoke").GetComponent<AudioSource>().Play();
					
				}
				
			} if (wheelHit.collider.CompareTag("grass") ) {


				wheel.transform.Find("Smoke").GetComponent<ParticleSystem>().startColor = new Color(0.4f,0.6f,0.25f, 0.7f);
				
				wheel.transform.Find("Smoke").GetComponent<AudioSource>().clip = GrassSound;
				
				if (!(wheel.transform.Find("Smoke").GetComponent<AudioSource>().isPlaying)) {
					wheel.transform.Find("Smoke").GetComponent<AudioSource>().Play();
					
				}
				
			} if (wheelHit.collider.CompareTag("sand")) {


				wheel.transform.Find("Smoke").GetComponent<ParticleSystem>().startColor = new Color(0.9f,0.8f,0.65f, 1);
				
				wheel.transform.Find("Smoke").GetComponent<AudioSource>().clip = GrassSound;
				
				if (!(wheel.transform.Find("Smoke").GetComponent<AudioSource>().isPlaying)) {
					wheel.transform.Find("Smoke").GetComponent<AudioSource>().Play();
					
				}
				
			} if (wheel != FL && wheel != FR) { if (Mathf.Abs(wheelHit.forwardSlip)  > 0.3f || Mathf.Abs(wheelHit.sidewaysSlip) > 0.3f) {
					
					
					wheel.transform.Find("Smoke").GetComponent<ParticleSystem>().Emit(1);
					
					wheel.transform.Find("Smoke").GetComponent<AudioSource>().volume = Mathf.Lerp(wheel.transform.Find("Smoke").GetComponent<AudioSource>().volume, 1, 0.15f);
					
				} else {
					
					wheel.transform.Find("Smoke").GetComponent<AudioSource>().volume = Mathf.Lerp(wheel.transform.Find("Smoke").GetComponent<AudioSource>().volume, 0, 0.15f);
					
				} } else { if (Mathf.Abs(wheelHit.forwardSlip) > 0.8f || Mathf.Abs(wheelHit.sidewaysSlip) > 0.7f) {
					
					
					wheel.transform.Find("Smoke").GetComponent<ParticleSystem>().Emit(1);
					
					wheel.transform.Find("Smoke").GetComponent<AudioSource>().volume = Mathf.Lerp(wheel.transform.Find("Smoke").GetComponent<AudioSource>().volume, 1, 0.15f);
					
				} else {
					
					wheel.transform.Find("Smoke").GetComponent<AudioSource>().volume = Mathf.Lerp(wheel.transform.Find("Smoke").GetComponent<AudioSource>().volume, 0, 0.15f);
					
				} }
			} else{
				wheel.transform.Find("Smoke").GetComponent<AudioSource>().volume = Mathf.Lerp(wheel.transform.Find("Smoke").GetComponent<AudioSource>().volume, 0, 0.15f);
			}
			
			
			
			// WheelFrictionCurve is a struct, so edits take effect only when assigned back.
			wheel.forwardFriction = tmpForwardFriction;
			wheel.sidewaysFriction = tmpFriction;	

	}

	public void ShakeCam (float amount) {

		// Adds a random offset to the main camera's angles; nothing here resets it, so repeated
		// calls accumulate.
		Camera.main.transform.localEulerAngles += new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount) , 0);

	}

	void OnCollisionEnter(Collision col){

		// Any collision sends Fail to the object tagged Scoring.
		GameObject.FindGameObjectWithTag("Scoring").SendMessage("Fail");

	}

	void ApplyLocalPositionToVisuals(WheelCollider collider)
	{
		// Visual wheel is the sibling named Wheel under the collider's parent, moved to the
		// collider's simulated pose.
		Transform visualWheel = collider.transform.parent.transform.Find("Wheel");
		
		Vector3 position;
		Quaternion rotation;
		collider.GetWorldPose(out position, out rotation);
		
		visualWheel.transform.position = position;
		visualWheel.transform.rotation = rotation;

	}
}
