/*
 * Runs one timed mission. Start reads the mission argument to set the time limit, which enemies
 * and soldiers appear and where rhino starts. Update then counts the timer down, turns
 * levelDecsion into the win or lose screens and saves the score through MarkLevelCompleted.
 * UpdatePower and UpdateTarget are the public ways to lower power and targets, and Update reads
 * both of them each frame. The target count also switches to the cutscene camera through the
 * joystick coroutines, with isBusy alternating between them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Missions : MonoBehaviour
{
	[HideInInspector]
	public int n;
	public GameObject ragdoll;
	/// <summary>
	/// power starts at 101, and UpdatePower changes the bar only at exact values 11 apart (90, 79,
	/// … 2), so each cut has to land exactly on them.
	/// </summary>
	public int value = 1, totalpower, power = 101;
	public GameObject[] setpower;
	public Canvas[] Canvases;
	public GameObject[] enemy;
	public int speed;
	public GameObject[] arowLoc;
	public GameObject german, german1;


	public bool isBusy;
	public Text scoretext;
	public GameObject[] targettext;
	public float dist;
	public GUIText timerText;
	private float timeRemaining;
	public float totalTime;
	private float timeConsumed;
	/// <summary>
	/// targets counts down as targets are cleared, and totaltargets keeps the starting count.
	/// </summary>
	public int targets, l, totaltargets;
	[HideInInspector]
	public int scorePoints;
	public int prevScore, levelScore;
	/// <summary>
	/// The shown code uses -1 for undecided, 0 for lost, 1 for won, and 3 or 4 for a win in M5 or
	/// M10.
	/// </summary>
	public int levelDecsion;
	private bool completed;
	public Transform rhino;
	[HideInInspector]
	public bool joystickEnable = true;
	public GameObject joysticks;


	private int contactCount = 0;
	/// <summary>
	/// ragdollCount limits the spawned ragdoll to one.
	/// </summary>
	private int ragdollCount = 0, lvl3 = 0, lvl4 = 0, lvl5 = 0, lvl6 = 0, lvl7 = 0, lvl8 = 0, lvl9 = 0;
	private int lvl10 = 0, lvl11 = 0, lvl12 = 0, lvl13 = 0, lvl14 = 0, lvl15 = 0, lvl16 = 0, lvl17 = 0;
	private int lvl18 = 0, lvl19 = 0, lvl20 = 0;
	public GameObject blodParticles;
	public GameObject[] soliders;
	public Camera cam2;
	public Camera cam;

	void Start()
	{
		
		cam2.enabled = false;
		value = 1;
		// PlayerPrefs.GetInt returns 0 when no TotalScore has been saved yet.
		prevScore = PlayerPrefs.GetInt("TotalScore");
		scoretext.text = prevScore.ToString();
		joystickEnable = true;
		totalpower = power;
		totaltargets = targets;
		levelDecsion = -1;
		SetTimerText();
		settargets();
		// Arrays are indexed with fixed counts: at least 11 soliders, 20 enemy, 10 setpower, 9
		// Canvases and 4 targettext entries.
		l = 0;
		while (l < 11)
		{

			soliders[l].SetActive(false);
			l++;
		}

		joysticks.SetActive(true);
		for (int i = 0; i < 4; i++)
		{
			targettext[i].SetActive(true);
		}
		for (int i = 0; i < 20; i++)
		{
			enemy[i].SetActive(false);
		}
		for (int i = 0; i < 10; i++)
		{
			setpower[i].SetActive(false);
		}
		setpower[0].SetActive(true);
		for (int i = 0; i < 9; i++)
		{
			Canvases[i].enabled = false;

		}
		// Canvases[3] is the only canvas left on at the start.
		Canvases[3].enabled = true;
		// Each argument picks a layout, and M6 to M10 repeat M1 to M5. With any other argument
		// timeRemaining stays 0, so unless targets is 0, Update's timeout check sets the lose
		// outcome on the first frame.
		if (MadLevelManager.MadLevel.arguments == "M1")
		{
			timeRemaining = 200;
			enemy[1].SetActive(true);
			enemy[2].SetActive(true);
			enemy[3].SetActive(true);
			enemy[0].SetActive(true);
			soliders[0].SetActive(true);

		}
		if (MadLevelManager.MadLevel.arguments == "M2")
		{
			timeRemaining = 200;
			rhino.transform.position = arowLoc[0].transform.position;
			enemy[4].SetActive(true);
			enemy[5].SetActive(true);
			enemy[6].SetActive(true);
			enemy[7].SetActive(true);
			soliders[1].SetActive(true);
			soliders[2].SetActive(true);



		}
		if (MadLevelManager.MadLevel.arguments == "M3")
		{
			timeRemaining = 200;
			rhino.transform.position = arowLoc[1].transform.position;
			enemy[8].SetActive(true);
			enemy[9].SetActive(true);
			enemy[10].SetActive(true);
			enemy[11].SetActive(true);
			soliders[3].SetActive(true);
			soliders[4].SetActive(true);


		}
		if (MadLevelManager.MadLevel.arguments == "M4")
		{

			timeRemaining = 200;
			rhino.transform.position = arowLoc[2].transform.position;
			enemy[12].SetActive(true);
			enemy[13].SetActive(true);
			enemy[14].SetActive(true);
			enemy[15].SetActive(true);
			soliders[5].SetActive(true);
			soliders[6].SetActive(true);


		}
		if (MadLevelManager.MadLevel.arguments == "M5")
		{

			timeRemaining = 200;
			rhino.transform.position = arowLoc[3].transform.position;
			enemy[16].SetActive(true);
			enemy[17].SetActive(true);
			enemy[18].SetActive(true);
			enemy[19].SetActive(true);
			// This layout turns on soldiers 8 and 9, not 7.
			soliders[8].SetActive(true);
			soliders[9].SetActive(true);

		}
		if (MadLevelManager.MadLevel.arguments == "M6")
		{

			timeRemaining = 200;
			enemy[1].SetActive(true);
			enemy[2].SetActive(true);
			enemy[3].SetActive(true);
			enemy[0].SetActive(true);
			soliders[0].SetActive(true);

		}
		if (MadLevelManager.MadLevel.arguments == "M7")
		{

			timeRemaining = 200;
			rhino.transform.position = arowLoc[0].transform.position;
			enemy[4].SetActive(true);
			enemy[5].SetActive(true);
			enemy[6].SetActive(true);
			enemy[7].SetActive(true);
			soliders[1].SetActive(true);
			soliders[2].SetActive(true);

		}
		if (MadLevelManager.MadLevel.arguments == "M8")
		{

			timeRemaining = 200;
			rhino.transform.position = arowLoc[1].transform.position;
			enemy[8].SetActive(true);
			enemy[9].SetActive(true);
			enemy[10].SetActive(true);
			enemy[11].SetActive(true);
			soliders[3].SetActive(true);
			soliders[4].SetActive(true);

		}
		if (MadLevelManager.MadLevel.arguments == "M9")
		{

			timeRemaining = 200;
			rhino.transform.position = arowLoc[2].transform.position;
			enemy[12].SetActive(true);
			enemy[13].SetActive(true);
			enemy[14].SetActive(true);
			enemy[15].SetActive(true);
			soliders[5].SetActive(true);
			soliders[6].SetActive(true);


		}
		if (MadLevelManager.MadLevel.arguments == "M10")
		{

			timeRemaining = 200;
			rhino.transform.position = arowLoc[3].transform.position;
			enemy[16].SetActive(true);
			enemy[17].SetActive(true);
			enemy[18].SetActive(true);
			enemy[19].SetActive(true);
			soliders[8].SetActive(true);
			soliders[9].SetActive(true);

		}
		if (MadLevelManager.MadLevel.arguments == "M11")
		{
			// M11 gets 300 seconds and ten enemies, enables no soldiers and leaves rhino where it
			// is.
			timeRemaining = 300;

			enemy[1].SetActive(true);
			enemy[2].SetActive(true);
			enemy[3].SetActive(true);
			enemy[4].SetActive(true);
			enemy[5].SetActive(true);
			enemy[6].SetActive(true);
			enemy[7].SetActive(true);
			enemy[8].SetActive(true);
			enemy[9].SetActive(true);
			enemy[10].SetActive(true);

		}
		// totalTime is read after the branches so that it holds the limit the chosen mission set.
		totalTime = timeRemaining;

	}

	public void settargets()
	{
	}

	public void Setscore()
	{	
		scoretext.text = prevScore.ToString();
	}

	public void SetTimerText()
	{
		// "f0" rounds to whole seconds, so 12.6 shows as 13.
		timerText.text = "Time Left : " + timeRemaining.ToString("f0");
	}

	void MarkLevelCompleted()
	{
		MadLevelManager.MadLevelProfile.SetCompleted(MadLevelManager.MadLevel.currentLevelName, true);
		// Saves the running score so that the next Start reads it back as prevScore.
		PlayerPrefs.SetInt("TotalScore", scorePoints);
		completed = true;



	}

	/// <summary>
	/// Hands the view to cam2 and hides the joysticks for 3.4 seconds while jumpAttack plays at 0.9
	/// speed, then sets isBusy to true. Because isBusy changes only at the end, Update starts this
	/// coroutine again on each frame of the wait.
	/// </summary>
	IEnumerator joystick()
	{
		cam.enabled = false;
		cam2.enabled = true;
		joystickEnable = false;
		joysticks.SetActive(false);
		german.GetComponent<Animation>().Play("jumpAttack");
		german.animation["jumpAttack"].speed = 0.9f;
		
		yield return new WaitForSeconds(3.4f);
		cam.enabled = true;
		cam2.enabled = false;
		joysticks.SetActive(true);
		joystickEnable = true;
		isBusy = true;
	}
	/// <summary>
	/// Same cutscene as joystick, but it sets isBusy back to false at the end, which lets the next
	/// odd target count play it again.
	/// </summary>
	IEnumerator joystickr()
	{
		cam.enabled = false;
		cam2.enabled = true;
		joystickEnable = false;
		joysticks.SetActive(false);
		german.GetComponent<Animation>().Play("jumpAttack");
		german.animation["jumpAttack"].speed = 0.9f;
		
		yield return new WaitForSeconds(3.4f);
		joysticks.SetActive(true);
		cam2.enabled = false;
		cam.enabled = true;
		joystickEnable = true;
		isBusy = false;
	}
	IEnumerator Destry()
	{
		yield return new WaitForSeconds(3);
		value = value + 1;
	}
	
	IEnumerator death()
	{	
		rhino.GetComponent<Animation>().Play("death");
		rhino.animation["death"].speed = 1f;
		yield return new WaitForSeconds(2);
		n = 0;
	}
	/// <summary>
	/// After 4 seconds it shows Canvases[0] and stops game time with timeScale 0.
	/// </summary>
	IEnumerator ShowWinScreen()
	{
		yield return new WaitForSeconds(4);
		Canvases[0].enabled = true;
		Time.timeScale = 0;
	}
	
	/// <summary>
	/// Cong1Seconds and Cong2Seconds both show Canvases[4], which is the win screen for M5 and M10.
	/// </summary>
	IEnumerator Cong1Seconds()
	{
		yield return new WaitForSeconds(4);
		Canvases[4].enabled = true;
		Time.timeScale = 0;
	}
	IEnumerator Cong2Seconds()
	{
		yield return new WaitForSeconds(4);
		Canvases[4].enabled = true;
		Time.timeScale = 0;
	}
	/// <summary>
	/// Resetting contactCount lets the next layer-9 hit score again.
	/// </summary>
	IEnumerator HideContactPopup()
	{
		yield return new WaitForSeconds(2.5f);
		contactCount = 0;
		Canvases[6].enabled = false;
	}
	IEnumerator health()
	{
		yield return new WaitForSeconds(2.5f);
		Canvases[5].enabled = false;
	}
	IEnumerator score()
	{
		yield return new WaitForSeconds(2.5f);
		Canvases[6].enabled = false;
	}
	IEnumerator forest()
	{
		yield return new WaitForSeconds(2.5f);
		Canvases[7].enabled = false;
		
	}
	/// <summary>
	/// This sets timeScale to 1, not 0, so the game keeps running behind the lose canvas.
	/// </summary>
	IEnumerator ShowLoseScreen()
	{
		yield return new WaitForSeconds(3);
		joysticks.SetActive(false);
		Canvases[1].enabled = true;
		Time.timeScale = 1;
		
	}
	
	/// <summary>
	/// Example: 101 minus 11 gives 90, which swaps bar segment 0 for 1. From 24 down, Canvases[5]
	/// also flashes for 2.5 seconds through health. A value between the steps changes nothing here.
	/// Update handles power below 1.
	/// </summary>
	public void UpdatePower(int pow)
	{

		power = power - pow;
		
		if (power == 90)
		{
			setpower[0].SetActive(false);
			setpower[1].SetActive(true);
		}
		if (power == 79)
		{
			setpower[1].SetActive(false);
			setpower[2].SetActive(true);
		}
		if (power == 68)
		{
			setpower[2].SetActive(false);
			setpower[3].SetActive(true);
		}
		if (power == 57)
		{
			setpower[3].SetActive(false);
			setpower[4].SetActive(true);
		}
		if (power == 46)
		{
			setpower[4].SetActive(false);
			setpower[5].SetActive(true);
		}
		if (power == 35)
		{
			setpower[5].SetActive(false);
			setpower[6].SetActive(true);
		}
		if (power == 24)
		{
			Canvases[5].enabled = true;
			StartCoroutine(health());
			setpower[6].SetActive(false);
			setpower[7].SetActive(true);
		}
		if (power == 13)
		{
			Canvases[5].enabled = true;
			StartCoroutine(health());
			setpower[7].SetActive(false);
			setpower[8].SetActive(true);
		}
		if (power == 2)
		{
			Canvases[5].enabled = true;
			StartCoroutine(health());
			setpower[8].SetActive(false);
			setpower[9].SetActive(true);
		}

	}
	
	/// <summary>
	/// Each exact count from 3 down to 0 adds 50 and hides the first 4 minus targets labels. For
	/// example, 4 minus 1 gives 3 and hides label 0. A drop from 4 to 2 scores 50 only once.
	/// </summary>
	public void UpdateTarget(int targt)
	{
		targets = targets - targt;
		if (targets == 3)
		{
			UpdateScr(50);
			Canvases[6].enabled = true;
			StartCoroutine(score());
			targettext[0].SetActive(false);
		}
		if (targets == 2)
		{
			UpdateScr(50);
			Canvases[6].enabled = true;
			StartCoroutine(score());
			targettext[0].SetActive(false);
			targettext[1].SetActive(false);
		}
		if (targets == 1)
		{
			UpdateScr(50);
			Canvases[6].enabled = true;
			StartCoroutine(score());
			targettext[0].SetActive(false);
			targettext[1].SetActive(false);
			targettext[2].SetActive(false);
		}
		if (targets == 0)
		{
			UpdateScr(50);
			Canvases[6].enabled = true;
			StartCoroutine(score());
			targettext[0].SetActive(false);
			targettext[1].SetActive(false);
			targettext[2].SetActive(false);
			targettext[3].SetActive(false);
		}
	}
	public void UpdateScr(int scr)
	{
		// prevScore is the running total, and scorePoints copies it for saving.
		prevScore = prevScore + scr;
		scorePoints = prevScore;
		scoretext.text = scorePoints.ToString();
	}

	void Update()
	{
		
		
		// Setscore rewrites the text from prevScore on every frame.
		Setscore();
		settargets();
		
		if (n == 1)
		{
			
			StartCoroutine(death());
		}
		
		
		// The ragdollCount guard spawns the ragdoll only once, even though this check passes on
		// every frame while power stays below 1.
		if (power < 1)
		{
			levelDecsion = 0;
			german1.SetActive(false);
			if (ragdollCount == 0)
			{
				Instantiate(ragdoll, german.transform.position, german.transform.rotation);
				ragdollCount = ragdollCount + 1;
			}
		}
		
		
		// While a decision holds, each frame starts another delayed screen coroutine, and a win
		// calls MarkLevelCompleted again on every frame.
		if (levelDecsion == 1)
		{
			Canvases[0].GetComponent<Canvas>();
			StartCoroutine(ShowWinScreen());
			MarkLevelCompleted();
		}
		if (levelDecsion == 3)
		{
			Canvases[4].GetComponent<Canvas>();
			StartCoroutine(Cong1Seconds());
			MarkLevelCompleted();
		}
		if (levelDecsion == 4)
		{
			Canvases[4].GetComponent<Canvas>();
			StartCoroutine(Cong2Seconds());
			MarkLevelCompleted();
		}
		
		if (levelDecsion == 0)
		{
			Canvases[1].GetComponent<Canvas>();
			StartCoroutine(ShowLoseScreen());

		}
		// The timer can go below 0 by at most one frame's deltaTime before it stops.
		if (timeRemaining > 0)
		{
			
			timeRemaining -= Time.deltaTime;
			
			SetTimerText();
		}
		
		
		timeConsumed = totalTime - timeRemaining;
		// Canvases[2] is the warning shown only while 10 to 15 seconds are left.
		if (timeRemaining < 15 && timeRemaining > 10)
		{
			Canvases[2].enabled = true;
		}
		else if (timeRemaining <= 10)
		{
			Canvases[2].enabled = false;
		}
		// Time running out with targets left sets the lose outcome, and the target checks below
		// leave a lost mission lost.
		if (timeRemaining <= 0 && targets != 0)
		{
			levelDecsion = 0;
		}
		// Every win branch needs levelDecsion other than 0, so a lost mission cannot turn into a
		// win. M5 and M10 use codes 3 and 4 instead of 1.
		if (targets == 0&& levelDecsion != 0 && MadLevelManager.MadLevel.arguments != "M5" && MadLevelManager.MadLevel.arguments != "M10")
		{
			levelDecsion = 1;
			MarkLevelCompleted();
		}
		else if (MadLevelManager.MadLevel.arguments == "M5"&& targets == 0 && levelDecsion != 0)
		{
			levelDecsion = 3;
		}
		else if (MadLevelManager.MadLevel.arguments == "M10"&& targets == 0 && levelDecsion != 0)
		{
			levelDecsion = 4;
		}
		// Counts 3 and 1 start joystick while idle, and counts 2 and 0 start joystickr while busy,
		// so each cleared target plays the cutscene once.
		if (targets == 3 && !isBusy)
		{
			StartCoroutine(joystick());
		}
		if(targets == 2 && isBusy)
		{
			StartCoroutine(joystickr());
		}
		if (targets == 1&& !isBusy)
		{
			StartCoroutine(joystick());
		}
		if (targets == 0&& isBusy)
		{
			StartCoroutine(joystickr());
		}
		
	}
	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		// Hits are counted in contactCount, and only the first contact (contactCount == 1) triggers
		// the attack. HideContactPopup sets contactCount back to 0 after 2.5 seconds.
		if (hit.gameObject.layer == 9)
		{
			contactCount = contactCount + 1;

			if (contactCount == 1)
			{
				german.GetComponent<Animation>().Play("Lion_Attack_Loop");
				// Adds 50 directly instead of through UpdateScr, with the same effect on
				// prevScore, scorePoints and, on the next frame, the score text.
				prevScore = prevScore + 50;
				scorePoints = prevScore;
				Canvases[6].enabled = true;
				StartCoroutine(HideContactPopup());
				Debug.Log(contactCount);
			}
		}
	}
}
