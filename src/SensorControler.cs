/*
 * Keeps one adjustable angle per sensor, saved in PlayerPrefs, and shows it as text plus a pair of
 * mirrored images. Start loads the angles, and UpSensor and DownSensor change them in steps of 5.
 */
using UnityEngine;
using UnityEngine.UI;

public class SensorControler : MonoBehaviour {

    public Text[] sensorTextDisplay;
    public GameObject[] sensorLImageDisplay;
    public GameObject[] sensorRImageDisplay;

    private int[] sensorAngle;

	void Start () {
        sensorAngle = new int[sensorTextDisplay.Length];
        for(int i = 0;  i < sensorTextDisplay.Length; i++){
            // Defaults to 30*(i+1): 30, 60, 90 and so on. The L and R image arrays need at least
            // as many entries as the text array.
            sensorAngle[i] = PlayerPrefs.GetInt("sensorAngle" + i, 30 * (1 + i));
            sensorTextDisplay[i].text = "" + sensorAngle[i];
            sensorLImageDisplay[i].transform.rotation = Quaternion.Euler(0f, 0f, sensorAngle[i]);
            sensorRImageDisplay[i].transform.rotation = Quaternion.Euler(0f, 0f, -sensorAngle[i]);
        }
	}
	
	void Update () {
	
	}

    void UpdateSensors()
    {
		for(int i = 0;  i < sensorTextDisplay.Length; i++){
            sensorTextDisplay[i].text = "" + sensorAngle[i];
		    sensorLImageDisplay[i].transform.rotation = Quaternion.Euler(0f, 0f, sensorAngle[i]);
			sensorRImageDisplay[i].transform.rotation = Quaternion.Euler(0f, 0f, -sensorAngle[i]);
        }
    }

    public void UpSensor(int sensor)
    {
        // Sensor n stays within 30*n to 30*(n+1), so sensor 1 ranges from 30 to 60 and starts at
        // its maximum.
        if (sensorAngle[sensor] < (30 * (sensor + 1)))
        {
            sensorAngle[sensor] += 5;
            PlayerPrefs.SetInt("sensorAngle" + sensor, sensorAngle[sensor]);
            UpdateSensors();
        }
    }

    public void DownSensor(int sensor)
    {
        if (sensorAngle[sensor] > (30 * sensor))
        {
            sensorAngle[sensor] -= 5;
            PlayerPrefs.SetInt("sensorAngle" + sensor, sensorAngle[sensor]);
            UpdateSensors();
        }
    }

    public int GetSensorAngle(int sensor)
    {
        return sensorAngle[sensor];
    }
}
