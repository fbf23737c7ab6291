// The game's two scenes, built in code as the inspector would set them, and registered as Unity's
// build settings: index 0 the splash, index 1 the game.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Register puts the two builders into Engine.Scenes, whose list index is the build index that
/// Engine.Load and SceneManager.LoadScene use. Game fills GameManager's inspector fields by hand
/// and by reflection: every AudioClip field of SoundManager gets a clip, and every UI_ field gets
/// an inactive empty panel under Canvas that later buttons hang from. Car assembles one vehicle,
/// used both for the three selectable cars at the root and for the rival on each of the five
/// tracks.
/// </summary>
public static class Scenes {
    /// <summary>
    /// The inspector flag GameManager.EndlessMode of scene 1.
    /// </summary>
    public static bool Endless;

    public static void Register () {
        // Cleared first so that a second Register does not leave duplicate builders at indexes 2
        // and 3.
        Engine.Scenes.Clear ();
        Engine.Scenes.Add (Splash);
        Engine.Scenes.Add (Game);
    }

    static void Splash () {
        // The splash fader has no parent, unlike the game's, which sits under Canvas.
        Fader (null);
        Make ("Splash").AddComponent<MoveToGameScene> ();
    }

    static void Game () {
        GameObject manager = Make ("GameManager");
        GameManager gm = manager.AddComponent<GameManager> ();
        SoundManager sounds = manager.AddComponent<SoundManager> ();
        foreach (FieldInfo f in typeof (SoundManager).GetFields ()) {
            if (f.FieldType == typeof (AudioClip)) {
                // Each clip is named after its field, so a played sound prints that field's name.
                f.SetValue (sounds, new AudioClip { name = f.Name });
            }
        }
        manager.AddComponent<AudioSource> ();
        manager.AddComponent<Socials> ();
        manager.AddComponent<AdsHandler> ();
        manager.AddComponent<VideoAdHandler> ();
        manager.AddComponent<vg_interstitial> ();
        manager.AddComponent<GoogleAnalyticsV4> ();
        gm.EndlessMode = Endless;

        gm.Cam = Place ("MainCamera", new Vector3 (0, 5, -12), new Vector3 (15, 0, 0)).gameObject.AddComponent<RCC_Camera> ();
        gm.MainCamera = gm.Cam.transform;
        gm.GarageCamTarget = Place ("GarageCamTarget", new Vector3 (4, 2, -6), new Vector3 (10, 330, 0));
        gm.FinishCamTarget = Place ("FinishCamTarget", new Vector3 (0, 8, 215), new Vector3 (30, 180, 0));
        GameObject turntable = Make ("Turntable");
        turntable.AddComponent<ObjectRotater> ().DeactivateOnStart = false;
        Place ("FollowCamera", new Vector3 (0, 6, -10), new Vector3 ()).gameObject.AddComponent<SmoothFollow2> ().target = turntable.transform;

        GameObject canvas = Make ("Canvas");
        foreach (FieldInfo f in typeof (GameManager).GetFields ()) {
            if (f.Name.StartsWith ("UI_")) {
                // The panel is named after its field, which is how commands and Status name it; it
                // starts inactive.
                f.SetValue (gm, Make (f.Name, canvas));
                ((GameObject)f.GetValue (gm)).SetActive (false);
            }
        }
        // Runs after the loop above, as the buttons need the panels as parents; each level button
        // gets a LevelLock child.
        for (int i = 1; i <= 5; i++) {
            GameObject button = Make ("Level" + i, gm.UI_LevelSelection);
            button.AddComponent<Game_LevelButton> ();
            Make ("LevelLock", button);
        }
        for (int i = 1; i <= 3; i++) {
            GameObject button = Make ("Skin" + i, gm.UI_SkinsMenu);
            // The label is a grandchild of UI_SkinsMenu, so Status prints its text.
            button.AddComponent<SelectSkinButton> ().SelectUnlockButtonText = Make ("Label", button).AddComponent<Text> ();
        }
        gm.UnlockVehicleButton = Make ("UnlockVehicleButton", gm.UI_Garage);
        // The Label under NextButton is the Text that Status shows for UI_LevelFinished.
        gm.NextContinueLevelButton = Make ("Label", Make ("NextButton", gm.UI_LevelFinished)).AddComponent<Text> ();
        gm.NewSkinsTextObject = Make ("NewSkinsText", canvas);
        gm.NewSkinsTextObject.AddComponent<ObjectScaler> ();
        GameObject houseAd = Make ("HouseAd", gm.UI_MainMenu);
        houseAd.AddComponent<Image> ();
        houseAd.AddComponent<HouseAdsScaler> ();
        Fader (canvas);

        gm.Vehicles = new GameObject[3];
        for (int i = 0; i < gm.Vehicles.Length; i++) {
            gm.Vehicles[i] = Car ("Car" + (i + 1), null);
        }
        gm.SkinMeshRenderer = gm.Vehicles[0].transform.Find ("Body").GetComponent<MeshRenderer> ();
        gm.SkinMaterials = new[] { new Material { name = "RedPaint" }, new Material { name = "BluePaint" }, new Material { name = "GoldPaint" } };

        gm.Levels = new GameObject[5];
        for (int i = 0; i < gm.Levels.Length; i++) {
            GameObject track = Make ("Track" + (i + 1));
            // The finish sits at local z 200 on every track; the mine at 100 + 10 i, so 100 on
            // Track1 up to 140 on Track5.
            Trigger ("Finish", "FinishCam", track, 200);
            Trigger ("Mine", "Explode", track, 100 + 10 * i);
            for (int r = 1; r <= 3; r++) {
                // Rocks at local (6, 0, 40), (6, 0, 80) and (6, 0, 120).
                Make ("Rock" + r, track).AddComponent<RandomRotation> ().transform.localPosition = new Vector3 (6, 0, 40 * r);
            }
            GameObject rival = Car ("Rival", track);
            rival.transform.localPosition = new Vector3 (3, 0, 0);
            // The rival's velocity along z grows by one per track, 12 on Track1 to 16 on Track5.
            rival.GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0, 12 + i);
            gm.Levels[i] = track;
        }
    }

    /// <summary>
    /// A GameObject adds itself to the scene when built; with no parent it stays at the root.
    /// </summary>
    static GameObject Make (string name, GameObject parent = null) {
        GameObject go = new GameObject (name);
        if (parent != null) {
            go.transform.parent = parent.transform;
        }
        return go;
    }

    static Transform Place (string name, Vector3 position, Vector3 eulerAngles) {
        Transform t = Make (name).transform;
        t.position = position;
        t.eulerAngles = eulerAngles;
        return t;
    }

    static void Fader (GameObject canvas) {
        GameObject fader = Make ("Fader", canvas);
        fader.AddComponent<Image> ().color = new Color (0, 0, 0, 1);
        fader.AddComponent<ScreenFader> ();
    }

    static void Trigger (string name, string tag, GameObject track, float z) {
        GameObject trigger = Make (name, track);
        trigger.tag = tag;
        trigger.transform.localPosition = new Vector3 (0, 0, z);
        // A trigger 20 wide, 5 tall and 2 deep along the track.
        trigger.AddComponent<BoxCollider> ().size = new Vector3 (20, 5, 2);
    }

    static GameObject Car (string name, GameObject parent) {
        GameObject car = Make (name, parent);
        Rigidbody body = car.AddComponent<Rigidbody> ();
        RCC_CarControllerV3 controller = car.AddComponent<RCC_CarControllerV3> ();
        CarExplosion explosion = car.AddComponent<CarExplosion> ();
        explosion.BodyCollider = car.AddComponent<BoxCollider> ();
        controller.allWheelColliders = new RCC_WheelCollider[4];
        for (int i = 0; i < 4; i++) {
            GameObject wheel = Make ("Wheel" + (i + 1), car);
            // Wheel1 front left at (-1, 0, 1.5), Wheel2 front right, Wheel3 rear left and Wheel4
            // rear right at z -1.5.
            wheel.transform.localPosition = new Vector3 (i % 2 == 0 ? -1 : 1, 0, i < 2 ? 1.5f : -1.5f);
            wheel.AddComponent<WheelCollider> ();
            controller.allWheelColliders[i] = wheel.AddComponent<RCC_WheelCollider> ();
            wheel.AddComponent<WheelRotation> ().RB = body;
        }
        explosion.DestructablePieces = new[] { Make ("Door", car), Make ("Hood", car), Make ("Bumper", car) };
        // Only the Body child has a MeshRenderer, with Paint and Glass materials.
        Make ("Body", car).AddComponent<MeshRenderer> ().materials = new[] { new Material { name = "Paint" }, new Material { name = "Glass" } };
        return car;
    }
}
