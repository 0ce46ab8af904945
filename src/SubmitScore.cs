/*
 * Declares a statically linked native function that takes a stat name and an integer value.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class SubmitScore : MonoBehaviour {

    [DllImport("__Internal")]
    static extern void SubmitKongStat(string StatName, int StatValue);
    
}
