/*
 * Moves a character on foot with a CharacterController and hands control to a vehicle when the
 * enter button is pressed near one. On foot, Update moves relative to the camera's facing, applies
 * jump and gravity, and eases the body's yaw toward the camera angle. In every state it feeds
 * mouse look and scroll into the camera controller's height, angle and distance. Entering and
 * leaving go through RentanorVehicleController, which calls back VehicleEnter and VehicleExit here
 * and calls VehicleUpdate every frame while the player is seated. The two "just" flags stop one
 * button press from both entering and leaving.
 */
using UnityEngine;

public class RentanorPlayerController : MonoBehaviour, RentanorVehicleDriver
{
    public RentanorCameraController playerCameraController;
    public CharacterController playerCharacterController;

    /// <summary>
    /// Radius of the overlap sphere searched for vehicle colliders around the player when the enter
    /// button is pressed.
    /// </summary>
    public float playerCarEnterRadius = 3.0f;

    public float playerWalkingSpeed = 7.5f;
    public float playerRunningSpeed = 11.5f;
    public float playerJumpSpeed = 8.0f;
    public float playerGravity = 20.0f;

    public float playerLookSpeed = 0.2f;

    public float playerLookXSens = 1.0f;
    public float playerLookYSens = 1.0f;
    public float playerLookZSens = 1.0f;

    public float cameraHeightMin = 1.0f;
    public float cameraDistanceMin = 1.0f;

    public float cameraHeightMax = 10.0f;
    public float cameraDistanceMax = 10.0f;

    public float cameraEase = 8;
    public float cameraRotation = 0;
    public float cameraRotationTarget = 0;

    private Vector3 playerMoveDirection = Vector3.zero;

    public bool playerOnFoot = true;
    private bool playerJustEnteredCar = false;
    private bool playerJustExitedCar = false;

    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    void Update()
    {
        // I AM WALKING
        if (playerOnFoot)
        {
            Transform cameraTransform = playerCameraController.GetCameraTransform();

            Vector3 cameraForward = cameraTransform.TransformDirection(Vector3.forward);
            Vector3 cameraRight = cameraTransform.TransformDirection(Vector3.right);

            bool isRunning = Input.GetKey(KeyCode.LeftShift);
            float curSpeedX = (isRunning ? playerRunningSpeed : playerWalkingSpeed) * Input.GetAxis("Forward");
            float curSpeedY = (isRunning ? playerRunningSpeed : playerWalkingSpeed) * Input.GetAxis("Sideward");

            // The vertical speed is saved before the horizontal recompute overwrites
            // playerMoveDirection, so falling speed builds up across frames.
            float moveDirectionY = playerMoveDirection.y;

            playerMoveDirection = cameraForward * curSpeedX + cameraRight * curSpeedY;

            if (Input.GetButton("Jump") && playerCharacterController.isGrounded)
            {
                playerMoveDirection.y = playerJumpSpeed;
            }
            else
            {
                playerMoveDirection.y = moveDirectionY;
            }

            if (!playerCharacterController.isGrounded)
            {
                // Each airborne frame removes gravity times deltaTime from the vertical speed:
                // with gravity 20 and a 0.02 s frame that is 0.4 per frame.
                playerMoveDirection.y -= playerGravity * Time.deltaTime;
            }

            // The body only turns while a movement axis is past half its range, so standing still
            // lets the camera orbit without turning the player.
            if (Mathf.Abs(Input.GetAxis("Forward")) > 0.5 || Mathf.Abs(Input.GetAxis("Sideward")) > 0.5)
            {
                cameraRotationTarget = playerCameraController.controlAngle;

                var direction = cameraRotationTarget - cameraRotation;
                // With rotation 0, target 90, ease 8 and a 0.02 s frame, the step is 90 × 0.02 × 8
                // = 14.4 degrees, so the yaw closes in exponentially. Once the difference,
                // measured before this step, is under one degree it snaps to the target.
                cameraRotation += direction * Time.deltaTime * cameraEase;

                if (direction < 1.0f && direction > -1.0f)
                {
                    cameraRotation = cameraRotationTarget;
                }

                transform.rotation = Quaternion.Euler(0, cameraRotation, 0);
            }

            // Move takes a displacement, not a velocity, so the speed is scaled by the frame time.
            playerCharacterController.Move(playerMoveDirection * Time.deltaTime);
        }

        // These camera adjustments run in a car too, so look input also works in CarView. Height
        // and distance are clamped, but the angle is left unbounded.
        playerCameraController.controlHeight += -Input.GetAxis("Look Y") * playerLookSpeed * playerLookYSens;
        playerCameraController.controlHeight = Mathf.Clamp(playerCameraController.controlHeight, cameraHeightMin, cameraHeightMax);

        playerCameraController.controlAngle += Input.GetAxis("Look X") * playerLookSpeed * playerLookXSens;

        playerCameraController.controlDistance += -Input.mouseScrollDelta.y * playerLookSpeed * playerLookZSens;
        playerCameraController.controlDistance = Mathf.Clamp(playerCameraController.controlDistance, cameraDistanceMin, cameraDistanceMax);

        // I WANT TO DRIVE A CAR
        if (Input.GetButtonDown("VehicleEnter") && playerJustExitedCar == false)
        {
            // A vehicle is found only when its RentanorVehicleController sits on the grandparent
            // of an overlapping collider. If the vehicle is already occupied nothing changes and
            // playerOnFoot stays true, so the loop goes on to other vehicles. A successful entry
            // clears playerOnFoot and stops any later calls.
            Collider[] cachedColliders = Physics.OverlapSphere(transform.position, playerCarEnterRadius);

            foreach (Collider collider in cachedColliders)
            {
                // Is it the body?
                if (collider.transform.parent != null)
                {
                    // Is it the car entity?
                    if (collider.transform.parent.parent != null)
                    {
                        GameObject cachedColliderRoot = collider.transform.parent.parent.gameObject;
                        RentanorVehicleController cachedVehicleController = cachedColliderRoot.GetComponent<RentanorVehicleController>();

                        if (cachedVehicleController != null && playerOnFoot)
                        {
                            cachedVehicleController.VehicleEnter(this);
                        }
                    }
                }
            }
        }

        // Undos flag "JUST EXITED CAR" after a frame
        if (playerJustExitedCar == true)
        {
            // VehicleExit sets this flag, which blocks the enter check until this Update clears
            // it, so the press that left the car cannot enter it again.
            playerJustExitedCar = false;
        }
    }

