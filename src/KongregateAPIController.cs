/*
 * Keeps one persistent instance across scene loads, destroying later duplicates, renames its
 * object, then calls the native KAPIInit entry point linked into the build.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class KongregateAPIController : MonoBehaviour {

	[DllImport ("__Internal", EntryPoint="KAPIInit")]
	private static extern void KAPIInit();

	private static KongregateAPIController instance;

	public void Start()
	{
		if (instance == null){
			instance = this;
		}
		else if (instance != this){
			Destroy (gameObject);
			return;
		}
		DontDestroyOnLoad (gameObject);
		gameObject.name = "KongregateAPI";

		KAPIInit ();
	}

}
