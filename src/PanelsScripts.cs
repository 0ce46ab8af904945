using UnityEngine;

public class PanelsScripts : MonoBehaviour {

	public GameObject[] Panels;
	// Use this for initialization
	void Start () {
		SetPanel (0);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Hides every panel and then shows only index j, so exactly one panel stays active; j must be
	/// a valid index into Panels.
	/// </summary>
	public void SetPanel(int j)
	{
		for (int i = 0; i < Panels.Length; i++)
		{
			Panels[i].SetActive(false);
		}
		Panels [j].SetActive (true);
	}
}
