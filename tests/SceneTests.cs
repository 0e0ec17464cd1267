/*
 * Drives the example's Scene line by line through Run and then checks what the player, camera, car
 * and wheels hold. Engine and Input keep static state that every Scene constructor clears, so
 * tests must not run in parallel, and any value wanted from one scene is read before the next
 * Scene is built. A key held on consecutive lines counts as a new press for GetButtonDown only on
 * the first of them, which is why several tests put a line without that key between two presses.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the example's scene afresh and types its input, frame by frame, as the example runs it.
public class SceneTests
{
    /// <summary>
    /// Returns the same scene so that calls nest: Run(Run(s, "w", 30), "e") holds w for 30 frames,
    /// then e for one.
    /// </summary>
    static Scene Run(Scene scene, string line, int frames = 1)
    {
        for (int i = 0; i < frames; i++)
        {
            scene.Frame(line);
        }
        return scene;
    }

    // Walks up to the car and presses e.
    static Scene Seated() => Run(Run(new Scene(), "w", 30), "e");

    [Fact]
    public void WalkingFollowsTheCameraAndRunningGoesFarther()
    {
        // One frame of mouse 4500 turns the camera angle from 180 to 270, as the mouse test below
        // expects; walked is copied out before the second Scene clears the first.
        Vector3 walked = Run(Run(new Scene(), "mouse 4500 0"), "w", 10).player.transform.position;
        Vector3 ran = Run(Run(new Scene(), "mouse 4500 0"), "w,left shift", 10).player.transform.position;

        // The camera turned to his left side, so it looks along x.
        Assert.True(walked.x > 1);
        Assert.Equal(0, walked.z, 0.001);
        // Both walks last ten frames from the same turned camera, and the test expects their x
        // distances in the ratio 11.5 to 7.5.
        Assert.Equal(11.5 / 7.5, ran.x / walked.x, 0.001);
    }

    [Fact]
    public void SpaceLiftsThePlayerAndGravityBringsHimBack()
    {
        // Space is held for ten lines, but after the blank line it reads as newly pressed only on
        // the first of them.
        Scene scene = Run(Run(new Scene(), ""), "space", 10);
        Assert.True(scene.player.transform.position.y > 1);
        Assert.False(scene.player.playerCharacterController.isGrounded);

        Run(scene, "", 40);
        // This is exactly 0 because the CharacterController here sets y to 0 whenever a move ends
        // at or below the ground.
        Assert.Equal(0, scene.player.transform.position.y);
        Assert.True(scene.player.playerCharacterController.isGrounded);
    }

    [Fact]
    public void MouseAndScrollMoveTheCameraWithinTheirLimits()
    {
        // Mouse and scroll come in one frame; Frame trims the space after the comma. The camera
        // ends on the player's -x side at angle 270.
        Scene scene = Run(new Scene(), "mouse 4500 -10, scroll 5");
        Assert.Equal(270, scene.camera.controlAngle, 0.001);
        Assert.Equal(-4, scene.camera.transform.position.x, 0.001);
        Assert.Equal(0, scene.camera.transform.position.z, 0.001);
        Assert.Equal(3.2, scene.camera.controlHeight, 0.001);
        Assert.Equal(3.2, scene.camera.transform.position.y, 0.001);

        // These values are far past the limits, so the test expects height and distance held
        // exactly at the player's max settings, and at the min settings in the next step.
        Run(scene, "mouse 0 -1000, scroll -100");
        Assert.Equal(scene.player.cameraHeightMax, scene.camera.controlHeight);
        Assert.Equal(scene.player.cameraDistanceMax, scene.camera.controlDistance);

        Run(scene, "mouse 0 1000, scroll 100");
        Assert.Equal(scene.player.cameraHeightMin, scene.camera.controlHeight);
        Assert.Equal(scene.player.cameraDistanceMin, scene.camera.controlDistance);
    }

    [Fact]
    public void EOnlyNearTheCarSeatsHimInTheDriverSeat()
    {
        // Pressed at once, six units from the car, e seats no one.
        Scene far = Run(new Scene(), "e");
        Assert.False(far.car.IsDriverSeatOccupied());
        Assert.True(far.player.playerOnFoot);

        Scene scene = Seated();
        Assert.Same(scene.player, scene.car.vehicleDriver);
        Assert.False(scene.player.playerOnFoot);
        Assert.Same(scene.car.vehicleDriverSeat.transform, scene.player.transform.parent);
        Assert.Equal(RentanorCameraControllerMode.CarView, scene.camera.controlMode);
        Assert.False(scene.engine.IsHandBrakeOn());
        Assert.Equal(-0.5f, scene.car.GetComponent<Rigidbody>().centerOfMass.y);
    }

    [Fact]
    public void EEntersOneOfTwoNearCarsAndGetsOutOfIt()
    {
        Scene scene = new Scene();
        RentanorVehicleController first = scene.car;
        // A second car at x = 1 becomes scene.car while the first stays in the scene; the test
        // expects the player in the first car's driver seat.
        scene.Car(1);
        // The blank line after e releases the key, so the e at 660 is a new press.
        Run(Run(Run(scene, "w", 30), "e"), "");
        Assert.Same(first.vehicleDriverSeat.transform, scene.player.transform.parent);
        Assert.False(scene.car.IsDriverSeatOccupied());

        Run(scene, "e");
        Assert.True(scene.player.playerOnFoot);
        Assert.False(first.IsDriverSeatOccupied() || scene.car.IsDriverSeatOccupied());
    }

    [Fact]
    public void DrivingReachesTheWheelsAndTheCarViewFollowsTheCar()
    {
        // i starts the engine, then w,d drive and steer right; the wheel rpm stay 0, so the
        // expected steering is 30 times the curve's 1 at zero.
        Scene scene = Run(Run(Seated(), "i"), "w,d");
        Assert.Equal(new[] { 0f, 0f, 400f, 400f }, scene.wheels.Select(wheel => wheel.motorTorque));
        Assert.Equal(new[] { 30f, 30f, 0f, 0f }, scene.wheels.Select(wheel => wheel.steerAngle));
        Assert.Equal(30, scene.wheels[0].transform.GetChild(0).eulerAngles.y, 0.001);

        float view = scene.camera.transform.eulerAngles.y;
        // After a quarter turn of the car, the test expects the camera's yaw to turn with it and
        // the front right visual wheel at 90 + 30 = 120.
        scene.car.transform.rotation = Quaternion.Euler(0, 90, 0);
        Run(scene, "w,d");
        Assert.Equal((view + 90) % 360, scene.camera.transform.eulerAngles.y, 0.01);
        Assert.Equal(120, scene.wheels[1].transform.GetChild(0).eulerAngles.y, 0.001);
    }

    [Fact]
    public void SpaceTogglesTheHandbrakeAndItsBrakeTorque()
    {
        Scene scene = Run(Seated(), "space");
        Assert.True(scene.engine.IsHandBrakeOn());
        // 1000 is engineBrakeTorqueMax, on all four wheels, since both axles brake.
        Assert.All(scene.wheels, wheel => Assert.Equal(1000, wheel.brakeTorque));

        // The blank line lets the second space count as a new press.
        Run(Run(scene, ""), "space");
        Assert.False(scene.engine.IsHandBrakeOn());
        Assert.All(scene.wheels, wheel => Assert.Equal(0, wheel.brakeTorque));
    }

    [Fact]
    public void EAgainGetsHimOutAboveTheSeatAndNotBackIn()
    {
        Scene scene = Run(Seated(), "");
        Vector3 seat = scene.car.vehicleDriverSeat.transform.position;
        Run(scene, "e");
        // The player is put 5 above the seat at the seat's z, with no parent, and on foot again.
        Assert.Equal(seat.y + 5, scene.player.transform.position.y, 0.001);
        Assert.Equal(seat.z, scene.player.transform.position.z, 0.001);
        Assert.Null(scene.player.transform.parent);
        Assert.True(scene.player.playerOnFoot);
        Assert.True(scene.player.playerCharacterController.enabled);
        Assert.Equal(RentanorCameraControllerMode.String, scene.camera.controlMode);
        Assert.True(scene.engine.IsHandBrakeOn());

        // e held on a second line in a row is not a new press for GetButtonDown.
        Run(scene, "e");
        Assert.False(scene.car.IsDriverSeatOccupied());
    }

    [Fact]
    public void IgnitionSwitchesTheEngineAndOnlyARunningEngineDrives()
    {
        // Without the ignition, w gives no torque.
        Scene scene = Run(Seated(), "w");
        Assert.All(scene.wheels, wheel => Assert.Equal(0, wheel.motorTorque));

        Run(scene, "w,i");
        Assert.True(scene.engine.IsEngineOn());
        Assert.Equal(new[] { 0f, 0f, 400f, 400f }, scene.wheels.Select(wheel => wheel.motorTorque));

        // A line of w alone comes in between, so i is pressed afresh and switches the engine off.
        Run(Run(scene, "w"), "w,i");
        Assert.False(scene.engine.IsEngineOn());
        Assert.All(scene.wheels, wheel => Assert.Equal(0, wheel.motorTorque));
    }

    [Fact]
    public void LSwitchesTheLightOnAndOff()
    {
        Scene scene = Run(Seated(), "l");
        Assert.True(scene.engine.IsLightOn());

        Run(Run(scene, ""), "l");
        Assert.False(scene.engine.IsLightOn());
    }

    [Fact]
    public void EngineRpmIsTheWheelsAverageAndReadsTheCurvesThere()
    {
        Scene scene = new Scene();
        // WheelCollider here keeps rpm as set, so these values stay fixed; their mean is (400 +
        // 600 + 500 + 500) / 4 = 500.
        float[] rpm = { 400, 600, 500, 500 };
        for (int i = 0; i < 4; i++)
        {
            scene.wheels[i].rpm = rpm[i];
        }
        Run(scene, "", 10);

        // 500 of engineMaxRpm 1000: the steering curve falls from 1 to 0.25, the downforce curve rises from 0 to 1.
        Assert.Equal(500, scene.engine.GetEngineRPM(), 0.001);
        // 0.5 on the steering curve gives 1 + (0.25 - 1) * 0.5 = 0.625.
        Assert.Equal(30 * 0.625, scene.engine.GetMaxSteerDegrees(), 0.001);
        Assert.Equal(50 * 0.5, scene.engine.vehicleDownwardForce, 0.001);
    }
}