    /// <summary>
    /// Called back by the vehicle after it has recorded this driver. The character controller is
    /// switched off so it no longer moves the player. Parenting without keeping the world position,
    /// plus a zero local position, puts the player at the seat's origin. The handbrake is then
    /// released.
    /// </summary>
    public void VehicleEnter(RentanorVehicleController vehicle)
    {
        playerCharacterController.enabled = false;
        playerOnFoot = false;

        transform.SetParent(vehicle.vehicleDriverSeat.transform, false);
        transform.localPosition = Vector3.zero;

        // Keeps the same press that entered from also counting as an exit in VehicleUpdate.
        playerJustEnteredCar = true;

        playerCameraController.controlMode = RentanorCameraControllerMode.CarView;

        vehicle.vehicleEngine.SetHandBrakeOn(false);
    }

    /// <summary>
    /// Called by the vehicle every frame while this player drives; it passes the raw axes to the
    /// engine and toggles ignition, lights and handbrake once per press.
    /// </summary>
    public void VehicleUpdate(RentanorVehicleController vehicle)
    {
        RentanorVehicleEngine vehicleEngine = vehicle.vehicleEngine;

        vehicleEngine.Accelerate(Input.GetAxis("Accelerate"));
        vehicleEngine.Steer(Input.GetAxis("Steer"));

        if (Input.GetButtonDown("Ignition"))
        {
            vehicleEngine.SetEngineOn(!vehicleEngine.IsEngineOn());
        }

        if (Input.GetButtonDown("CarLight"))
        {
            vehicleEngine.SetLightOn(!vehicleEngine.IsLightOn());
        }

        if (Input.GetButtonDown("Handbrake"))
        {
            vehicleEngine.SetHandBrakeOn(!vehicleEngine.IsHandBrakeOn());
        }

        if (Input.GetButtonDown("VehicleEnter") && playerJustEnteredCar == false)
        {
            // The exit goes through the vehicle so it can clear its driver reference after calling
            // VehicleExit back here.
            vehicle.VehicleExit(this);
        }

        // Undos flag "JUST ENTERED CAR" after a frame
        if (playerJustEnteredCar == true)
        {
            playerJustEnteredCar = false;
        }
    }

    public void VehicleExit(RentanorVehicleController vehicle)
    {
        transform.SetParent(null, false);
        // With no parent, the local position is the world position, so the player is placed 5
        // units above the seat before the character controller is switched back on.
        transform.localPosition = vehicle.vehicleDriverSeat.transform.position + new Vector3(0, 5.0f, 0);
        playerCharacterController.enabled = true;
        playerOnFoot = true;
        playerJustExitedCar = true;

        playerCameraController.controlMode = RentanorCameraControllerMode.String;

        vehicle.vehicleEngine.SetHandBrakeOn(true);
    }
}
