/*
 * Rebuilds the medal list each time the panel is enabled. Items from the previous build are
 * destroyed, then one UI_Medals_Item per AllData.Instance.Medals entry is instantiated, parented
 * under trParent_Medals and filled in order.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Medals : MonoBehaviour
{    
    public GameObject prefab_MedalItem;
    public Transform trParent_Medals;
    public List<UI_Medals_Item> list_Medals = new List<UI_Medals_Item>();

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnEnable()
    {
        Setup();
    }

    public void Setup()
    {
        for (int i = 0; i < list_Medals.Count; i++)
        {
            Destroy(list_Medals[i].gameObject);
        }
        list_Medals = new List<UI_Medals_Item>();

        for (int i = 0; i < AllData.Instance.Medals.Length; i++)
        {
            GameObject go = Instantiate(prefab_MedalItem);
            list_Medals.Add(go.GetComponent<UI_Medals_Item>());
            
            go.transform.SetParent(trParent_Medals);
            // Scale and position are reset after parenting because SetParent keeps the world
            // transform by default.
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            list_Medals[list_Medals.Count - 1].Setup(AllData.Instance.Medals[i]);
        }
    }
}
