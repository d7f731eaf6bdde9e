/*
 * Runs one level. Awake reads the level chosen in UIManager from levelsData, spawns the chosen
 * hero, sets the spawner's enemy limit and shows the starting time, then shows either the level
 * info or, on first play, the tutorial. The countdown runs only after StartTimer is called. Each
 * AddKill counts toward enemyNos, and reaching it calls OnGameWin a second later, while the timer
 * reaching zero calls OnGameLose. Winning unlocks the next level and pays cash through UIManager.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GamePlayController : MonoBehaviour {

    public int KillCount = 0;

    [System.Serializable]
    public class Level
    {
        public float time;
        public int enemyNos;
        public string levelDescription;
    }
    public Level[] levelsData;

    public EnemySpawner spawner;
    public Text timerLabel;
    private float time;
    public SkinnedMeshRenderer renderer;
    public GameObject[] superheroes;
    private static GamePlayController _controller;
    public GameObject TutorialWindow;
    public bool TutorialWorking = false;
    public Slider health;

    public static GamePlayController SharedInstance {
        get {
            return _controller;
        }
    }

	void Awake() {
        // The level's time gets 90 extra seconds: for a time of 60, the label starts at 150
        // seconds, shown as 02m:30s.
        time = levelsData[UIManager.SharedInstance.CurrentSelectedLevel].time + 90;
        Instantiate(superheroes[UIManager.SharedInstance.CurrentSelectedHero]);
        spawner.MaxObject = levelsData[UIManager.SharedInstance.CurrentSelectedLevel].enemyNos;

		if(_controller == null) {
			_controller = this;
		} else {
			DestroyImmediate(this.gameObject);
		}

        TimeSpan alarm = TimeSpan.FromSeconds(time);
        string answer = string.Format("{0:D2}m:{1:D2}s", alarm.Minutes, alarm.Seconds);
        timerLabel.text = answer;

        if (PlayerPrefs.GetInt("TutorialShown") == 1)
        {
            ShowLevelInfo();
        }
        else
        {
            TutorialWorking = true;
            // The flag is saved only when ShowTutorial runs three seconds later, so the tutorial
            // appears on first play only.
            Invoke("ShowTutorial",3);
        }
	}

	private void Start(){
		AudioManager.SharedInstance.PlayGamePlayBGSound ();
        UIManager.SharedInstance.levelDetailsText.text = "Hunt all " + levelsData[UIManager.SharedInstance.CurrentSelectedLevel].enemyNos + " Monsters and Rescue the City";
	}

	public void OnGameWin() {
        Debug.Log("Level Cleared! Perform level clear related work here...");
        // Only clearing the highest unlocked level raises UnlockedLevelNumber; replaying an
        // earlier level unlocks nothing.
        if (UIManager.SharedInstance.CurrentSelectedLevel == UIManager.SharedInstance.UnlockedLevelNumber)
        {
            UIManager.SharedInstance.UnlockedLevelNumber++;
        }
        // The reward is 100 per enemy, so a level with 5 enemies pays 500.
        UIManager.SharedInstance.PlayerCash += 100 * levelsData[UIManager.SharedInstance.CurrentSelectedLevel].enemyNos;

        UIManager.SharedInstance.ShowLevelClear();
		// Stopping by name works because StartTimer started the coroutine by the same string.
		StopCoroutine ("TimerControl");
	}

    public void OnGameLose()
    {
        Debug.Log("Level Failed! Perform level failed reated work here...");
        health.value = 0;

        UIManager.SharedInstance.ShowLevelFailed();
    }

	public void StartTimer() {
		StartCoroutine ("TimerControl");
	}

	public IEnumerator TimerControl() {
		while(true) {
            // One second is taken off before the label updates, so the first tick after StartTimer
            // already shows one second less.
            time--;
                TimeSpan alarm = TimeSpan.FromSeconds(time);
            string answer = string.Format("{0:D2}m:{1:D2}s", alarm.Minutes, alarm.Seconds);
            timerLabel.text = answer;
            if (time <= 0) {
				OnGameLose ();
				StopCoroutine ("TimerControl");
			}
			yield return new WaitForSeconds (1);
		}
	}
    public void AddKill()
    {
        KillCount++;
        if (KillCount >= levelsData[UIManager.SharedInstance.CurrentSelectedLevel].enemyNos)
        {
            Invoke("OnGameWin", 1);
        }
    }
    public void ShowLevelInfo()
    {
        UIManager.SharedInstance.ShowLevelInfo();
    }
    public void ShowTutorial()
    {
        PlayerPrefs.SetInt("TutorialShown", 1);
        TutorialWindow.SetActive(true);
    }
    public void SetTutorialBool(bool val)
    {
        TutorialWorking = val;
    }
}
