/*
 * Obstacle for the daily modes that can sway on each axis and ends the run when the player's car
 * hits it. The first hit by an object whose root is tagged Player finishes the mode as a crash,
 * empties the car's fuel and spawns the bang effect. Objects set to break on collision spawn the
 * effect and destroy themselves on any hit.
 */
using UnityEngine;

public class CrashObj : MonoBehaviour
{
    private bool isCollide;

    public bool isDestroyOnCollide;

    private Vector3 startPos;

    public Vector3 pingPongVal = Vector3.zero;
    public float pingPongSpeed = 1;

    void Start()
    {
        startPos = transform.position;
    }

    void Update()
    {
        if (pingPongVal != Vector3.zero)
        {
            // Each axis moves from 0 to its pingPongVal and back at a shared speed; with (0, 2, 0)
            // and speed 1, Y rises 2 units over 2 seconds and falls back, and zero axes stay
            // fixed.
            transform.position = startPos + new Vector3(Mathf.PingPong(Time.time * pingPongSpeed, pingPongVal.x), Mathf.PingPong(Time.time * pingPongSpeed, pingPongVal.y), Mathf.PingPong(Time.time * pingPongSpeed, pingPongVal.z));
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if (!isCollide && other.transform.root.tag == "Player")
        {
            isCollide = true;
            DailyModeController.instance.Finish(FinishType.Crash);
            RCC_CarControllerV3.instance.fuel = 0;
            Instantiate(DailyMode_LevelController.instance.bangPrefab, other.contacts[0].point, transform.rotation);
        }
        // On a player hit with this flag set, two bang effects spawn, one from each branch.
        if (isDestroyOnCollide)
        {
            Instantiate(DailyMode_LevelController.instance.bangPrefab, other.contacts[0].point, transform.rotation);
            Destroy(gameObject);
        }
    }
}
