/*
 * Builds a track from blocks laid along x, 100 units apart. Generate clears old blocks and places
 * three; FixedUpdate adds one each time the player's car passes the last-but-one slot, and block
 * number 50 is the finish. Each block is raised so its left point meets the previous block's right
 * point.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

public class GenarationLevel : MonoBehaviour
{
    public Block[] blocks;
    public Block finish;
    public Transform pointLeft;
    public Transform pointRight;


    float baseY;

    List<GameObject> currBlocks = new List<GameObject>();

    public static GenarationLevel instance;

    private void Start()
    {
        baseY = pointRight.position.y;
        instance = this;
        Generate();
    }

    int countBlock;

    public void Generate()
    {
        // Starts at 2 because indices 0 to 2 are placed here; the car passing x 200 then places
        // index 3 at x 400.
        countBlock = 2;
        if(currBlocks.Count > 0)
        {
            foreach (GameObject b in currBlocks)
            {
                Destroy(b);
            }

            currBlocks.Clear();
        }

        for (int a = 0; a < 3; a++)
        {
            SetBlock(a);
        }
    }

    void SetBlock(int i)
    {
        int rand = Random.Range(0, blocks.Length);
        if (i % 3 == 0)
        {
            // Every third index, 0, 3, 6 and so on, uses blocks[11] instead of a random one.
            rand = 11;
        }

        GameObject block;

        if (countBlock != 50)
        {
            block = GameObject.Instantiate(blocks[rand].gameObject);
        }
        else
        {
            block = GameObject.Instantiate(finish.gameObject);
        }

        currBlocks.Add(block);
        // Pivot height minus left-point height, so placing the pivot at target plus liftY puts the
        // left point on the target: liftY 2 at a right point of y 5 gives a pivot at y 7.
        float liftY = -block.GetComponent<Block>().pointLeft.position.y + block.transform.position.y;

        if (i == 0)
        {
            block.transform.position = new Vector3(100 + (100 * i), this.baseY + liftY, 0);
        }
        else
        {
            block.transform.position = new Vector3(100 + (100 * i), pointRight.position.y + liftY, 0);
        }

        // The new block's points become the join for the next block.
        pointLeft = block.GetComponent<Block>().pointLeft;
        pointRight = block.GetComponent<Block>().pointRight;
    }

    public new void FixedUpdate()
    {
        float posX = RCC_CarControllerV3.instance.gameObject.transform.position.x;

        if (posX > 100 * countBlock)
        {
            countBlock++;
            SetBlock(countBlock);
        }
    }
}
