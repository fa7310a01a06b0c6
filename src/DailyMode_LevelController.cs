/*
 * Holds a daily mode level's scene references: respawn point, spawned car, result window and
 * explosion prefab. The mode scripts call ViewWindowResult to show the result with a progress
 * value.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DailyMode_LevelController : MonoBehaviour
{
    public static DailyMode_LevelController instance;
    public Transform tr_Respawn;
    public GameObject car;
    public Transform checkpoint;
    public UI_DailyModeResult windowResult;
    public GameObject bangPrefab;

    private void Awake()
    {
        if (instance != null && instance != this)
            Destroy(instance.gameObject);

        instance = this;
    }

    void Start()
    {
 
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SpawnCar(GameObject carPrefab)
    {
        // The car spawns at the respawn transform, and the new instance is stored in car.
        car = Instantiate(carPrefab, tr_Respawn.position, tr_Respawn.rotation);
    }

    public void ViewWindowResult(int progress)
    {
        windowResult.gameObject.SetActive(true);
        // The window is activated before Setup receives the progress.
        windowResult.Setup(progress);
    }

}
