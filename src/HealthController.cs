using UnityEngine;

public class HealthController : MonoBehaviour {

    public static HealthController instance;

    public float hp;
    /// <summary>
    /// When a location is active, hpMax is replaced by the location's quest_ValMax.
    /// </summary>
    public float hpMax = 1000;

    public bool isCan;

    bool isPush;

    void Start () {
        instance = this;

        hp = hpMax;

        // Copies under an object named "Push" ignore hits and UI updates.
        if (transform.parent != null && transform.parent.gameObject.name == "Push")
        {
            isPush = true;
        }

        if (isCan)
        {
            Invoke("Init", 1);
        }
    }

    void Init()
    {
        if (isPush) return;

        UI_Controller.instance.go_hp.gameObject.SetActive(true);
        UI_Controller.instance.img_hp.fillAmount = hp / hpMax;

        LevelController.instance.hpObj = this;

        if (LocationsController.instance && LocationsController.instance.locationCurr != null)
        {
            // hp keeps its share of the maximum, so a full load stays full.
            hp *= LocationsController.instance.locationCurr.locationData.quest_ValMax / hpMax;
            hpMax = LocationsController.instance.locationCurr.locationData.quest_ValMax;
        }
    }
	
	void Update () {
	
	}

    void OnCollisionEnter(Collision collision)
    {
        if (isPush) return;

        if (!isCan) return;

        // Damage is the impact speed times quest_Koef. For example, 10 m/s with a koef of 5
        // removes 50 hp. hp is not clamped, so it can go below zero.
        hp -= collision.relativeVelocity.magnitude * LocationsController.instance.locationCurr.locationData.quest_Koef;

        UI_Controller.instance.img_hp.fillAmount = hp / hpMax;
    }

    public void Setup()
    {
        if (isPush) return;

        isCan = true;

        hpMax = LocationsController.instance.locationCurr.locationData.quest_ValMax;
        hp = hpMax;

        // Init runs after the reset, so the bar it draws is full.
        Init();
    }

    /// <summary>
    /// The quest is done only if the object still has hp left.
    /// </summary>
    public void Finish()
    {
        if (hp > 0)
            LevelController.instance.isFinishQuest = true;
    }
}
