/*
 * Runs one level in which cars or a truck are driven to target points. Start reads
 * AppController.selectedlevel, sets the countdown, places the truck and picks one of three modes
 * by level: 1, 4, 7, 10 and 13 park cars, 2, 5, 8, 11 and 14 drive the truck, and 3, 6, 9, 12 and
 * 15 unload cars. Update runs the countdown and elapsed timers and opens the failed or completed
 * dialogue. The static CarNum, JobDone and paused fields are shared with Pparking, which moves
 * CarNum on per car and sets JobDone through Reward. The public On* methods handle pausing,
 * resuming and scene changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GGameManager : MonoBehaviour {

    /// <summary>
    /// These arrays are indexed by CarNum, which runs over 0 to 3 in the car modes, so each needs
    /// at least four entries.
    /// </summary>
    public GameObject[] CarsToPark;
    public GameObject[] CarsToAppear;
    public GameObject[] CarsToUnload;
    public GameObject[] CarsParkingPoints;
    public GameObject[] ParkingPointsUnload;
    public GameObject[] SpawnPointsToUnload;

    public GameObject Truck;
    /// <summary>
    /// Indexed by selectedlevel - 1, so level 1 uses entry 0 and the array needs one spawner per
    /// level.
    /// </summary>
    public GameObject[] TruckSpawners;
    public GameObject[] ParkingCarsSpawners;
    public GameObject RCam;
    public GameObject parkingCars;
    public GameObject[] ArrowsToUnload;

    /// <summary>
    /// These fields are static, so their values outlive the scene reloads done by OnRestart and
    /// OnNext. For that reason Start resets JobDone and paused, and resets CarNum in the car modes.
    /// </summary>
    public static int CarNum = 0;
    public static bool JobDone;
    public static bool paused;

    public Text CarTime;
    public Text Coins;
    public Text DialogueCoins;
    public Text DialogueTime;
    public Text RateDialogueCoins;
    public Text RateDialogueTime;

    public GameObject levelCompleteDialogue;
    public GameObject RatelevelComplete;
    public GameObject LevelFailedDialogue;
    public GameObject PausedDialogue;
    public GameObject TruckParkingPoint;
    public GameObject ParkinGCarsParent;
    public GameObject TruckArrow;

    public AudioClip Click;

    void Awake()
    {

        AdmobScript.Hidee();

    }

    void Start()
    {

        AdmobScript.Hidee();

        // The countdown budget in seconds depends on the level: levels 1–5 get 250, levels 6–10
        // get 200, and from level 11 on 150. For example, level 7 gets 200.
        if (AppController.selectedlevel <= 5)
        {
            AppController.TimeB = 250;
        }
        else if (AppController.selectedlevel <= 10)
        {
            AppController.TimeB = 200;
        }
        else
        {
            AppController.TimeB = 150;
        }

        TruckArrow.SetActive(false);
        paused = false;
        Pparking.earn = 0;

        // On first run the balance is seeded at 500 coins, so both the display and Reward have a
        // value to build on.
        if (!PlayerPrefs.HasKey("coins"))
        {
            PlayerPrefs.SetInt("coins", 500);
            PlayerPrefs.Save();
        }

        AppController.TimeF = 0;
        TruckParkingPoint.SetActive(false);

        // For example, level 4 takes the position and rotation of TruckSpawners[3].
        Truck.transform.position = TruckSpawners[AppController.selectedlevel - 1].transform.position;
        Truck.transform.rotation = TruckSpawners[AppController.selectedlevel - 1].transform.rotation;

        JobDone = false;
        levelCompleteDialogue.SetActive(false);
        Coins.text = "" + PlayerPrefs.GetInt("coins");


        // Parking mode: CarNum starts at 0, the truck is frozen and driving control goes to the
        // first car.
        if (AppController.selectedlevel == 1 || AppController.selectedlevel == 4 || AppController.selectedlevel == 7 || AppController.selectedlevel == 10 || AppController.selectedlevel == 13)
        {

            CarNum = 0;

            // Levels 1, 7 and 13 place the parking-cars group at spawner 0, while levels 4 and 10
            // place it at spawner 1.
            if (AppController.selectedlevel == 1 || AppController.selectedlevel == 7 || AppController.selectedlevel == 13)
            {
                ParkinGCarsParent.transform.position = ParkingCarsSpawners[0].transform.position;
            }

            if (AppController.selectedlevel == 4 || AppController.selectedlevel == 10)
            {
                ParkinGCarsParent.transform.position = ParkingCarsSpawners[1].transform.position;
            }

            Truck.SetActive(true);
            // Making the truck kinematic and disabling its controller keeps it still while the
            // cars are driven.
            Truck.GetComponent<Rigidbody>().isKinematic = true;
            Truck.GetComponent<RCC_CarControllerV3>().enabled = false;

            CarsParkingPoints[CarNum].SetActive(true);
            CarsToPark[CarNum].SetActive(true);

            RCam.GetComponent<RCC_Camera>().playerCar = CarsToPark[CarNum].transform;
            RCam.GetComponent<RCC_Camera>().playerRigid = CarsToPark[CarNum].GetComponent<Rigidbody>();

        }


        // Truck mode: only the truck is driven, toward TruckParkingPoint marked by TruckArrow, and
        // CarsToAppear entries 0–3 are shown.
        if (AppController.selectedlevel == 2 || AppController.selectedlevel == 5 || AppController.selectedlevel == 8 || AppController.selectedlevel == 11 || AppController.selectedlevel == 14)
        {

            TruckArrow.SetActive(true);
            TruckParkingPoint.SetActive(true);

            Truck.SetActive(true);
            Truck.GetComponent<Rigidbody>().isKinematic = false;
            Truck.GetComponent<RCC_CarControllerV3>().enabled = true;

            RCam.GetComponent<RCC_Camera>().playerCar = Truck.transform;
            RCam.GetComponent<RCC_Camera>().playerRigid = Truck.GetComponent<Rigidbody>();

            for (int a = 0; a <= 3; a++)
            {
                CarsToAppear[a].SetActive(true);
            }

        }


        // Unloading starts from the last car. CarNum is set to 3, and all four cars are shown, but
        // only car 3 gets physics, control, its arrow and its spawn point. Pparking then counts
        // CarNum down to -1.
        if (AppController.selectedlevel == 3 || AppController.selectedlevel == 6 || AppController.selectedlevel == 9 || AppController.selectedlevel == 12 || AppController.selectedlevel == 15)
        {

            Truck.GetComponent<Rigidbody>().isKinematic = true;
            Truck.GetComponent<RCC_CarControllerV3>().enabled = false;
            Truck.SetActive(true);

            CarNum = 3;

            for (int b = 0; b <= 3; b++)
            {
                CarsToUnload[b].SetActive(true);
            }

            CarsToUnload[CarNum].GetComponent<RCC_CarControllerV3>().enabled = true;
            CarsToUnload[CarNum].GetComponent<Rigidbody>().isKinematic = false;
            ArrowsToUnload[CarNum].SetActive(true);

            RCam.GetComponent<RCC_Camera>().playerCar = CarsToUnload[CarNum].transform;
            RCam.GetComponent<RCC_Camera>().playerRigid = CarsToUnload[CarNum].GetComponent<Rigidbody>();

            SpawnPointsToUnload[CarNum].SetActive(true);

            Debug.Log(CarNum);

        }

    }


    void Update()
    {

        // Both timers stop once the job is done or the game is paused. The coin labels mirror
        // Pparking.earn, which Start zeroes and Reward sets.
        if (!JobDone && !paused)
        {
            AppController.TimeB -= Time.deltaTime;
            AppController.TimeF += Time.deltaTime;

            CarTime.text = "" + (int)AppController.TimeB + " Secs";
            DialogueCoins.text = " $" + Pparking.earn;
            RateDialogueCoins.text = "$ " + Pparking.earn;
        }

        // Setting paused freezes TimeB, so this condition stays true and the failed dialogue stays
        // active on every later frame.
        if (AppController.TimeB <= 0)
        {
            LevelFailedDialogue.SetActive(true);
            paused = true;
        }

        // Level 15 is the last level, so it shows the rate dialogue instead of the normal
        // level-complete one; both show the elapsed time.
        if (JobDone)
        {
            DialogueTime.text = "" + (int)AppController.TimeF + " Secs";
            RateDialogueTime.text = "" + (int)AppController.TimeF + " Secs";

            if (AppController.selectedlevel == 15)
            {
                RatelevelComplete.SetActive(true);
            }
            else
            {
                levelCompleteDialogue.SetActive(true);
            }
        }

    }


    /// <summary>
    /// Restores timeScale and clears paused before leaving, because neither value is reset by
    /// loading another scene.
    /// </summary>
    public void OnHome()
    {

        UnityAdsHelper.ShowAd();
        paused = false;
        Time.timeScale = 1;
        playClickSound();
        SceneManager.LoadScene("Main Menu");

    }

    public void OnRestart()
    {

        // Undoes the freeze that OnPause put on the camera's tracked rigidbody before reloading
        // the level scene.
        RCC_Camera.CamGG.playerRigid.isKinematic = false;
        paused = false;
        SceneManager.LoadScene("env");

    }

    public void OnNext()
    {

        AdmobScript.instance.showInterstitial();
        // Advancing selectedlevel before reloading the same scene makes Start set up the next
        // level's mode and spawner.
        AppController.selectedlevel++;
        SceneManager.LoadScene("env");

    }

    public void OnResume()
    {

        // Reverses OnPause: the tracked car regains physics, and clearing paused restarts both
        // timers.
        RCC_Camera.CamGG.playerRigid.isKinematic = false;
        paused = false;
        Time.timeScale = 1;
        PausedDialogue.SetActive(false);

    }

    public void OnPause()
    {

        AdmobScript.instance.showInterstitial();
        // Pausing freezes only the car the camera tracks and stops the timers through the paused
        // flag.
        RCC_Camera.CamGG.playerRigid.isKinematic = true;
        paused = true;
        playClickSound();
        PausedDialogue.SetActive(true);

    }

    void playClickSound()
    {

        gameObject.GetComponent<AudioSource>().PlayOneShot(Click);

    }

    public void OnRateUs()
    {

        Application.OpenURL("https://play.google.com/store/apps/details?id=com.pellaza.bus.transport");

    }

}
