using UnityEngine;

[System.Serializable]
public enum RentanorVehicleSeatType { Driver, Passanger }

/// <summary>
/// Holds only the seat's type. The player is parented to the driver seat's transform while driving.
/// </summary>
public class RentanorVehicleSeat : MonoBehaviour
{
    public RentanorVehicleSeatType vehicleSeatType;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
