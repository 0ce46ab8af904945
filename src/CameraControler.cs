/*
 * Switches between fixed per-level cameras and a follow camera that tracks the leading car. On
 * start the follow camera is placed over the current level's spawn point and its offset from that
 * point is stored; then the level camera is shown. Each late update eases the follow camera toward
 * the lead car plus that offset. GameManager sets the lead car through setFirstCart and re-centres
 * the follow camera on the spawn point between waves.
 */
using UnityEngine;

public class CameraControler : MonoBehaviour
{
    public Camera[] mainCamera;
    public Camera firstCamera;
    public GameObject[] SpawnPoint;
    public float smoothTime = 0.3f;
    private Vector3 velocity = Vector3.zero;

    private Vector3 offset;

    public GameObject firstCart;
    private int level;

    // Start is called before the first frame update
    void Start()
    {
        level = GetComponentInParent<GameManager>().getLevel();
        FirstCameraUpdate();
        // This is measured after FirstCameraUpdate, so the offset is only (0, 0, -10 minus the
        // spawn point's z), and the follow camera keeps that depth while centred on the car.
        offset = firstCamera.transform.position - SpawnPoint[level].transform.position;
        ShowMainCamera();
    }

    void LateUpdate()
    {
        level = GetComponentInParent<GameManager>().getLevel();
        if (firstCart != null)
        {
            firstCamera.transform.position = Vector3.SmoothDamp(firstCamera.transform.position, firstCart.transform.position + offset, ref velocity, smoothTime);
        }
    }

    public void setFirstCart(GameObject newFirstCar)
    {
        firstCart = newFirstCar;
    }

    public void FirstCameraUpdate()
    {
        firstCamera.transform.position = new Vector3(SpawnPoint[level].transform.position.x,
                                                     SpawnPoint[level].transform.position.y,
                                                     -10);
    }

    public void ShowMainCamera()
    {
        firstCamera.enabled = false;
        for (int j = 0; j < mainCamera.Length; j++)
        {
            mainCamera[j].enabled = false;
        }
        // The level index must be within mainCamera, since it picks the one camera left enabled.
        mainCamera[level].enabled = true;
    }
    public void ShowMainCamera(int lvl)
    {
        firstCamera.enabled = false;
        for (int j = 0; j < mainCamera.Length; j++)
        {
            mainCamera[j].enabled = false;
        }
        mainCamera[lvl].enabled = true;
    }

    public void ShowFirstCamera()
    {
        firstCamera.enabled = true;
        for (int j = 0; j < mainCamera.Length; j++)
        {
            mainCamera[j].enabled = false;
        }
    }
}
