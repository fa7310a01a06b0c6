/*
 * Lays out a level from Block prefabs at fixed 100-unit steps along x from the initial pointRight
 * position. Each new block's pointLeft is lined up in height with the previous block's pointRight.
 * FixedUpdate adds a block each time the car passes the next 100-unit mark. Block 30 is the finish
 * block.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenerationOldLevel : MonoBehaviour
{
    public Block[] blocks;
    public Block finish;

    public Transform pointLeft;
    public Transform pointRight;

    float baseY;
    float baseX;
    float baseZ;

    public static GenerationOldLevel instance;

    int countBlock;

    List<GameObject> currBlocks = new List<GameObject>();

    public void Start ()
    {
        baseY=pointRight.position.y;
        baseX = pointRight.position.x;
        baseZ = pointRight.position.z;
        instance = this;
        Generate();
	}

    public void Generate()
    {
        // countBlock starts at 2 to match the three blocks built below at indices 0 to 2.
        countBlock = 2;

        if (currBlocks.Count > 0)
        {
            foreach (var item in currBlocks)
            {
                Destroy(item);
            }
            currBlocks.Clear();
        }

        for (int i = 0; i < 3; i++)
        {
                SetBlock(i);
        }
    }

    void SetBlock(int i)
    {
      
        int nBlock = Random.Range(0, blocks.Length);

        // Every third index uses blocks[6], so blocks needs at least seven entries.
        if (i % 3 == 0)
            nBlock = 6;

        GameObject block;

        if (countBlock != 30)
        {
            block = Instantiate(blocks[nBlock].gameObject);

            currBlocks.Add(block);

            // y is the block's origin height above its own pointLeft. Adding it to the target
            // height puts pointLeft at that height, as long as pointLeft moves with the block.
            float y = -block.GetComponent<Block>().pointLeft.position.y + block.transform.position.y;

            if(i==0)
                block.transform.position = new Vector3(baseX+0, baseY + y, baseZ);
            else
                block.transform.position = new Vector3(baseX+100*i, pointRight.position.y + y, baseZ);
        }
        else
        {
            block = Instantiate(finish.gameObject);
            currBlocks.Add(block);

            float y = -block.GetComponent<Block>().pointLeft.position.y + block.transform.position.y;

            block.transform.position = new Vector3(baseX + 100 * i, pointRight.position.y + y, baseZ);
        }
            
        // These now point at the new block, so the next block chains onto its pointRight.
        pointLeft = block.GetComponent<Block>().pointLeft;
        pointRight = block.GetComponent<Block>().pointRight;
    }
	
	public void FixedUpdate ()
    {
        if (RCC_CarControllerV3.instance)
        {
            float x = RCC_CarControllerV3.instance.gameObject.transform.position.x;

            // For example, countBlock 2 means the car must pass baseX + 200. Then countBlock
            // becomes 3 and SetBlock(3) places blocks[6] at baseX + 300.
            if (x > (baseX + 100 * countBlock))
            {
                countBlock++;
                SetBlock(countBlock);
            }
        }
    }
    
}
