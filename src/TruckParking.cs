using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the truck; on levels 2, 5, 8, 11 and 14, touching TruckParkingPoint ends the level as the
/// last car of a loading or unloading level does.
/// </summary>
public class TruckParking : MonoBehaviour {

    public GameObject TruckParkingPoint;
    public GameObject TruckArrow;

    public Text DialogueCoins;
    public Text RateDialogueCoins;

    void Update()
    {

        // Turns the guide arrow towards the point every frame, as Pparking turns the cars' arrows.
        TruckArrow.transform.LookAt(TruckParkingPoint.transform);

    }

    void OnTriggerEnter(Collider Coll)
    {

        if (AppController.selectedlevel == 2 || AppController.selectedlevel == 5 || AppController.selectedlevel == 8 || AppController.selectedlevel == 11 || AppController.selectedlevel == 14)
        {

            if (Coll.gameObject == TruckParkingPoint)
            {

                // Frozen like a parked car, so the truck stays on its point.
                GetComponent<Rigidbody>().isKinematic = true;
                GetComponent<RCC_CarControllerV3>().enabled = false;

                TruckArrow.SetActive(false);
                TruckParkingPoint.SetActive(false);

                Pparking.Reward(DialogueCoins, RateDialogueCoins);

            }
        }

    }

}
