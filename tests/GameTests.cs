/*
 * Builds the game through a static Engine and drives it frame by frame, reading results back from
 * scene objects, PlayerPrefs and the captured console text. Game loads scene 1 and runs a frame
 * before reading GameManager.Instance, and Race builds on it by picking a level, showing it and
 * starting the race. Click and Touch send one message and then run one frame so its effects can be
 * asserted. Sounds, ads, opened links and prompts are checked only as console lines. Engine,
 * Scenes and PlayerPrefs are static and shared, so tests run one at a time and the constructor
 * resets them.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test builds the game through example/'s scenes and drives it as the start does: frames,
/// SendMessage clicks, trigger contacts and key presses.
/// </summary>
public class GameTests {
    /// <summary>
    /// Receives every console line a test produces, so sound, ad and prompt checks search this
    /// text; each test gets a new one because xUnit creates a new class instance per test.
    /// </summary>
    readonly StringWriter log = new StringWriter ();

    /// <summary>
    /// Runs before each test; without these resets one test's unlocks, quit flag or endless setting
    /// would leak into the next through the static Engine, Scenes and PlayerPrefs.
    /// </summary>
    public GameTests () {
        PlayerPrefs.DeleteAll ();
        System.Console.SetOut (log);
        Engine.QuitRequested = false;
        Scenes.Endless = false;
        Scenes.Register ();
    }

    /// <summary>
    /// Each call reloads scene 1, so only PlayerPrefs and the log carry over between calls within
    /// one test.
    /// </summary>
    static GameManager Game () {
        Engine.Load (1);
        Run (1);
        return GameManager.Instance;
    }

    /// <summary>
    /// Levels are zero-based: level 0 builds Track1(Clone) and level 4 builds Track5(Clone), the
    /// names later tests look up.
    /// </summary>
    static GameManager Race (int level = 0) {
        GameManager gm = Game ();
        gm.CurrentLevel = level;
        Click ("GameManager", "ShowCurrentLevel");
        Click ("GameManager", "StartRace");
        return gm;
    }

    static void Run (int frames) {
        for (int i = 0; i < frames; i++) {
            Engine.Frame ();
        }
    }

    static GameObject Find (string name) {
        return GameObject.Find (name);
    }

    /// <summary>
    /// Acts as a button press: SendMessage calls the named method on the object's components, and
    /// arg stays null for methods without a parameter.
    /// </summary>
    static void Click (string name, string method, object arg = null) {
        Find (name).SendMessage (method, arg);
        Run (1);
    }

    /// <summary>
    /// Acts as physics would, passing the trigger object's Collider to OnTriggerEnter on every
    /// component of the named object.
    /// </summary>
    static void Touch (string name, string trigger) {
        Find (name).SendMessage ("OnTriggerEnter", Find (trigger).GetComponent<Collider> ());
        Run (1);
    }

    /// <summary>
    /// The 360 frames after the Finish contact let the whole finish sequence, including the camera
    /// move, complete before anything is asserted.
    /// </summary>
    static void Finish (string car = "Car1(Clone)") {
        Touch (car, "Finish");
        Run (360);
    }

    static string[] Panels () {
        // Reads every public field whose name starts with UI_ and keeps those whose GameObject is
        // active, so a one-entry result means exactly one panel is showing; a UI_ field that is
        // not a GameObject would make the cast throw.
        return typeof (GameManager).GetFields ().Where (f => f.Name.StartsWith ("UI_") && ((GameObject)f.GetValue (GameManager.Instance)).activeSelf).Select (f => f.Name).ToArray ();
    }

    static string[] SkinLabels () {
        // Gives the captions of the three skin buttons in order, for example Select, Unlock,
        // Unlock when only the first skin is owned.
        return new[] { "Skin1", "Skin2", "Skin3" }.Select (n => Find (n).GetComponent<SelectSkinButton> ().SelectUnlockButtonText.text).ToArray ();
    }

    static bool Locked (string level) {
        // A level counts as locked while its LevelLock child is active.
        return Find (level).transform.Find ("LevelLock").gameObject.activeSelf;
    }

    [Fact]
    public void SplashWaitsThreeSecondsFadesInAndOpensTheMainMenu () {
        Engine.Load (0);
        Run (180);
        ScreenFader fader = Object.FindObjectOfType<ScreenFader> ();
        Assert.False (fader.FadingIn);
        Run (1);
        Assert.True (fader.FadingIn);
        Run (21);
        Assert.Equal (new[] { "UI_MainMenu" }, Panels ());
    }

    [Fact]
    public void GameStartsOnTheMainMenuWithCarAndSkinZeroAndTheSavedSkin () {
        PlayerPrefs.SetInt ("Skin_2_Unlocked", 1);
        PlayerPrefs.SetInt ("SelectedMaterial", 2);
        GameManager gm = Game ();
        Assert.Equal (new[] { "UI_MainMenu" }, Panels ());
        Assert.All (gm.Vehicles.Concat (gm.Levels), go => Assert.False (go.activeSelf));
        Assert.False (gm.Cam.enabled);
        Assert.Equal (1, PlayerPrefs.GetInt ("Vehicle0_Unlocked"));
        Assert.Equal (1, PlayerPrefs.GetInt ("Skin_0_Unlocked"));
        Assert.Equal ("GoldPaint", gm.SkinMeshRenderer.materials[0].name);
    }

    [Fact]
    public void LevelButtonsOpenUpToTheSavedLevelAndLoadTheChosenOneIntoTheGarage () {
        PlayerPrefs.SetInt ("Game_LevelsUnlocked", 1);
        GameManager gm = Game ();
        Click ("GameManager", "ShowUI", gm.UI_LevelSelection);
        Assert.False (Locked ("Level1") || Locked ("Level2"));
        Assert.True (Locked ("Level3"));
        Object.Instantiate (Find ("Level3"));
        Run (1);
        Assert.True (Locked ("Level3(Clone)"));
        Click ("Level3", "LevelButtonPressed");
        Assert.False (gm.IsGameOver);
        Click ("Level2", "LevelButtonPressed");
        Run (40);
        Assert.Equal (1, gm.CurrentLevel);
        Assert.True (Find ("Track2(Clone)").activeInHierarchy);
        Assert.Equal (new[] { "UI_Garage" }, Panels ());
        Assert.True (Object.FindObjectOfType<ScreenFader> ().FadingOutDone);
    }

    [Fact]
    public void SwitchVehicleWrapsAroundAndShowsUnlockOnlyOnALockedCar () {
        GameManager gm = Game ();
        Click ("GameManager", "SwitchVehicle", -1);
        Assert.Equal (2, gm.SelectedVehicleNum);
        Assert.True (gm.Vehicles[2].activeSelf && !gm.Vehicles[0].activeSelf);
        Assert.True (gm.UnlockVehicleButton.activeSelf);
        Click ("GameManager", "SwitchVehicle", 1);
        Assert.Equal (0, gm.SelectedVehicleNum);
        Assert.False (gm.UnlockVehicleButton.activeSelf);
    }

    [Fact]
    public void UnlockVehicleSavesTheCarAndHidesTheButton () {
        GameManager gm = Game ();
        Click ("GameManager", "SwitchVehicle", 1);
        Click ("GameManager", "UnlockVehicle");
        Assert.Equal (1, PlayerPrefs.GetInt ("Vehicle1_Unlocked"));
        Assert.False (gm.UnlockVehicleButton.activeSelf);
    }

    [Fact]
    public void SkinButtonsSelectOrUnlockThroughTheRewardVideo () {
        GameManager gm = Game ();
        Click ("GameManager", "ShowUI", gm.UI_SkinsMenu);
        Assert.Equal (new[] { "Select", "Unlock", "Unlock" }, SkinLabels ());
        Click ("Skin2", "SelectOrUnlockSkin");
        Assert.Equal (1, PlayerPrefs.GetInt ("Skin_1_Unlocked"));
        Assert.Equal ("BluePaint", gm.SkinMeshRenderer.materials[0].name);
        Click ("GameManager", "ShowUI", gm.UI_SkinsMenu);
        Assert.Equal (new[] { "Select", "Select", "Unlock" }, SkinLabels ());
        Click ("Skin1", "SelectOrUnlockSkin");
        Assert.Equal ("RedPaint", gm.SkinMeshRenderer.materials[0].name);
        Assert.Equal (0, PlayerPrefs.GetInt ("SelectedMaterial"));
        Click ("GameManager", "ShowUI", gm.UI_SkinsMenu);
        Click ("Skin3", "SelectOrUnlockSkin");
        Assert.Equal (2, PlayerPrefs.GetInt ("SelectedMaterial"));
        Assert.False (gm.NewSkinsTextObject.activeSelf);
    }

    [Fact]
    public void StartRaceDrivesAClonePlayerCarFollowedByTheChaseCamera () {
        GameManager gm = Race ();
        GameObject car = Find ("Car1(Clone)");
        Assert.All (gm.Vehicles, v => Assert.False (v.activeSelf));
        Assert.True (car.GetComponent<RCC_CarControllerV3> ().enabled);
        Assert.True (car.GetComponent<CarExplosion> ().IsPlayer);
        Assert.Same (car.transform, gm.Cam.playerCar);
        Assert.True (gm.Cam.enabled);
        Assert.Equal (new[] { "UI_InGame" }, Panels ());
    }

    [Fact]
    public void PauseTogglesThePauseMenuOnlyDuringTheRaceAndBackPlaysTheClick () {
        GameManager gm = Race ();
        Click ("GameManager", "PauseTheGame");
        Assert.Equal (new[] { "UI_PauseMenu" }, Panels ());
        Click ("GameManager", "PauseTheGame");
        Assert.Equal (new[] { "UI_InGame" }, Panels ());
        Engine.PressKey (KeyCode.Escape);
        Run (1);
        Assert.Contains ("Sound: Click", log.ToString ());
        Assert.Equal (new[] { "UI_PauseMenu" }, Panels ());
        Click ("GameManager", "ShowUI", gm.UI_LevelFailed);
        Click ("GameManager", "PauseTheGame");
        Assert.Equal (new[] { "UI_LevelFailed" }, Panels ());
    }

    [Fact]
    public void PlayerFinishShowsNextLevelAndRaisesTheUnlockedLevels () {
        GameManager gm = Race (4);
        Finish ();
        Assert.Equal (new[] { "UI_LevelFinished" }, Panels ());
        Assert.Equal (5, PlayerPrefs.GetInt ("Game_LevelsUnlocked"));
        Assert.Contains ("Sound: Finish", log.ToString ());
        Assert.Null (Find ("NextButton"));
        gm.CurrentLevel = 0;
        Click ("GameManager", "ShowCurrentLevel");
        Click ("GameManager", "StartRace");
        Finish ();
        Assert.Equal ("Next Level", gm.NextContinueLevelButton.text);
        Assert.Equal (5, PlayerPrefs.GetInt ("Game_LevelsUnlocked"));
        Assert.True (Find ("NextButton").activeSelf);
    }

    [Fact]
    public void RivalFinishingFirstFailsTheLevelAndALaterPlayerFinishChangesNothing () {
        Race ();
        Finish ("Rival");
        Assert.Equal (new[] { "UI_LevelFailed" }, Panels ());
        Assert.Contains ("Sound: Failed", log.ToString ());
        Finish ();
        Assert.Equal (new[] { "UI_LevelFailed" }, Panels ());
        Assert.Equal (0, PlayerPrefs.GetInt ("Game_LevelsUnlocked"));
    }

    [Fact]
    public void MineBreaksThePlayerCarIntoPiecesOnce () {
        Race ();
        GameObject car = Find ("Car1(Clone)");
        car.GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0, 20);
        Touch ("Car1(Clone)", "Mine");
        Touch ("Car1(Clone)", "Mine");
        CarExplosion explosion = car.GetComponent<CarExplosion> ();
        Assert.All (explosion.DestructablePieces, piece => {
            Assert.Same (car.transform, piece.transform.parent);
            Assert.True (piece.GetComponent<MeshCollider> ().convex);
            Assert.Equal (20, piece.GetComponents<Rigidbody> ().Single ().velocity.z);
        });
        Assert.All (explosion.CC.allWheelColliders, w => Assert.False (w.enabled || w.GetComponent<WheelCollider> ().enabled));
        Assert.True (car.GetComponent<Rigidbody> ().isKinematic);
    }

    [Fact]
    public void NextLevelAdvancesAndStaysOnTheLastAndReplayRebuildsTheLevel () {
        GameManager gm = Race (3);
        Click ("GameManager", "NextLevel");
        Click ("GameManager", "NextLevel");
        Assert.Equal (4, gm.CurrentLevel);
        GameObject track = Find ("Track5(Clone)");
        Click ("GameManager", "ReplayLevel");
        Run (40);
        Assert.NotSame (track, Find ("Track5(Clone)"));
        Assert.Equal (new[] { "UI_Garage" }, Panels ());

        Scenes.Endless = true;
        gm = Race (2);
        Click ("GameManager", "ReplayLevel");
        Run (40);
        Assert.Equal (0, gm.CurrentLevel);
        Click ("GameManager", "StartRace");
        Finish ();
        Assert.Equal ("Continue", gm.NextContinueLevelButton.text);
    }

    [Fact]
    public void CamerasMoveToTheirTargets () {
        GameManager gm = Game ();
        Transform follow = Find ("FollowCamera").transform, target = Find ("Turntable").transform;
        Run (180);
        Assert.InRange (Vector3.Distance (follow.position, target.position), 5.9f, 6.1f);
        Click ("GameManager", "ShowCurrentLevel");
        Run (180);
        Assert.InRange (Vector3.Distance (gm.MainCamera.position, gm.GarageCamTarget.position), 0, 0.1f);
        Click ("GameManager", "StartRace");
        Run (180);
        Assert.InRange (Vector3.Distance (follow.position, target.position), 2.9f, 3.1f);
        Finish ();
        Assert.InRange (Vector3.Distance (gm.MainCamera.position, gm.FinishCamTarget.position), 0, 0.1f);
    }

    [Fact]
    public void SocialButtonsReachTheirServices () {
        Game ();
        log.GetStringBuilder ().Clear ();
        foreach (string method in new[] { "OpenFacebook", "OpenTwitter", "MoreGames", "RateGame", "QuitGame" }) {
            Click ("GameManager", method);
        }
        Assert.Equal ("Open URL: https://www.facebook.com/ExampleStudioPage\nOpen URL: https://twitter.com/examplestudio\nMore games panel shown\nRate prompt shown", log.ToString ().Trim ());
        Assert.True (Engine.QuitRequested);
    }

    [Fact]
    public void FinishesShowAnInterstitialABannerAfterLevelFourAndTheRatePromptEveryThird () {
        PlayerPrefs.SetInt ("ShowRateMe", 1);
        Race (3);
        Finish ();
        Assert.Contains ("Ad: banner 0 loaded", log.ToString ());
        Assert.DoesNotContain ("Ad: interstitial shown", log.ToString ());
        Race ();
        Finish ();
        Assert.Contains ("Ad: interstitial shown", log.ToString ());
        Assert.Equal (2, PlayerPrefs.GetInt ("ShowRateMe"));
        Assert.DoesNotContain ("Rate prompt shown", log.ToString ());
        Race ();
        Finish ();
        Assert.Equal (0, PlayerPrefs.GetInt ("ShowRateMe"));
        Assert.Contains ("Rate prompt shown", log.ToString ());
    }

    [Fact]
    public void EachSoundMethodPlaysItsOwnClip () {
        Game ();
        foreach (MethodInfo m in typeof (SoundManager).GetMethods ().Where (m => m.Name.EndsWith ("Sound"))) {
            log.GetStringBuilder ().Clear ();
            m.Invoke (SoundManager.Instance, null);
            Assert.Equal ("Sound: " + (m.Name == "GameOverSound" ? "Failed" : m.Name.Replace ("Sound", "")), log.ToString ().Trim ());
        }
    }

    [Fact]
    public void SceneObjectsSpinPulseAndScatterWithinTheirRanges () {
        GameManager gm = Race ();
        GameObject idle = new GameObject ("IdleRotater");
        idle.AddComponent<ObjectRotater> ();
        Transform turntable = Find ("Turntable").transform, hint = Find ("NewSkinsText").transform;
        Transform rivalWheel = Find ("Rival").transform.Find ("Wheel1"), playerWheel = Find ("Car1(Clone)").transform.Find ("Wheel1");
        float turn = turntable.eulerAngles.y, roll = rivalWheel.eulerAngles.x;
        float[] scales = Enumerable.Range (0, 30).Select (i => { Run (1); return hint.localScale.x; }).ToArray ();
        Assert.NotEqual (turn, turntable.eulerAngles.y);
        Assert.Equal (0, idle.transform.eulerAngles.y);
        Assert.InRange (scales.Min (), 1f, 1.2f);
        Assert.InRange (scales.Max (), scales.Min () + 0.1f, 1.2f);
        Assert.NotEqual (roll, rivalWheel.eulerAngles.x);
        Assert.Equal (0, playerWheel.eulerAngles.x);
        for (int r = 1; r <= 3; r++) {
            Vector3 authored = gm.Levels[0].transform.Find ("Rock" + r).localPosition, placed = Find ("Track1(Clone)").transform.Find ("Rock" + r).localPosition;
            Assert.Contains (placed.x - authored.x, new[] { -1f, 0f });
            Assert.Contains (placed.z - authored.z, new[] { -1f, 0f });
        }
        Click ("GameManager", "ShowUI", gm.UI_MainMenu);
        Transform ad = Find ("HouseAd").transform;
        scales = Enumerable.Range (0, 60).Select (i => { Run (1); return ad.localScale.x; }).ToArray ();
        Assert.InRange (scales.Min (), 1f, 1.1f);
        Assert.InRange (scales.Max (), scales.Min () + 0.05f, 1.1f);
    }

    [Fact]
    public void CheckIfGameFinishedClampsPastTheLastLevelAndIsFalseInEndlessMode () {
        GameManager gm = Game ();
        gm.CurrentLevel = 7;
        Assert.True (gm.CheckIfGameFinished ());
        Assert.Equal (4, gm.CurrentLevel);
        Assert.False (gm.CheckIfGameFinished ());
        gm.EndlessMode = true;
        gm.CurrentLevel = 5;
        Assert.False (gm.CheckIfGameFinished ());
        Assert.Equal (4, gm.CurrentLevel);
    }

    [Fact]
    public void ScreenFaderFadesInInTwentyFramesAndOutInAboutFive () {
        Game ();
        Run (10);
        ScreenFader fader = Object.FindObjectOfType<ScreenFader> ();
        Image image = fader.GetComponent<Image> ();
        image.color = new Color (0, 0, 0, 0);
        fader.StartFadeIn ();
        Run (19);
        Assert.False (fader.FadingInDone);
        Run (1);
        Assert.True (fader.FadingInDone && image.enabled);
        fader.StartFadeOut ();
        Run (4);
        Assert.True (image.enabled);
        Run (2);
        Assert.True (fader.FadingOutDone);
        Assert.False (image.enabled);
    }

    [Fact]
    public void ButtonsWhoseNamesHaveNoDigitsReadAsNumberZero () {
        GameManager gm = Game ();
        GameObject level = new GameObject ("LevelFinal"), skin = new GameObject ("SkinGold");
        level.transform.parent = gm.UI_LevelSelection.transform;
        level.AddComponent<Game_LevelButton> ();
        new GameObject ("LevelLock").transform.parent = level.transform;
        skin.transform.parent = gm.UI_SkinsMenu.transform;
        skin.AddComponent<SelectSkinButton> ().SelectUnlockButtonText = skin.AddComponent<Text> ();
        Click ("GameManager", "ShowUI", gm.UI_LevelSelection);
        Assert.False (Locked ("LevelFinal"));
        Click ("GameManager", "ShowUI", gm.UI_SkinsMenu);
        Assert.Equal ("Unlock", skin.GetComponent<Text> ().text);
    }
}
