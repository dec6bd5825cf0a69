/*
 * Sits on a drivable car and reacts when the car touches its Cube target. In parking levels, each
 * arrival freezes the car, raises GGameManager.CarNum and hands control to the next car through
 * Carshift. In unloading levels, it lowers CarNum and hands over through CarshiftUnload. After the
 * fourth car, Reward prices the run by elapsed time, stores coins and unlocked levels in
 * PlayerPrefs and sets GGameManager.JobDone, which GGameManager.Update turns into the completion
 * dialogue.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Pparking : MonoBehaviour {

    /// <summary>
    /// This is the trigger target the car must reach, and Arrow is turned toward it every frame.
    /// </summary>
    public GameObject Cube;
    public bool FrontCube = false;
    public GameObject Rcam;

    public GameObject[] CarstoPark;
    public GameObject[] CarsToAppear;
    public GameObject[] CarsToUnload;
    public GameObject[] CarsParkingPoints;
    public GameObject[] SpawnPointsToUnload;

    public Text DialogueCoins;
    public Text RateDialogueCoins;

    /// <summary>
    /// Static so that GGameManager can display it and reset it to 0 when a level starts.
    /// </summary>
    public static int earn;

    public static bool parked = false;
    public GameObject Arrow;
    public GameObject[] ArrowsToUnload;

    public GameObject DelayImage;
    // Use this for initialization
    void Start () {
      

        // The guide arrow is switched on here only in parking levels.
        if (AppController.selectedlevel == 1 || AppController.selectedlevel == 4 || AppController.selectedlevel == 7 || AppController.selectedlevel == 10 || AppController.selectedlevel == 13)
        {
            Arrow.SetActive(true);
        }

    }


    void Update()
    {

        Arrow.transform.LookAt(Cube.transform);

    }





    void OnTriggerEnter(Collider Coll)
    {





        if (AppController.selectedlevel == 1 || AppController.selectedlevel == 4 || AppController.selectedlevel == 7 || AppController.selectedlevel == 10 || AppController.selectedlevel == 13)
        {




            // Parking arrival: the finished car is frozen and loses control before CarNum moves
            // on, so it stays where it stopped.
            if (Coll.gameObject == Cube)
            {

                CarsParkingPoints[GGameManager.CarNum].SetActive(false); 
                this.gameObject.GetComponent<Rigidbody>().isKinematic = true;


                Arrow.SetActive(false);

                GetComponent<RCC_CarControllerV3>().enabled = false;



                GGameManager.CarNum = GGameManager.CarNum + 1;



                // With cars 0–3, the arrivals of cars 0, 1 and 2 give CarNum 1, 2 and 3 and hand
                // over control. The arrival of car 3 gives 4 and ends the level.
                if (GGameManager.CarNum < 4)
                {
                    StartCoroutine(ShowDelayImage());
                    Carshift();
                
                    

                }
                else
                {

                    Reward(DialogueCoins, RateDialogueCoins);

                }


            }
        }

  

        // Unloading arrival mirrors parking but counts down. The current car's arrow and spawn
        // point are cleared using the old CarNum before it changes.
        if(AppController.selectedlevel == 3 || AppController.selectedlevel == 6 || AppController.selectedlevel == 9 || AppController.selectedlevel == 12 || AppController.selectedlevel == 15)
        {


            if (Coll.gameObject == Cube)
            {


                ArrowsToUnload[GGameManager.CarNum].SetActive(false);
                SpawnPointsToUnload[GGameManager.CarNum].SetActive(false);

                this.gameObject.GetComponent<Rigidbody>().isKinematic = true;


                Arrow.SetActive(false);

                GetComponent<RCC_CarControllerV3>().enabled = false;



                GGameManager.CarNum = GGameManager.CarNum - 1;



                // Car 0 arriving gives -1 and ends the level. Cars 3, 2 and 1 give 2, 1 and 0, and
                // each passes control to that car.
                if (GGameManager.CarNum == -1)
                {

                    Reward(DialogueCoins, RateDialogueCoins);

                }

                else if (GGameManager.CarNum > -1)
                {
                    StartCoroutine(ShowDelayImage());
                    CarshiftUnload();



                }


            }



        }

    }

    /// <summary>
    /// Ends the level once the last car or the truck arrives in time: draws earn by elapsed time,
    /// shows it, saves the coins and unlocks the next level.
    /// </summary>
    public static void Reward(Text DialogueCoins, Text RateDialogueCoins)
    {
        // A level whose time has run out has already failed, so a late arrival pays nothing.
        if (AppController.TimeB <= 0)
        {
            return;
        }

        // Pay bands depend on TimeF, and the integer Random.Range excludes its upper bound. Under
        // 60 s pays 300–399, 60–119 s pays 300–349, 120–179 s pays 250–299, 180–239 s pays
        // 200–219, and anything later pays 60–99. For example, 95 s gives 300–349.
        if (AppController.TimeF < 60)
        {
            earn = Random.Range(300, 400);
        }
        else if (AppController.TimeF >= 60 && AppController.TimeF < 120)
        {
            earn = Random.Range(300, 350);
        }
        else if (AppController.TimeF >= 120 && AppController.TimeF < 180)
        {
            earn = Random.Range(250, 300);
        }
        else if (AppController.TimeF >= 180 && AppController.TimeF < 240)
        {
            earn = Random.Range(200, 220);
        }
        else
        {

            earn = Random.Range(60, 100);
        }
        



        int total = PlayerPrefs.GetInt("coins");
        total += earn;
        DialogueCoins.text = "$ " + earn;
        RateDialogueCoins.text = "$ " + earn;
        PlayerPrefs.SetInt("coins", total);
        PlayerPrefs.Save();

        

        // One more level is unlocked only when the played level is at or past the stored frontier.
        // With ulevels at 3, finishing level 3 stores 4, while replaying level 2 changes nothing.
        // A missing key reads as 0.
        if (AppController.selectedlevel >= PlayerPrefs.GetInt("ulevels"))
        {


            int levels = PlayerPrefs.GetInt("ulevels")+1;
            PlayerPrefs.SetInt("ulevels", levels);
            PlayerPrefs.Save();
        }
        // Set last, so GGameManager.Update sees JobDone only after earn and the texts are ready.
        GGameManager.JobDone = true;

    }

    /// <summary>
    /// Shows DelayImage while control moves to the next car, then hides it after a zero-length
    /// wait.
    /// </summary>
    IEnumerator ShowDelayImage()
    {

        DelayImage.SetActive(true);

        yield return new WaitForSeconds(0);

        DelayImage.SetActive(false);

    }

    /// <summary>
    /// Brings in the next car to park at the already advanced CarNum: its parking point and car
    /// become active, and the camera follows it.
    /// </summary>
    public void Carshift()
    {
      
        CarsParkingPoints[GGameManager.CarNum].SetActive(true);
       
        CarstoPark[GGameManager.CarNum].SetActive(true);

      

        Rcam.GetComponent<RCC_Camera>().playerCar = CarstoPark[GGameManager.CarNum].transform;
        Rcam.GetComponent<RCC_Camera>().playerRigid = CarstoPark[GGameManager.CarNum].GetComponent<Rigidbody>();

        // Hood and wheel cameras are looked up in the new car's children, so those camera modes
        // follow the new car.
        Rcam.GetComponent<RCC_Camera>().hoodCam = CarstoPark[GGameManager.CarNum].GetComponentInChildren<RCCHoodCamera>();
        Rcam.GetComponent<RCC_Camera>().wheelCam = CarstoPark[GGameManager.CarNum].GetComponentInChildren<RCCWheelCamera>();

    }


    /// <summary>
    /// Hands control to the next car to unload at the already lowered CarNum. The car gets physics,
    /// its controller, its arrow and its spawn point, and the camera is pointed at it.
    /// </summary>
    public void CarshiftUnload ()
    {


        ArrowsToUnload[GGameManager.CarNum].SetActive(true);

        CarsToUnload[GGameManager.CarNum].GetComponent<RCC_CarControllerV3>().enabled = true;
        CarsToUnload[GGameManager.CarNum].GetComponent<Rigidbody>().isKinematic = false;
        SpawnPointsToUnload[GGameManager.CarNum].SetActive(true);

        Rcam.GetComponent<RCC_Camera>().playerCar = CarsToUnload[GGameManager.CarNum].transform;
        Rcam.GetComponent<RCC_Camera>().playerRigid = CarsToUnload[GGameManager.CarNum].GetComponent<Rigidbody>();


        Rcam.GetComponent<RCC_Camera>().hoodCam = CarsToUnload[GGameManager.CarNum].GetComponentInChildren<RCCHoodCamera>();
        Rcam.GetComponent<RCC_Camera>().wheelCam = CarsToUnload[GGameManager.CarNum].GetComponentInChildren<RCCWheelCamera>();

    }






}
