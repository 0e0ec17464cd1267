// Does the host's part that Unity does: builds the scene as a Unity scene would hold it, then for each line
// of standard input (keys held, comma-separated, and optionally "mouse X Y" and "scroll Y") runs one frame
// of 1/50 s and prints what the frame left.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the components that Frame reports on and the tests read; car, engine and wheels always
/// point at the car built last by Car.
/// </summary>
public class Scene
{
    public RentanorPlayerController player;
    public RentanorCameraController camera;
    public RentanorVehicleController car;
    public RentanorVehicleEngine engine;
    /// <summary>
    /// Front left, front right, rear left, rear right, following the x and z offsets passed to
    /// Wheel in Car; Frame prints them in this order.
    /// </summary>
    public WheelCollider[] wheels;

    /// <summary>
    /// Reads lines until ReadLine returns null at the end of input and prints one line for each, so
    /// every input line is exactly one frame.
    /// </summary>
    public static void Main()
    {
        Scene scene = new Scene();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(scene.Frame(line));
        }
    }

    // Every field wired as the inspector would.
    public Scene()
    {
        // Engine and Input keep static state, so a new Scene first drops every object and held key
        // of any earlier scene; the earlier scene's behaviours then get no more Start or Update.
        Engine.Clear();

        GameObject playerObject = new GameObject();
        player = playerObject.AddComponent<RentanorPlayerController>();
        player.playerCharacterController = playerObject.AddComponent<CharacterController>();

        GameObject cameraObject = new GameObject();
        camera = cameraObject.AddComponent<RentanorCameraController>();
        camera.controlCamera = cameraObject.AddComponent<Camera>();
        camera.controlMode = RentanorCameraControllerMode.String;
        camera.controlTarget = playerObject.transform;
        camera.controlAngle = 180;
        camera.controlHeight = 3;
        camera.controlDistance = 5;
        // Starts 3 up and 5 behind the player at the origin, the same as controlHeight and
        // controlDistance; LookAt then tilts it down by atan2(3, 5), about 31 degrees.
        cameraObject.transform.position = new Vector3(0, 3, -5);
        cameraObject.transform.LookAt(playerObject.transform);
        player.playerCameraController = camera;
        // The car stands 6 units ahead of the player along z; the tests walk forward for 30 frames
        // to get within reach of it.
        Car(0);
    }

    // Builds a car at (x, 0, 6) and makes it the scene's car.
    public void Car(float x)
    {
        // Each call adds one more car and leaves the earlier ones in the engine's list, so they
        // still get Update each frame; only the fields move to the new car.
        GameObject carObject = new GameObject();
        carObject.transform.position = new Vector3(x, 0, 6);
        Rigidbody body = carObject.AddComponent<Rigidbody>();
        car = carObject.AddComponent<RentanorVehicleController>();
        engine = carObject.AddComponent<RentanorVehicleEngine>();
        // An empty parent 0.5 up holds a bare Collider, so with the car unrotated it sits at (x,
        // 0.5, 6), which is where Physics.OverlapSphere measures it from.
        Child(Child(carObject, 0, 0.5f, 0), 0, 0, 0).AddComponent<Collider>();
        // Both seats sit 0.6 up and 0.2 forward, with the driver's 0.4 to the left; once seated,
        // the tests expect the player to be parented to this seat's transform.
        car.vehicleDriverSeat = Child(carObject, -0.4f, 0.6f, 0.2f).AddComponent<RentanorVehicleSeat>();
        RentanorVehicleSeat passengerSeat = Child(carObject, 0.4f, 0.6f, 0.2f).AddComponent<RentanorVehicleSeat>();
        passengerSeat.vehicleSeatType = RentanorVehicleSeatType.Passanger;
        car.vehicleSeats = new List<RentanorVehicleSeat> { car.vehicleDriverSeat, passengerSeat };
        car.vehicleEngine = engine;
        car.vehicleCenterOfMassCorrection = new Vector3(0, -0.5f, 0);

        wheels = new[] { Wheel(carObject, -0.8f, 1.3f), Wheel(carObject, 0.8f, 1.3f), Wheel(carObject, -0.8f, -1.3f), Wheel(carObject, 0.8f, -1.3f) };
        // The front axle steers, the rear axle drives and both brake, so the tests expect motor
        // torque only on wheels 2 and 3 and steering only on wheels 0 and 1.
        engine.vehicleAxleInfos = new List<RentanorVehicleAxleInfo>
        {
            new RentanorVehicleAxleInfo { leftWheel = wheels[0], rightWheel = wheels[1], steering = true, brake = true },
            new RentanorVehicleAxleInfo { leftWheel = wheels[2], rightWheel = wheels[3], motor = true, brake = true },
        };
        // The tests expect 400 on the driven wheels, 1000 on braked wheels and a steering angle of
        // 30 at zero rpm, where the steering curve gives 1.
        engine.engineMotorTorqueMax = 400;
        engine.engineBrakeTorqueMax = 1000;
        engine.engineSteeringAngleMax = 30;
        engine.engineHandbrakeOn = true;
        engine.engineMaxRpm = 1000;
        // The tests' numbers fit reading both curves at rpm / engineMaxRpm: at 500 rpm, 0.5 gives
        // 1 + (0.25 - 1) * 0.5 = 0.625 here, so 30 * 0.625 = 18.75 degrees, and 0.5 on the
        // downforce curve, so 50 * 0.5 = 25.
        engine.engineSteerAngleCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0.25f));
        engine.vehicleDownwardForceMax = 50;
        engine.vehicleDownwardForceCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        engine.vehicleRigidbody = body;
    }

    /// <summary>
    /// Passing false keeps the local position rather than the world one, so the localPosition set
    /// next is an offset from the parent.
    /// </summary>
    static GameObject Child(GameObject parent, float x, float y, float z)
    {
        GameObject child = new GameObject();
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = new Vector3(x, y, z);
        return child;
    }

    // A wheel collider with its visual wheel as its child.
    static WheelCollider Wheel(GameObject car, float x, float z)
    {
        // The collider sits 0.35 up, and its first child is the visual wheel; the tests read that
        // child's yaw through GetChild(0) to see the steering.
        GameObject wheel = Child(car, x, 0.35f, z);
        Child(wheel, 0, 0, 0);
        return wheel.AddComponent<WheelCollider>();
    }

    /// <summary>
    /// Items are split at commas and trimmed, and empty ones are dropped, so an empty line holds no
    /// key and no mouse motion. An item is a key name unless its first word is mouse or scroll, so
    /// "w,left shift, mouse 4500 0" gives the keys w and left shift and the mouse delta (4500, 0).
    /// </summary>
    public string Frame(string line)
    {
        List<string> keys = new List<string>();
        Vector2 mouse = new Vector2(0, 0);
        float scroll = 0;
        foreach (string item in line.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            string[] words = item.Split(' ');
            if (words[0] == "mouse")
            {
                mouse = new Vector2(float.Parse(words[1]), float.Parse(words[2]));
            }
            else if (words[0] == "scroll")
            {
                scroll = float.Parse(words[1]);
            }
            else
            {
                keys.Add(item);
            }
        }
        // Input is set before the frame runs; Engine.Frame ends by recording these keys as held
        // the frame before, and GetButtonDown compares against that on the next line.
        Input.SetFrame(keys, mouse, scroll);
        Engine.Frame(1 / 50f);

        // Positions print with two decimals, and each wheel prints as
        // motorTorque/brakeTorque/steerAngle.
        return $"player {player.transform.position} {(player.playerOnFoot ? "walking" : "driving")}; " +
            $"camera {camera.controlMode} angle {camera.controlAngle:F2} height {camera.controlHeight:F2} distance {camera.controlDistance:F2} at {camera.transform.position}; " +
            $"driver seat {(car.IsDriverSeatOccupied() ? "taken" : "free")}; engine {OnOff(engine.IsEngineOn())}, light {OnOff(engine.IsLightOn())}, handbrake {OnOff(engine.IsHandBrakeOn())}; " +
            $"wheels {string.Join(" ", wheels.Select(wheel => $"{wheel.motorTorque:F0}/{wheel.brakeTorque:F0}/{wheel.steerAngle:F2}"))}; rpm {engine.GetEngineRPM():F2}";
    }

    static string OnOff(bool on) => on ? "on" : "off";
}
