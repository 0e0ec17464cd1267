/*
 * Tracks which driver, if any, sits in a vehicle and forwards a per-frame update to it.
 * VehicleEnter assigns a driver only when the seat is empty, and VehicleExit acts only when it is
 * occupied. Each calls the driver's matching method, so a second driver is turned away.
 */
using System.Collections.Generic;
using UnityEngine;

public class RentanorVehicleController : MonoBehaviour
{
    public List<RentanorVehicleSeat> vehicleSeats;
    public RentanorVehicleSeat vehicleDriverSeat;
    public RentanorVehicleEngine vehicleEngine;
    public RentanorVehicleDriver vehicleDriver;

    public Vector3 vehicleCenterOfMassCorrection;

    void Start()
    {
        Rigidbody vehicleRigidbody = GetComponent<Rigidbody>();
        // Shifts the rigidbody's computed center of mass by a set offset; for example (0, -0.5, 0)
        // lowers it half a unit. The Rigidbody must be on this same GameObject.
        vehicleRigidbody.centerOfMass += vehicleCenterOfMassCorrection;
    }

    void Update()
    {
        // Forward Update Event
        if (IsDriverSeatOccupied() == true)
        {
            vehicleDriver.VehicleUpdate(this);
        }
    }

    public bool IsDriverSeatOccupied()
    {
        if (vehicleDriver == null)
        {
            return false;
        }

        return true;
    }

    public void VehicleEnter(RentanorVehicleDriver vehicleDriver)
    {
        // Assign Vehicle Driver
        if (IsDriverSeatOccupied() == false)
        {
            this.vehicleDriver = vehicleDriver;
            this.vehicleDriver.VehicleEnter(this);
        }
    }

    public void VehicleExit(RentanorVehicleDriver vehicleDriver)
    {
        // Remove Vehicle Driver
        if (IsDriverSeatOccupied() == true)
        {
            // The driver's callback runs while it is still recorded, and only then is the seat
            // freed.
            this.vehicleDriver.VehicleExit(this);
            this.vehicleDriver = null;
        }
    }
}
