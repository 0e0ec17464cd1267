/*
 * Callbacks a vehicle makes to its driver on entry, every frame, and on exit.
 */
using UnityEngine;

public interface RentanorVehicleDriver
{
    void VehicleEnter(RentanorVehicleController vehicle);
    void VehicleUpdate(RentanorVehicleController vehicle);
    void VehicleExit(RentanorVehicleController vehicle);
}
