/*
 * Builds an endless road for the car from block prefabs and ends the run when the car gets far
 * enough from the respawn point. GenerateStart lays the first three blocks, and Update adds one
 * more whenever the car comes within 200 units of the last block's connectPoint. Each block is
 * placed at the previous block's connectPoint. currBlocks and countBlock are shared by SetBlock,
 * Update and Restart. Finish records a no-crash finish per scene and shows the end screen.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GenerateController : MonoBehaviour
{
    public static GenerateController instance;

    private void Awake()
    {
        instance = this;
    }

    public GameObject prefab_Fuel;

    public GenerateBlock prefabBlockStart, prefabBlockFinish;
    public GenerateBlock[] prefabsBlockRoad;
    [System.NonSerialized]
    public List<GenerateBlock> currBlocks = new List<GenerateBlock>();

    [System.NonSerialized]
    public int countBlock;
    [System.NonSerialized]
    public Vector3 startPos;

    void Start()
    {
        // The first block sits one unit below and 15 units behind the respawn point, so the car
        // starts on road.
        startPos = LevelController.instance.resp.transform.position;
        startPos.y--;
        startPos.x -= 15;
        // The first blocks are built 0.1 seconds after Start rather than inside it.
        Invoke("GenerateStart", 0.1f);
    }

    public void GenerateStart()
    {
        // Each pass increments countBlock after SetBlock, so countBlock is 0, 1 and 2 here: a
        // start block and then two road blocks, leaving countBlock at 3.
        for (int i = 0; i < 3; i++)
        {
            SetBlock(i);
            countBlock++;
        }
    }

    void SetBlock(int i)
    {
        int nBlock = Random.Range(0, prefabsBlockRoad.Length);
        GenerateBlock block=null;
        // The block type depends on countBlock, not on i: 0 gives the start block, 50 the finish
        // block, below 50 a random road block, and above 50 nothing.
        if (countBlock==0)
        {
            block = Instantiate(prefabBlockStart.gameObject).GetComponent<GenerateBlock>();
        }
        else
            if(countBlock==50)
        {
            block = Instantiate(prefabBlockFinish.gameObject).GetComponent<GenerateBlock>();
        }
        else
            if(countBlock<50)
        {
            block = Instantiate(prefabsBlockRoad[nBlock].gameObject).GetComponent<GenerateBlock>();
        }

        // When no block is made (countBlock above 50), SetBlock returns without touching the list
        // or any position.
        if (block)
        {
            currBlocks.Add(block);
        }
        else
        {
            return;
        }

        if (i == 0)
        {
            block.transform.position = new Vector3(startPos.x, startPos.y,0);
        }
        else
        {
            // The block just added is at Count - 1, so Count - 2 is the previous block, whose
            // connectPoint becomes this block's position with z forced to 0.
            if (currBlocks[currBlocks.Count - 2])
            {
                block.transform.position = new Vector3(currBlocks[currBlocks.Count - 2].connectPoint.transform.position.x, currBlocks[currBlocks.Count - 2].connectPoint.transform.position.y,0);
            }
        }
    }

    public float distFinish=5000;

    public void Update()
    {
        if (currBlocks.Count > 0)
        {
            if (currBlocks[currBlocks.Count - 1])
            {
                if (currBlocks[currBlocks.Count - 1].connectPoint)
                {
                    if (RCC_CarControllerV3.instance)
                    {
                        // For example, with the car at x = 300 and the last connectPoint at x =
                        // 450, 500 > 450 adds a block. Update passes the new countBlock as i,
                        // which is never 0 here, so the block chains onto the last one.
                        if (RCC_CarControllerV3.instance.gameObject.transform.position.x + 200 > currBlocks[currBlocks.Count - 1].connectPoint.position.x)
                        {
                            countBlock++;
                            SetBlock(countBlock);
                        }
                    }
                }
            }
        }
        // Finish runs once a run; Restart starts a new run that can finish again.
        if (!isFinish && RCC_CarControllerV3.instance)
        {
            // The distance is a straight line from the respawn point, so the default 5000 is
            // measured in all three axes.
            if (Vector3.Distance(RCC_CarControllerV3.instance.gameObject.transform.position, LevelController.instance.resp.position) >= distFinish)
            {
                Finish();
            }
        }
    }

    public void Restart()
    {
        // Each live block is asked to Restart before it is destroyed. Then the list is replaced
        // and countBlock is reset to 0, so GenerateStart begins again with the start block, this
        // time without the 0.1 second delay.
        for (int i = 0; i < currBlocks.Count; i++)
        {
            if (currBlocks[i])
            {
                if (currBlocks[i].gameObject)
                {
                    currBlocks[i].Restart();
                    Destroy(currBlocks[i].gameObject);
                }
            }
        }
        currBlocks = new List<GenerateBlock>();

        countBlock = 0;
        isFinish = false;
        GenerateStart();
    }

    public GameObject GetGenerateObj(PointType pointType)
    {
        // Only PointType.Fuel maps to a prefab, and every other type returns null.
        switch (pointType)
        {
            case PointType.Fuel:
                {
                    return prefab_Fuel;

                }
        }
        return null;
    }

    public bool isFinish;
    public void Finish()
    {
        isFinish = true;

        // A finish with no crashes adds one to a counter stored per scene under the active scene's
        // name plus "EndTaskprogress".
        if (LevelController.instance.countCrash == 0)
        {
            Debug.Log("EndNoCrash");
            int state = ObscuredPrefs.GetInt(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "EndTaskprogress", 0);
            ObscuredPrefs.SetInt(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "EndTaskprogress", state + 1);
            ObscuredPrefs.Save();
        }

        UI_Controller.instance.EndFuel(true);
        if (GoogleAnalyticsV4.instance)
            GoogleAnalyticsV4.instance.LogEvent("game", "endLevel", "" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, 1);

        UI_Controller.instance.whyEnd[0].text = SmartLocalization.Localisation.instance.GetText("finish");
        UI_Controller.instance.whyEnd[1].text = SmartLocalization.Localisation.instance.GetText("finish");

        // The location checker is told about the finish only when a current location is set.
        if (LocationsController.instance && LocationsController.instance.locationCurr != null)
        {
            LocationsController.instance.locationChecker.FinishGame();
        }
    }
}
