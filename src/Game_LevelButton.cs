/*
 * Level-select button. It takes its 1-based level number from the digits in its object name, hides
 * its lock when progress allows, and on press sets GameManager.CurrentLevel and starts a replay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class Game_LevelButton : MonoBehaviour {

	int Num;

	// Use this for initialization
	void Awake () {

	}
	void OnEnable () {
			
		// Splitting on non-digit runs keeps the digit groups, and the last one parsed wins: "Level
		// 3" gives Num 3, which is level index 2.
		string[] numbers = Regex.Split(transform.name, @"\D+");
		foreach (string value in numbers)
		{
			if (value != "")
				int.TryParse(value, out Num);
		}
		// An absent key reads as 0, so button 1 (index 0) is always open.
		if(Num-1 <=PlayerPrefs.GetInt("Game_LevelsUnlocked")){
			transform.Find ("LevelLock").gameObject.SetActive (false);
		}
	}

	public void LevelButtonPressed(){
		// The check is repeated on press, so a locked button does nothing.
		if(Num-1 <=PlayerPrefs.GetInt("Game_LevelsUnlocked")){
			GameManager.Instance.CurrentLevel = Num-1;
			GameManager.Instance.ReplayLevel ();
			SoundManager.Instance.ClickSound ();
		}
	}
}
