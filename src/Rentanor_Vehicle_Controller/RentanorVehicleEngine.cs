/*
 * Applies stored torque, brake and steering values to each axle's wheel colliders every frame. It
 * also derives an average wheel RPM that scales the steering limit and a downward force. Input
 * methods such as Accelerate and Steer only scale a strength into the stored fields, and Update is
 * what pushes them to the wheels. Motor torque drops to zero while the engine is off. On braking
 * axles the handbrake overrides the brake value with the maximum.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RentanorVehicleAxleInfo
{
    /// <summary>
    /// A pair of wheels, with flags choosing which of motor, steering and brake Update applies to
    /// them.
    /// </summary>
    public WheelCollider leftWheel;
    public WheelCollider rightWheel;
    public bool motor;
    public bool steering;
    public bool brake;
}

[System.Serializable]
public class RentanorVehicleEngine : MonoBehaviour
{
    // Vehicle Tweakables
    public List<RentanorVehicleAxleInfo> vehicleAxleInfos;
    public float engineMotorTorqueMax;
    public float engineBrakeTorqueMax;
    public float engineSteeringAngleMax;
    /// <summary>
    /// Recomputed every Update from the speed curve, so any value set in the inspector is
    /// overwritten; Steer scales by it.
    /// </summary>
    public float engineSteeringAngleMaxAtSpeed;

    // Vehicle Engine Usables
    public float engineMotorTorque;
    public float engineBrakeTorque;
    public float engineSteeringAngle;
    public bool engineHandbrakeOn;
    public bool engineOn;
    public bool engineLightOn;

    // Vehicle Info Usables
    public float engineMaxRpm;
    public float engineRpm;

    public AnimationCurve engineSteerAngleCurve;

    public float vehicleDownwardForce;
    public float vehicleDownwardForceMax;
    public AnimationCurve vehicleDownwardForceCurve;

    public Rigidbody vehicleRigidbody;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        engineRpm = 0.0f;
        foreach (RentanorVehicleAxleInfo vehicleAxleInfo in vehicleAxleInfos)
        {
            // Accelerator
            if (vehicleAxleInfo.motor == true)
            {
                vehicleAxleInfo.leftWheel.motorTorque = engineOn ? engineMotorTorque : 0.0f;
                vehicleAxleInfo.rightWheel.motorTorque = engineOn ? engineMotorTorque : 0.0f;
            }

            // Brake Magic
            if (vehicleAxleInfo.brake == true)
            {
                if (engineHandbrakeOn == true)
                {
                    vehicleAxleInfo.leftWheel.brakeTorque = engineBrakeTorqueMax;
                    vehicleAxleInfo.rightWheel.brakeTorque = engineBrakeTorqueMax;
                } else
                {
                    vehicleAxleInfo.leftWheel.brakeTorque = engineBrakeTorque;
                    vehicleAxleInfo.rightWheel.brakeTorque = engineBrakeTorque;
                }
            }

            // Steer Magic
            if (vehicleAxleInfo.steering == true)
            {
                vehicleAxleInfo.leftWheel.steerAngle = engineSteeringAngle;
                vehicleAxleInfo.rightWheel.steerAngle = engineSteeringAngle;
            }

            engineRpm += vehicleAxleInfo.leftWheel.rpm;
            engineRpm += vehicleAxleInfo.rightWheel.rpm;

            ApplyLocalPositionToVisuals(vehicleAxleInfo.leftWheel);
            ApplyLocalPositionToVisuals(vehicleAxleInfo.rightWheel);
        }

        // Engine RPM Magic
        engineRpm /= vehicleAxleInfos.Count * 2;

        // The curve input is the RPM fraction: with 110 rpm and a maximum of 1100 it is 0.1, and
        // the limit becomes curve(0.1) × engineSteeringAngleMax.
        engineSteeringAngleMaxAtSpeed = engineSteerAngleCurve.Evaluate(engineRpm / engineMaxRpm) * engineSteeringAngleMax;

        vehicleDownwardForce = vehicleDownwardForceCurve.Evaluate(engineRpm / engineMaxRpm) * vehicleDownwardForceMax;
        // VelocityChange ignores mass, and the deltaTime factor makes vehicleDownwardForce a
        // downward speed change per second.
        vehicleRigidbody.AddForce(0.0f, -vehicleDownwardForce * Time.deltaTime, 0.0f, ForceMode.VelocityChange);
    }

    /// <summary>
    /// Copies the collider's simulated pose onto its first child; a collider with no children is
    /// skipped.
    /// </summary>
    public void ApplyLocalPositionToVisuals(WheelCollider collider)
    {
        if (collider.transform.childCount == 0)
        {
            return;
        }

        Transform visualWheel = collider.transform.GetChild(0);

        Vector3 position;
        Quaternion rotation;

        collider.GetWorldPose(out position, out rotation);

        visualWheel.transform.position = position;
        visualWheel.transform.rotation = rotation;
    }

    public void Accelerate(float Strength)
    {
        // Strength is not clamped; an axis value of -1 gives the negative full torque.
        engineMotorTorque = Strength * engineMotorTorqueMax;
    }

    public void Brake(float Strength)
    {
        engineBrakeTorque = Strength * engineBrakeTorqueMax;
    }

    public void Steer(float Strength)
    {
        // Uses the limit from the latest Update, so the steering range follows the RPM curve.
        engineSteeringAngle = Strength * engineSteeringAngleMaxAtSpeed;
    }

    public float GetMaxSteerDegrees()
    {
        return engineSteeringAngleMaxAtSpeed;
    }

    public void SetEngineOn(bool State)
    {
        engineOn = State;
    }

    public bool IsEngineOn()
    {
        return engineOn;
    }

    public void SetHandBrakeOn(bool State)
    {
        engineHandbrakeOn = State;
    }

    public bool IsHandBrakeOn()
    {
        return engineHandbrakeOn;
    }

    public void SetLightOn(bool State)
    {
        engineLightOn = State;
    }

    public bool IsLightOn()
    {
        return engineLightOn;
    }

    public float GetEngineRPM()
    {
        return engineRpm;
    }

    public float GetVehicleSpeed()
    {
        // Reads the Rigidbody on this GameObject on every call, not the vehicleRigidbody field.
        Rigidbody vehicleRigidbody = GetComponent<Rigidbody>();
        return vehicleRigidbody.velocity.magnitude;
    }

    public float GetOilPressure()
    {
        return 0.0f;
    }

    public float GetFuelLevel()
    {
        return 0.0f;
    }
}
