/*
 * Sets up the multiplayer scene as a static singleton holding its spawn points, cameras, finish,
 * mines and checkpoints. At Start it attaches an MP_Obj to every child of the two mine parents and
 * gives each the explosion prefab and its GameObject name as ID. BangObj later finds mines in one
 * side's list by that name and calls Bang on them. GetCheckpoint looks checkpoints up by ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class MP_Scene : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is ready before any Start runs; a second MP_Scene would overwrite
    /// it.
    /// </summary>
    public static MP_Scene instance;
    public MP_UI mp_UI;
    public Transform respawn_my;
    public Transform respawn_enemy;
    public Transform Mines_My_Parent;
    public Transform Mines_Enemy_Parent;
    public Transform finish;
    public GameObject prefab_BangMine;
    public Transform respawn_Driver_My;
    public Transform respawn_Driver_Enemy;
    public Transform respawn_Driver_Wait;
    public GameObject go_Cam, go_Cam_Lobby, go_Cam_Wait;

    /// <summary>
    /// Filled in Start in the child order of Mines_My_Parent.
    /// </summary>
    public List<MP_Obj> Mines_My_List = new List<MP_Obj>();
    public List<MP_Obj> Mines_Enemy_List = new List<MP_Obj>();
    public List<MP_Checkpoint> Checkpoints = new List<MP_Checkpoint>();

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        for (int i = 0; i < Mines_My_Parent.childCount; i++)
        {
            Mines_My_List.Add(Mines_My_Parent.GetChild(i).gameObject.AddComponent<MP_Obj>());
            Mines_My_List[Mines_My_List.Count - 1].bangPrefab = prefab_BangMine;
            // The ID is the child's name, so two mines with the same name share an ID and are
            // banged together.
            Mines_My_List[Mines_My_List.Count - 1].ID = Mines_My_Parent.GetChild(i).name;
        }
        for (int i = 0; i < Mines_Enemy_Parent.childCount; i++)
        {
            Mines_Enemy_List.Add(Mines_Enemy_Parent.GetChild(i).gameObject.AddComponent<MP_Obj>());
            Mines_Enemy_List[Mines_Enemy_List.Count - 1].bangPrefab = prefab_BangMine;
            Mines_Enemy_List[Mines_Enemy_List.Count - 1].ID = Mines_Enemy_Parent.GetChild(i).name;
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// isMy picks the list to search; every mine whose ID equals objID is banged, and an unknown ID
    /// does nothing.
    /// </summary>
    public void BangObj(bool isMy, string objID)
    {

        if (isMy)
        {
            for (int i = 0; i < Mines_My_List.Count; i++)
            {
                if (Mines_My_List[i].ID == objID)
                {
                    Mines_My_List[i].Bang();
                }
            }
        }
        else
        {
            for (int i = 0; i < Mines_Enemy_List.Count; i++)
            {
                if (Mines_Enemy_List[i].ID == objID)
                {
                    Mines_Enemy_List[i].Bang();
                }
            }
        }
    }

    /// <summary>
    /// Linear search returning the first checkpoint with a matching ID, or null when none matches
    /// or the list is empty.
    /// </summary>
    public MP_Checkpoint GetCheckpoint(string checkpointID)
    {
        for(int i = 0;i < Checkpoints.Count; i++)
        {
            if (Checkpoints[i].ID == checkpointID)
            {
                return Checkpoints[i];
            }
        }
        return null;
    }
}
