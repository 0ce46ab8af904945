/*
 * Tracks a retire level from 1 to 3, saved in PlayerPrefs, which unlocks extra sensor objects in
 * the interface and picks larger network layer sizes. Retire raises the level once enough game
 * levels are unlocked. It then asks the parent GameManager and its child controllers to reset the
 * run. RetireMessage shows a confirmation text chosen by the same level and unlock count.
 */
using UnityEngine;
using UnityEngine.UI;

public class RetireController : MonoBehaviour {

	/// <summary>
	/// Layer sizes by retire level: inputs grow from 3 to 5 to 7 while the output layer keeps 2
	/// neurons.
	/// </summary>
	private int[] brain1 = {3,6,3,2};
	private int[] brain2 = {5,10,5,2};
	private int[] brain3 = {7,21,14,7,2};

	private int retireLevel;
	public GameObject Lock1;
	public GameObject Lock2;
	public GameObject Sensor21;
	public GameObject Sensor22;
	public GameObject Sensor31;
	public GameObject Sensor32;

	public GameObject[] lockLevels1;
	public GameObject[] lockLevels2;

	public GameObject MesagePanel;
	public Text MessageTextDisplay;

	// Use this for initialization
	void Start () {
		// Defaults to 1 when nothing has been saved.
		retireLevel = PlayerPrefs.GetInt("retireLevel", 1);
		MesagePanel.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
		// Every frame first restores the fully locked look and then removes the locks for the
		// current level, so the display follows retireLevel without tracking earlier state.
		Lock1.SetActive (true);
		Lock2.SetActive (true);

		Sensor21.SetActive (false);
		Sensor22.SetActive (false);
		Sensor31.SetActive (false);
		Sensor32.SetActive (false);
		// lockLevels1 and lockLevels2 must each hold at least three objects.
		for (int i = 0; i < 3; i++) {
			lockLevels1 [i].SetActive (true);
			lockLevels2 [i].SetActive (true);
		}

		// Uses >= so that level 3 also unlocks the level 2 items.
		if (retireLevel >= 2) {
			Lock1.SetActive (false);
			Sensor21.SetActive (true);
			Sensor22.SetActive (true);
			for (int i = 0; i < 3; i++) {
				lockLevels1 [i].SetActive (false);
			}
		}

		if (retireLevel == 3) {
			Lock2.SetActive (false);
			Sensor31.SetActive (true);
			Sensor32.SetActive (true);
			for (int i = 0; i < 3; i++) {
				lockLevels2 [i].SetActive (false);
			}
		}
	}

	public int GetRetireLevel()
	{
		return retireLevel;
	}

	public int[] GetBrain()
	{
		// Any level other than 1 or 2 gets brain3. The stored array itself is returned, so a
		// caller that edits it changes later results.
		if (retireLevel == 1)
			return brain1;
		else if (retireLevel == 2) {
			return brain2;
		} else {
			return brain3;
		}
	}

	public void Retire()
	{
		// Level 1 advances with at least 3 unlocked levels and level 2 with at least 6; level 3
		// never advances.
		if (retireLevel == 1 && GetComponentInParent<GameManager> ().levelsUnocked >= 3)
        {                                                             
			retireLevel++;
			PlayerPrefs.SetInt("retireLevel", retireLevel);
        }else
            if (retireLevel == 2 && GetComponentInParent<GameManager>().levelsUnocked >= 6)
            {
                retireLevel++;
                PlayerPrefs.SetInt("retireLevel", retireLevel);
            }

		// The reset runs whether or not the level went up, and it runs after the new level has
		// been saved.
		GetComponentInParent<GameManager> ().DestroyAll ();
		GetComponentInParent<GameManager> ().GetComponentInChildren<SkillsManager> ().ResetSkills ();
		GetComponentInParent<GameManager> ().Retire ();
		GetComponentInParent<GameManager> ().GetComponentInChildren<MoneyController> ().Retire ();
	}

	public void RetireMessage()
	{
		MesagePanel.SetActive (true);
		if (retireLevel == 1) {
			// Matches Retire, which grants the bonus from 3 unlocked levels on.
			if (GetComponentInParent<GameManager>().levelsUnocked >= 3)
			{
				MessageTextDisplay.text = "CONGRATULATIONS!!\n\n"+
											"You have mastered level 3!\n\n" +
											"Now you can retire to get a bonus of x2, " +
											"your bikes will have 2 additional sensors that will help them to see the road better and also their brains will be improved slightly!\n\n" +
											"But still you will lose all your money, skill points, and the brains will be reset.";
			}else
			{
				MessageTextDisplay.text = "If you retire now, you will lose all your money, skills points and the bikes will lose everything they learned.\n\n" +
											"If you wait to retire until completing level 3, you will get a money bonus, unlock two new sensors and improve the intelligence of the bikes.\n\n" +
											"Retiring before getting bonuses can only be useful to avoid blockages if your bikes have become \"too dumb\".";
			}
		}
		else if (retireLevel == 2)
		{
			// Same threshold of 6 that Retire uses for level 2.
			if (GetComponentInParent<GameManager>().levelsUnocked >= 6)
			{
				MessageTextDisplay.text = "CONGRATULATIONS!!\n\n"+
											"You have mastered level 6!\n\n" +
											"Now you can retire to get another bonus of x2 (cumulative to the previous one), " +
											"your bikes will have another 2 new sensors and their brains will be improved a lot!\n\n" +
											"But still you will lose all your money, skill points, and the brains will be reset.";
			}else
			{
				MessageTextDisplay.text = "If you retire now, you will lose all your money, skills points and the bikes will lose everything they learned.\n\n" +
											"If you wait to retire until completing level 6, you will get a money bonus, unlock two new sensors and improve the intelligence of the bikes.\n\n" +
											"Retiring before getting bonuses can only be useful to avoid blockages if your bikes have become \"too dumb\".";
			}
		}else
		{
			// Level 3, or any other value, has no further bonus to describe.
			MessageTextDisplay.text = "If you retire now, you will lose all your money, skills points and the bikes will lose everything they learned.\n\n" +
										"You can't get more bonuses\n\n" +
										"Retiring now can only be useful to avoid blockages if your bikes have become \"too dumb\".";
		}
	}

	public void CancelMessage()
	{
		MesagePanel.SetActive (false);
	}
}
