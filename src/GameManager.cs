/*
 * Runs the game's menu, garage, race and result flow. Vehicles and Levels hold scene templates
 * that stay inactive; ShowCurrentLevel spawns a copy of the chosen level and shows the selected
 * vehicle in the garage, and StartRace clones that vehicle, enables its controller and hands it to
 * the follow camera. GameOver and LevelFinished run coroutines that wait, fade the screen through
 * ScreenFader, show an ad and swap to the result panel before fading back. ReplayLevel and
 * NextLevel lead back to the garage. PauseGame is not stored state but is derived every frame from
 * whether the in-game panel is active, so panel switching is what pauses and resumes play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake; level buttons, skin buttons and SmoothFollow2 reach the manager through it, so
    /// a later Awake on a second copy would replace this one.
    /// </summary>
    public static GameManager Instance;
    /// <summary>
    /// When set, NextLevel does not advance CurrentLevel, ReplayIE restarts at level 0,
    /// CheckIfGameFinished never reports the end, and the result screen keeps its Continue button.
    /// </summary>
    public bool EndlessMode;

    [Header ("UI")]
    public GameObject UI_LevelFinished;
    public GameObject UI_LevelFailed;
    public GameObject UI_PauseMenu;
    public GameObject UI_MainMenu;
    public GameObject UI_InGame;
    public GameObject UI_Tutorial;
    public GameObject UI_LevelSelection;
    public GameObject UI_SkinsMenu;
    public GameObject UI_Garage;
    public GameObject UnlockVehicleButton;
    public GameObject NewSkinsTextObject;

    [Header ("Game Logic")]
    public bool PauseGame;

    /// <summary>
    /// Set at the start of each replay, game-over and finish coroutine, and cleared again by
    /// ShowCurrentLevel.
    /// </summary>
    public bool IsGameOver;

    /// <summary>
    /// Index into Levels. Level buttons write it, NextLevel advances it, and CheckIfGameFinished
    /// clamps it to the last index.
    /// </summary>
    public int CurrentLevel;
    public int SelectedMaterial;

    float GameTimer;

    public Text NextContinueLevelButton;
    public MeshRenderer SkinMeshRenderer;
    /// <summary>
    /// Indexed by skin ID, matching the Skin_&lt;ID&gt;_Unlocked preference keys.
    /// </summary>
    public Material[] SkinMaterials;
    public LayerMask RaycastMask;

    ScreenFader Sf;

    [Header ("Cams")]
    public Transform MainCamera;
    public Transform FinishCamTarget;
    public Transform GarageCamTarget;
    public bool SetFinishCam;
    public bool SetGarageCam;
    public RCC_Camera Cam;
    public GameObject CurrentVehicle;

    [Header ("Vehicle Selection")]
    public GameObject[] Vehicles;
    [Header ("Level Selection")]
    public GameObject[] Levels;

    /// <summary>
    /// Each field holds the one live clone, which is destroyed before a replacement is spawned.
    /// </summary>
    GameObject SpawnedVehicle;
    GameObject SpawnedLevel;
    public int SelectedVehicleNum;

    private void Awake () {
        Instance = this;

        if (Cam == null) {
            Cam = FindObjectOfType<RCC_Camera> ();
        }

        // Written on every Awake so vehicle 0 is always available in the garage.
        PlayerPrefs.SetInt ("Vehicle0_Unlocked", 1);
    }

    // Use this for initialization
    void Start () {

        CloseAllMenus_UI ();
        ShowUI (UI_MainMenu);
        PauseGame = true;
        PlayerPrefs.SetInt ("Skin_0_Unlocked", 1);//first skin is always unlocked
        // GetInt returns 0 when the key is absent, so a first run selects skin 0, which was just
        // unlocked. SelectOrUnlockSkin then applies the material instead of requesting an ad.
        SelectedMaterial = PlayerPrefs.GetInt ("SelectedMaterial");
        Debug.Log ("SelectedMaterial: " + SelectedMaterial);
        SelectOrUnlockSkin (SelectedMaterial);
        Sf = FindObjectOfType<ScreenFader> ();

        // Both the object and its controller are switched off, so a template shown later as a
        // garage preview cannot drive; only the clone made in StartRace gets an enabled
        // controller.
        for (int i = 0; i < Vehicles.Length; i++) {
            Vehicles[i].SetActive (false);
            Vehicles[i].GetComponent<RCC_CarControllerV3> ().enabled = false;
        }

        for (int i = 0; i < Levels.Length; i++) {
            Levels[i].SetActive (false);
        }
        // The follow camera stays off until StartRace gives it a car, which leaves MainCamera free
        // for the garage and finish moves in Update.
        Cam.enabled = false;

    }

    // Update is called once per frame
    void Update () {

        // For example, showing the pause menu hides UI_InGame through CloseAllMenus_UI, so
        // PauseGame becomes true on the next frame.
        PauseGame = !UI_InGame.activeSelf;

        // Escape is ignored on the result, level selection, main menu and skins screens. In the
        // garage it only plays the click, and during play or on the pause menu it toggles pause.
        if (Input.GetKeyDown (KeyCode.Escape) && !UI_LevelFinished.activeSelf && !UI_LevelFailed.activeSelf && !UI_LevelSelection.activeSelf && !UI_MainMenu.active && !UI_SkinsMenu.activeSelf) {
            if (!UI_Garage.activeSelf)
                PauseTheGame ();
            SoundManager.Instance.ClickSound ();
        }

        // The garage move wins over the finish move if both flags are set. Each frame covers
        // deltaTime*3 of the remaining gap (about 5% at 60 fps), so the camera eases in. LerpAngle
        // per axis takes the short way round, so 350° to 10° turns through 0°.
        if (SetGarageCam) {
            MainCamera.position = Vector3.Lerp (MainCamera.position, GarageCamTarget.position, Time.deltaTime * 3f);
            MainCamera.eulerAngles = new Vector3 (Mathf.LerpAngle (MainCamera.eulerAngles.x, GarageCamTarget.eulerAngles.x, Time.deltaTime * 3f),
                                                 Mathf.LerpAngle (MainCamera.eulerAngles.y, GarageCamTarget.eulerAngles.y, Time.deltaTime * 3f),
                                                 Mathf.LerpAngle (MainCamera.eulerAngles.z, GarageCamTarget.eulerAngles.z, Time.deltaTime * 3f));

        }
        else if (SetFinishCam) {
            MainCamera.position = Vector3.Lerp (MainCamera.position, FinishCamTarget.position, Time.deltaTime * 3f);
            MainCamera.eulerAngles = new Vector3 (Mathf.LerpAngle (MainCamera.eulerAngles.x, FinishCamTarget.eulerAngles.x, Time.deltaTime * 3f),
                                                 Mathf.LerpAngle (MainCamera.eulerAngles.y, FinishCamTarget.eulerAngles.y, Time.deltaTime * 3f),
                                                 Mathf.LerpAngle (MainCamera.eulerAngles.z, FinishCamTarget.eulerAngles.z, Time.deltaTime * 3f));

        }

        if (PauseGame) return;
    }

    /// <summary>
    /// NUM is a step (+1 or -1 from the arrows, 0 to refresh). With 3 vehicles, stepping +1 from
    /// index 2 wraps to 0, and -1 from 0 wraps to 2. The unlock button is shown whenever the stored
    /// flag is not 1.
    /// </summary>
    public void SwitchVehicle (int NUM) {
        SelectedVehicleNum += NUM;

        if (SelectedVehicleNum >= Vehicles.Length) {
            SelectedVehicleNum = 0;
        }

        if (SelectedVehicleNum < 0) {
            SelectedVehicleNum = Vehicles.Length - 1;
        }

        for (int i = 0; i < Vehicles.Length; i++) {
            Vehicles[i].SetActive (false);
        }

        Vehicles[SelectedVehicleNum].SetActive (true);
        CurrentVehicle = Vehicles[SelectedVehicleNum];

        if (PlayerPrefs.GetInt ("Vehicle" + SelectedVehicleNum + "_Unlocked") == 1) {
            UnlockVehicleButton.SetActive (false);
        }
        else {
            UnlockVehicleButton.SetActive (true);
        }
    }

    /// <summary>
    /// Spawns the clone at the preview's pose, hides every template, enables the clone's controller
    /// and marks it as the player for CarExplosion. It points the camera at the clone, ends the
    /// garage camera move and shows the in-game UI, which unpauses on the next frame.
    /// </summary>
    public void StartRace () {
        if (SpawnedVehicle != null) {
            Destroy (SpawnedVehicle);
        }

        //Now spawn the actual vehicle we have selected so carExplosions are possible
        SpawnedVehicle = Instantiate (CurrentVehicle);

        SpawnedVehicle.transform.position = CurrentVehicle.transform.position;
        SpawnedVehicle.transform.eulerAngles = CurrentVehicle.transform.eulerAngles;

        for (int i = 0; i < Vehicles.Length; i++) {
            Vehicles[i].SetActive (false);
        }

        SpawnedVehicle.GetComponent<RCC_CarControllerV3> ().enabled = true;
        SpawnedVehicle.GetComponent<CarExplosion> ().IsPlayer = true;
        Cam.playerCar = SpawnedVehicle.transform;
        Cam.enabled = true;
        SetGarageCam = false;
        ShowGameUI ();

    }

    /// <summary>
    /// Stores reward code 2 before showing the rewarded video; the skin path stores 1, so the two
    /// requests are told apart by that value.
    /// </summary>
    public void UnlockVehicle () {
        PlayerPrefs.SetInt ("RewardVideoReward", 2);
        VideoAdHandler.instance.ShowAdvertisement ();
    }

    /// <summary>
    /// UI_Tutorial is not touched here, so it keeps whatever state it was given.
    /// </summary>
    void CloseAllMenus_UI () {
        UI_LevelFinished.SetActive (false);
        UI_LevelFailed.SetActive (false);
        UI_PauseMenu.SetActive (false);
        UI_MainMenu.SetActive (false);
        UI_InGame.SetActive (false);
        UI_LevelSelection.SetActive (false);
        UI_SkinsMenu.SetActive (false);
        UI_Garage.SetActive (false);
    }
    /// <summary>
    /// Levels[CurrentLevel] must be in range; NextLevel runs CheckIfGameFinished first to clamp it.
    /// Ends in garage mode, with the camera moving to GarageCamTarget and the current vehicle
    /// previewed.
    /// </summary>
    public void ShowCurrentLevel () {
        if (SpawnedLevel != null) {
            Destroy (SpawnedLevel);
        }

        SpawnedLevel = Instantiate (Levels[CurrentLevel]);
        SpawnedLevel.transform.position = Levels[CurrentLevel].transform.position;
        SpawnedLevel.transform.eulerAngles = Levels[CurrentLevel].transform.eulerAngles;
        SpawnedLevel.SetActive (true);

        IsGameOver = false;
        SetFinishCam = false;
        SetGarageCam = true;

        // A step of 0 re-shows the current selection and refreshes the unlock button without
        // changing the choice.
        SwitchVehicle (0);

        if (EndlessMode)
            return;
    }
    /// <summary>
    /// The order matters: advance, clamp, then spawn. With 5 levels at index 4, CurrentLevel
    /// becomes 5, is clamped back to 4, and the last level is spawned again.
    /// </summary>
    public void NextLevel () {
        CloseAllMenus_UI ();
        ShowUI (UI_Garage);

        if (!EndlessMode) {
            CurrentLevel++;
        }

        CheckIfGameFinished ();
        ShowCurrentLevel ();
        if (AdsHandler.Instance != null)
            AdsHandler.Instance.ShowBanner ();
    }
    /// <summary>
    /// Shows the banner during play. ShowUI hides it for every other panel, although NextLevel and
    /// ReplayIE show it again afterwards.
    /// </summary>
    public void ShowGameUI () {
        CloseAllMenus_UI ();
        UI_InGame.SetActive (true);

        if (AdsHandler.Instance != null)
            AdsHandler.Instance.ShowBanner ();
    }
    public void ShowUI (GameObject GO) {
        CloseAllMenus_UI ();
        GO.SetActive (true);

        if (AdsHandler.Instance != null)
            AdsHandler.Instance.HideBanner ();
    }
    /// <summary>
    /// Has no effect while a result screen is up. Otherwise it flips the flag and shows the pause
    /// menu or returns to play.
    /// </summary>
    public void PauseTheGame () {
        if (UI_LevelFailed.activeSelf || UI_LevelFinished.activeSelf) {
            return;
        }

        PauseGame = !PauseGame;
        CloseAllMenus_UI ();

        if (PauseGame) {
            ShowUI (UI_PauseMenu);
        } else if (!PauseGame) {
            ShowGameUI ();
        }

    }
    /// <summary>
    /// The coroutine receives the current EndlessMode, so the mode carries over to the replay.
    /// </summary>
    public void ReplayLevel (bool Emode = false) {
        StartCoroutine (ReplayIE (EndlessMode));
    }
    /// <summary>
    /// Fades to opaque before swapping the level, so the rebuild is hidden. The interstitial is
    /// requested only when not coming from level selection or the main menu. The screen fades out
    /// once the garage panel is showing.
    /// </summary>
    public IEnumerator ReplayIE (bool Emode = false) {
        IsGameOver = true;

        Sf.StartFadeIn ();

        while (!Sf.FadingInDone) {
            yield return null;
        }

        if (!UI_LevelSelection.activeSelf && !UI_MainMenu.activeSelf) {
            Sf.ShowAdvertisement ();
        }
        yield return new WaitForSeconds (0.1f);
        // In endless mode the run always restarts at level 0.
        EndlessMode = Emode;
        if (EndlessMode)
            CurrentLevel = 0;

        ShowCurrentLevel ();
        CloseAllMenus_UI ();

        ShowUI (UI_Garage);


        if (GoogleAnalyticsV4.instance != null)
            GoogleAnalyticsV4.instance.LogEvent ("Gameplay", "Level", "Replay game ", 1);
        Sf.StartFadeOut ();
        if (AdsHandler.Instance != null)
            AdsHandler.Instance.ShowBanner ();



    }

    public void GameOver () {

        StartCoroutine (GameOver_IE ());
    }
    /// <summary>
    /// The 5-second wait lets the crash play out before the sound and fade. The failed panel is
    /// swapped in while the screen is opaque, then faded out.
    /// </summary>
    public IEnumerator GameOver_IE () {
        IsGameOver = true;

        yield return new WaitForSeconds (5f);
        SoundManager.Instance.GameOverSound ();

        Sf.StartFadeIn ();

        while (!Sf.FadingInDone) {
            yield return null;
        }

        if (AdsHandler.Instance != null)
            AdsHandler.Instance.HideBanner ();
        Sf.ShowAdvertisement ();

        yield return new WaitForSeconds (.1f);
        CloseAllMenus_UI ();
        ShowUI (UI_LevelFailed);

        if (GoogleAnalyticsV4.instance != null)
            GoogleAnalyticsV4.instance.LogEvent ("Gameplay", "Level", "GameOver", 1);
         Sf.StartFadeOut ();


    }

    public void LevelFinished () {
        StartCoroutine (LevelFinished_IE ());
    }
    /// <summary>
    /// Waits 5 seconds, then records progress outside endless mode before fading.
    /// Game_LevelsUnlocked only grows: finishing index 2 while it holds 2 writes 3, which opens the
    /// level buttons up to index 3.
    /// </summary>
    public IEnumerator LevelFinished_IE () {
        IsGameOver = true;

        yield return new WaitForSeconds (5f);
        
        SoundManager.Instance.FinishSound ();

        if (EndlessMode) {
            if (GoogleAnalyticsV4.instance != null)
                GoogleAnalyticsV4.instance.LogEvent ("Gameplay", "Level", "Finished_EndlessMode", 1);
        }
        else {

            if (CurrentLevel >= PlayerPrefs.GetInt ("Game_LevelsUnlocked")) {
                PlayerPrefs.SetInt ("Game_LevelsUnlocked", CurrentLevel + 1);
            }

            if (GoogleAnalyticsV4.instance != null)
                GoogleAnalyticsV4.instance.LogEvent ("Gameplay", "Level", "Finished: " + CurrentLevel, 1);
        }

        Sf.StartFadeIn ();

        while (!Sf.FadingInDone) {
            yield return null;
        }

        CloseAllMenus_UI ();
        // Finishing the level at index 3 starts vg_interstitial's loadbanner instead of the usual
        // ad and skips the rate counter.
        if (CurrentLevel == 3) {
            FindObjectOfType<vg_interstitial> ().StartCoroutine (FindObjectOfType<vg_interstitial> ().loadbanner (0));
        }

        else {
            Sf.ShowAdvertisement ();
            // Counts finishes: on the third the counter is reset to 0 and the rating prompt opens,
            // so the prompt appears on every third qualifying finish.
            PlayerPrefs.SetInt ("ShowRateMe", PlayerPrefs.GetInt ("ShowRateMe") + 1);
            if (PlayerPrefs.GetInt ("ShowRateMe") >= 3) {
                PlayerPrefs.SetInt ("ShowRateMe", 0);
                Socials.Instance.RateGame ();

            }
        }
        yield return new WaitForSeconds (0.1f);
        ShowUI (UI_LevelFinished);
        if (EndlessMode)
            NextContinueLevelButton.text = "Continue";
        else {
            NextContinueLevelButton.text = "Next Level";
        }

        // After the last level the Next button's parent is hidden, outside endless mode; after
        // any other level it shows again.
        NextContinueLevelButton.transform.parent.gameObject.SetActive (EndlessMode || CurrentLevel < Levels.Length - 1);

        Sf.StartFadeOut ();

    }

    /// <summary>
    /// SelectedMaterial is set even for a locked skin, but it is only saved and applied when the
    /// skin is unlocked; a locked skin starts a rewarded video with code 1. Afterwards all skins
    /// are scanned, and a single locked one keeps the new-skins hint visible.
    /// </summary>
    public void SelectOrUnlockSkin (int ID) {
        SelectedMaterial = ID;

        if (PlayerPrefs.GetInt ("Skin_" + ID + "_Unlocked") == 1) {
            PlayerPrefs.SetInt ("SelectedMaterial", SelectedMaterial);
            //set the material of the skin mesh to the right material
            if (SkinMeshRenderer != null) {
                Material[] Mats;
                Mats = SkinMeshRenderer.materials;
                // Only slot 0 is replaced. Renderer.materials returns an array copy, so the array
                // must be assigned back for the change to apply.
                Mats[0] = SkinMaterials[SelectedMaterial];
                SkinMeshRenderer.materials = Mats;
            }
        }
        else {
            PlayerPrefs.SetInt ("RewardVideoReward", 1);
            VideoAdHandler.instance.ShowAdvertisement ();
            if (GoogleAnalyticsV4.instance != null)
                GoogleAnalyticsV4.instance.LogEvent ("Ads", "Reward video", "Called: Skin", 1);

        }

        bool AllUnlocked = true;

        for (int i = 0; i < SkinMaterials.Length; i++) {
            if (PlayerPrefs.GetInt ("Skin_" + i + "_Unlocked") == 0) {
                AllUnlocked = false;

            }
        }
        if (AllUnlocked) {
            NewSkinsTextObject.SetActive (false);
        }
        else {
            NewSkinsTextObject.SetActive (true);

        }
    }
    /// <summary>
    /// Clamps an overrun back to the last index. With 4 levels and CurrentLevel 4, it sets 3 and
    /// returns true, except in endless mode, where it always returns false.
    /// </summary>
    public bool CheckIfGameFinished () {
        bool FinishedAllLevels = false;

        int LevelsCount = Levels.Length;
        if (CurrentLevel >= LevelsCount)
        {
            CurrentLevel = LevelsCount - 1;
            FinishedAllLevels = true;
            Debug.LogError ("Max levels has been reached or has not been set! Edit if needed in gameManager.cs");
        }

        if (EndlessMode)
            FinishedAllLevels = false;

        return FinishedAllLevels;
    }
}
