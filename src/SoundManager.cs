/*
 * Plays the game's sound effects through one AudioSource on the same object. Instance is set in
 * Awake and the source in Start; each method plays one clip with PlayOneShot.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
    /// <summary>
    /// Other scripts reach the sounds through this field, which is assigned in Awake.
    /// </summary>
    public static SoundManager Instance;
    AudioSource AS;
    public AudioClip Crash;
    public AudioClip Click;
    public AudioClip Finish;
    public AudioClip Failed;
    public AudioClip ClearCash;
    public AudioClip InsertCash;
    public AudioClip PushItem;
    public AudioClip ReviewItem;
    public AudioClip RemoveItem;
    public AudioClip Buyitem;
    public AudioClip Collision;
    public AudioClip MachineExplosion;
    // Use this for initialization
    void Awake () {
		Instance = this;
	}
	void Start () {
		AS = GetComponent<AudioSource> ();

	}
    public void MachineExplosionSound () {
        // PlayOneShot layers the clip over anything already playing instead of stopping it, so
        // quick repeats overlap.
        AS.PlayOneShot (MachineExplosion);
    }
    public void CrashSound() {

        AS.PlayOneShot(Crash);
    }
    public void ClickSound() {

        // Used for menu feedback, including the Escape key and level buttons.
        AS.PlayOneShot(Click);
    }
    public void FinishSound() {

        AS.PlayOneShot(Finish);
    }
    public void GameOverSound() {

        // Played by GameManager after the 5-second game-over wait.
        AS.PlayOneShot(Failed);
    }

    public void ClearCashSound () {
        AS.PlayOneShot (ClearCash);
    }
    public void InsertCashSound () {
        AS.PlayOneShot (InsertCash);
    }
    public void PushItemSound () {
        AS.PlayOneShot (PushItem);
    }
    public void ReviewItemSound () {
        AS.PlayOneShot (ReviewItem);
    }
    public void RemoveItemSound () {
        AS.PlayOneShot (RemoveItem);
    }

    public void BuyitemSound () {
        AS.PlayOneShot (Buyitem);
    }

    public void CollisionSound () {
        AS.PlayOneShot (Collision);
    }

}
