/*
 * After 3 seconds it fades the screen to opaque, waits for the fade to finish, then loads the
 * scene at build index 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class MoveToGameScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StartCoroutine (go());
	}
	IEnumerator go(){
		yield return new WaitForSeconds(3f);
		ScreenFader Sf = FindObjectOfType<ScreenFader> ();

		Sf.StartFadeIn ();

		while (!Sf.FadingInDone) {
			yield return null;
		}
		SceneManager.LoadScene (1);

	}
}
