using UnityEngine;

public class CarExplosion : MonoBehaviour
{

    /// <summary>
    /// Each piece gets a convex MeshCollider and its own Rigidbody when Explode runs.
    /// </summary>
    public GameObject[] DestructablePieces;



    public BoxCollider BodyCollider;

    public RCC_CarControllerV3 CC;

    public RCC_Camera Cam;

    /// <summary>
    /// Set once by Explode, so a repeated Explode trigger returns early instead of adding duplicate
    /// colliders and bodies.
    /// </summary>
    public bool IsDestroyed;
    public bool IsPlayer;
    Rigidbody RB;




    void Start()
    {
        CC = GetComponent<RCC_CarControllerV3>();
        // Takes the first active RCC_Camera in the scene; if there is none, Cam stays null and the
        // FinishCam trigger fails at Cam.enabled.
        Cam = FindObjectOfType<RCC_Camera>();
        RB = GetComponent<Rigidbody>();
    }
    void Update()
    {

    }

    public void Explode()
    {
        if(IsDestroyed)
        {
            return;
        }
        IsDestroyed = true;

        //decativate Wheel Coliders
        for (int i = 0; i < CC.allWheelColliders.Length; i++)
        {
            CC.allWheelColliders[i].GetComponent<WheelCollider>().enabled = false;
            CC.allWheelColliders[i].enabled = false;
        }
        //decativate Body Collider
        BodyCollider.size = new Vector3(.1f, .1f, .1f);
        //create Mesh Colliders and Rigidbodies for each destructable piece
        for (int i = 0; i < DestructablePieces.Length; i++)
        {
            MeshCollider col = DestructablePieces[i].AddComponent<MeshCollider>();
            // Unity needs convex mesh colliders on non-kinematic rigidbodies.
            col.convex = true;

            Rigidbody rb = DestructablePieces[i].AddComponent<Rigidbody>();
            // Pieces take the car's current velocity, so they keep moving with it.
            rb.velocity = RB.velocity;
            DestructablePieces[i].layer = LayerMask.NameToLayer("Default");
        }

        // we don't need car's rigidbody now so make it kinematic
        GetComponent<Rigidbody>().isKinematic = true;

        
                
    }


    


    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("FinishCam"))
        {

            GameManager.Instance.SetFinishCam = true;
            Cam.enabled = false;
            // Once the game is over, finish triggers still switch the camera but no longer decide
            // the outcome.
            if (!GameManager.Instance.IsGameOver)
            {
                // The player reaching the finish wins, and any other car reaching it ends the
                // game.
                if (IsPlayer)
                {
                    GameManager.Instance.LevelFinished();
                }
                else
                {
                    GameManager.Instance.GameOver();
                }

            }
        }
        if (other.CompareTag("Explode"))
        {
            
            Explode();
        }    
    }

}
