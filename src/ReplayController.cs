/*
 * Records the player car's position and rotation at a fixed interval into a current segment, moves
 * that segment into a per-checkpoint slot at each checkpoint, and writes all slots to a binary
 * file named after the active scene when recording stops. Setup rebuilds the path, loads that file
 * into the read lists, spawns a ghost when data exists, and starts playback before recording
 * again. Playback chains linear tweens of a hidden projection transform through one segment's
 * points, then stitches across to the next segment's first point. Update eases the visible ghost
 * toward that projection. The chain carries readCount, pos_Start, pos_End, idCheckpointRead and
 * isStitch from one tween to the next.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine.SceneManagement;
using DigitalRuby.Tween;

public class ReplayController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened controller, so a later instance overwrites it.
    /// </summary>
    public static ReplayController instance;
    public string fileDirectory = "Replays/";
    public string fileType = ".dat";

    /// <summary>
    /// Built by RebuildFilePaths from persistentDataPath and the active scene name, so each scene
    /// keeps one replay file.
    /// </summary>
    public string filePath;
    /// <summary>
    /// carGhost is the visible instance of carGhostPrefab and is created only by SpawnGhost; while
    /// it is null, no segment can start playing.
    /// </summary>
    public GameObject carGhostPrefab, carGhost;

    public bool isWrite, isRead;
    public int readCount;

    /// <summary>
    /// timeWriteDef is the sampling interval in seconds and timeWrite is its countdown; timeReadDef
    /// takes the recorded interval on load and sets both the tween length and the ghost smoothing.
    /// </summary>
    public float timeWriteDef = 0.25f, timeWrite = 0.25f;
    public float timeReadDef = 0.25f, timeRead = 0.25f;

    /// <summary>
    /// The outer lists hold one segment per checkpoint slot, which SetCheckpoint fills from
    /// listPosWrite, the segment being recorded now; the Read pair holds the loaded segments and
    /// the one being played.
    /// </summary>
    public List<List<Vector3>> listArrPosWrite = new List<List<Vector3>>();
    public List<Vector3> listPosWrite = new List<Vector3>();
    public List<List<Vector3>> listArrPosRead = new List<List<Vector3>>();
    public List<Vector3> listPosRead = new List<Vector3>();

    /// <summary>
    /// Rotations run parallel to the position lists, index for index.
    /// </summary>
    public List<List<Quaternion>> listArrRotWrite = new List<List<Quaternion>>();
    public List<Quaternion> listRotWrite = new List<Quaternion>();
    public List<List<Quaternion>> listArrRotRead = new List<List<Quaternion>>();
    public List<Quaternion> listRotRead = new List<Quaternion>();
    SaveData saveData;

    /// <summary>
    /// idCheckpointWrite is the last checkpoint stored; idCheckpointRead is the slot being played.
    /// </summary>
    int idCheckpointWrite = 0, idCheckpointRead = 0;

    Vector3 pos_Start, pos_End;
    Quaternion rot_Start, rot_End;
    float pos_Time;

    /// <summary>
    /// Invisible transform that the tweens move exactly; the ghost only follows it.
    /// </summary>
    Transform ghostProjection;

    /// <summary>
    /// Plain float copies of Vector3 and Quaternion, used as the file's element types and accepted
    /// by SaveDataBinder.
    /// </summary>
    [System.Serializable]
    public struct SerializableVector3
    {
        public float x;
        public float y;
        public float z;
        public SerializableVector3(float rX, float rY, float rZ)
        {
            x = rX;
            y = rY;
            z = rZ;
        }
    }

    [System.Serializable]
    public struct SerializableQuaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public SerializableQuaternion(float rX, float rY, float rZ, float rW)
        {
            x = rX;
            y = rY;
            z = rZ;
            w = rW;
        }
    }

    /// <summary>
    /// File layout: the sample interval, then one position list and one rotation list per
    /// checkpoint slot.
    /// </summary>
    [System.Serializable]
    struct SaveData{
        public float fps;
        public List<List<SerializableVector3>> listArr_pos;
        public List<List<SerializableQuaternion>> listArr_rot;
    }

    //Only the replay data types may be read back from a file
    sealed class SaveDataBinder : SerializationBinder
    {
        /// <summary>
        /// Array types are listed because List&lt;T&gt; keeps its items in an array that
        /// BinaryFormatter writes out with it.
        /// </summary>
        static readonly HashSet<System.Type> allowedTypes = new HashSet<System.Type>
        {
            typeof(SaveData),
            typeof(SerializableVector3),
            typeof(SerializableQuaternion),
            typeof(SerializableVector3[]),
            typeof(SerializableQuaternion[]),
            typeof(List<SerializableVector3>),
            typeof(List<SerializableQuaternion>),
            typeof(List<SerializableVector3>[]),
            typeof(List<SerializableQuaternion>[]),
            typeof(List<List<SerializableVector3>>),
            typeof(List<List<SerializableQuaternion>>)
        };

        public override System.Type BindToType(string assemblyName, string typeName)
        {
            // A name that does not resolve gives null and is rejected like an unlisted type, so
            // Deserialize throws SerializationException.
            System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !allowedTypes.Contains(type))
                throw new SerializationException("Unexpected type in replay file: " + typeName);
            return type;
        }
    }

    bool isPlayback, isStitch;

    /// <summary>
    /// Not read by any method.
    /// </summary>
    public float maxDistForNext = 0.2f;

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    public void Setup(){
        // Order matters: the path must exist before loading, and the read lists and ghost must
        // exist before playback.
        RebuildFilePaths();
        LoadData();
        SetupPlayback();
    }

    void InitList()
    {
        listArrPosWrite = new List<List<Vector3>>();
        listPosWrite = new List<Vector3>();
        listArrRotWrite = new List<List<Quaternion>>();
        listRotWrite = new List<Quaternion>();
        
        // One empty slot per child of the checkpoints parent, so LevelController.instance must
        // already be set; with 5 checkpoints, slots 0 to 4 exist.
        for (int i = 0; i < LevelController.instance.parent_Checkpoints.childCount; i++)
        {
            listArrPosWrite.Add(new List<Vector3>());
            listArrRotWrite.Add(new List<Quaternion>());
        }
    }
    
    public void SetupPlayback(int idCheckpoint = 0){
        if (SetupPlaybackStartPoint(idCheckpoint)){
            carGhost.transform.position = pos_Start;
            Playback();
        }
        // Recording restarts from an empty segment whether or not playback began.
        SetRecord(true);
    }

    public void RebuildFilePaths() {
        filePath = string.Format("{0}{1}", Path.Combine(Application.persistentDataPath, SceneManager.GetActiveScene().name), fileType);
    }

    //Spawn Car Ghost
    public void SpawnGhost(){
        carGhost = Instantiate(carGhostPrefab);
        carGhost.transform.position = pos_Start;
        // The projection starts at the ghost's position, so Update has no gap to close at first.
        ghostProjection = new GameObject().transform;
        ghostProjection.gameObject.transform.position = pos_Start;
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime is the fixed step: with 0.02 s steps and a 0.25 s
    /// interval, the countdown passes zero on the 13th step and a sample is taken on the 14th,
    /// about every 0.28 s.
    /// </summary>
    private void FixedUpdate(){
        if (isWrite){
            if (timeWrite > 0){
                timeWrite -= Time.deltaTime;
            }
            else{
                //Write
                listPosWrite.Add(RCC_CarControllerV3.instance.gameObject.transform.position);
                listRotWrite.Add(RCC_CarControllerV3.instance.gameObject.transform.rotation);
                timeWrite = timeWriteDef;
            }
        }
    }

    public void SetCheckpoint(int idCheckpoint)
    {
        // Checkpoint ids count from 1 and fill slot id - 1, so checkpoint 3 fills slot 2; ids past
        // the last slot are ignored.
        if (idCheckpoint - 1 >= listArrPosWrite.Count)
            return;
        idCheckpointWrite = idCheckpoint;

        //Set positions
        listArrPosWrite[idCheckpoint - 1] = new List<Vector3>();
        for (int i = 0; i < listPosWrite.Count; i++)
            listArrPosWrite[idCheckpoint - 1].Add(listPosWrite[i]);
        listPosWrite = new List<Vector3>();
        
        //Set rotations
        listArrRotWrite[idCheckpoint - 1] = new List<Quaternion>();
        for (int i = 0; i < listRotWrite.Count; i++)
            listArrRotWrite[idCheckpoint - 1].Add(listRotWrite[i]);
        listRotWrite = new List<Quaternion>();
    }

    //Start and stop save
    public void SetRecord(bool isStart)
    {
        isWrite = isStart;
        // Starting resets the countdown and the current segment but keeps the filled slots;
        // stopping writes every slot, and slots never reached are saved empty.
        if (isStart){
            timeWrite = timeWriteDef;
            listPosWrite = new List<Vector3>();
            listRotWrite = new List<Quaternion>();
        }
        else
            SaveToFile();
    }

    //Load ALL data
    public void LoadData()
    {
        // The write slots are reset first, so loading also drops any recording that has not been
        // saved.
        InitList();
        saveData = LoadFromFile();
        // A missing file yields a default SaveData with null lists, which ends loading and keeps
        // the previous read lists.
        if (saveData.listArr_pos != null && saveData.listArr_pos.Count > 0) //Continue if saves exists
        {
            if (carGhost == null) SpawnGhost();
        }
        else return; //Else, kill function

        // The stored value is the recording interval, so each point-to-point tween lasts one
        // sample period.
        timeReadDef = saveData.fps; //Set fps

        //Positions
        listArrPosRead = new List<List<Vector3>>();
        for (int i = 0; i < saveData.listArr_pos.Count; i++)
        {
            List<Vector3> listPos = new List<Vector3>();
            for (int i2 = 0; i2 < saveData.listArr_pos[i].Count; i2++)
            {
                Vector3 pos = new Vector3(saveData.listArr_pos[i][i2].x, saveData.listArr_pos[i][i2].y, saveData.listArr_pos[i][i2].z);
                listPos.Add(pos);
            }
            listArrPosRead.Add(listPos);
        }

        //Rotations
        listArrRotRead = new List<List<Quaternion>>();
        // Expects a rotation list for every slot, as SaveToFile writes them from paired slots.
        for (int i = 0; i < saveData.listArr_rot.Count; i++)
        {
            List<Quaternion> listRot = new List<Quaternion>();
            for (int i2 = 0; i2 < saveData.listArr_rot[i].Count; i2++)
            {
                Quaternion rot = new Quaternion(saveData.listArr_rot[i][i2].x, saveData.listArr_rot[i][i2].y, saveData.listArr_rot[i][i2].z, saveData.listArr_rot[i][i2].w);
                listRot.Add(rot);
            }
            listArrRotRead.Add(listRot);
        }
    }

    //Setup start point for play record; false when it plays nothing and keeps the segment it had
    bool SetupPlaybackStartPoint(int idCheckpoint){
        // A segment plays only if its slot exists, the ghost is spawned and it has at least two
        // points to form one tween.
        if (idCheckpoint > listArrPosRead.Count - 1)
            return false;
        if (carGhost == null)
            return false;
        if (listArrPosRead[idCheckpoint].Count < 2) return false;
            
        idCheckpointRead = idCheckpoint;

        // These assignments alias the loaded slot lists rather than copying them.
        listPosRead = listArrPosRead[idCheckpoint];
        listRotRead = listArrRotRead[idCheckpoint];

        // The first tween below plays point 0 to 1, so the next one starts from point 1.
        readCount = 1;
        isStitch = false;

        pos_Start = listPosRead[0];
        pos_End = listPosRead[1];

        //Playback
        Playback();
        return true;
    }

    private void Update(){
        if (carGhost != null && ghostProjection != null){
            //Smooth moving
            carGhost.transform.position = Vector3.Lerp(carGhost.transform.position, ghostProjection.transform.position, Time.deltaTime / timeReadDef);
            carGhost.transform.rotation = ghostProjection.transform.rotation;
        }
    }

    //Play record
    private void Playback()
    {
        // Moves the projection linearly from pos_Start to pos_End over timeReadDef, and meanwhile
        // eases rotation toward the sample one index ahead of readCount.
        ghostProjection.gameObject.Tween("Move", pos_Start, pos_End, timeReadDef, TweenScaleFunctions.Linear, (t) =>{
            ghostProjection.gameObject.transform.position = t.CurrentValue;
            if (readCount + 1 < listRotRead.Count) //Rotation tween
                ghostProjection.gameObject.transform.rotation = Quaternion.Lerp(ghostProjection.transform.rotation, listRotRead[readCount+1], Time.deltaTime / timeReadDef);
        }, (t)=>
        {
            // Trace with 4 points: the first tween runs 0 to 1 with readCount 1, then 1 to 2 and 2
            // to 3 as readCount reaches 3; since 3 + 1 = 4, the segment is done.
            if (readCount + 1 < listPosRead.Count)
            {
                //Next point
                pos_Start = listPosRead[readCount];
                pos_End = listPosRead[readCount + 1];
                readCount ++;
                
                Playback();
            }
            else{
                if (!isStitch){ //If don't stitch
                    // The stitch is one extra tween from this segment's last point to the next
                    // segment's first point.
                    if (idCheckpointRead + 1 < listArrPosRead.Count && listArrPosRead[idCheckpointRead + 1].Count > 0){ //If next checkpoint exists
                        isStitch = true;
                        pos_Start = listPosRead[readCount];
                        pos_End = listArrPosRead[idCheckpointRead + 1][0];
                        Playback();
                    }
                    else{
                        // When the next segment is missing or has fewer than two points,
                        // SetupPlaybackStartPoint returns false and the chain ends.
                        SetupPlaybackStartPoint(idCheckpointRead + 1);
                    }
                }else{
                    // After the stitch, the next segment plays from point 0 with readCount reset.
                    SetupPlaybackStartPoint(idCheckpointRead + 1);
                }
            }
        });
    }

    //Save to file
    void SaveToFile()
    {
        BinaryFormatter bf = new BinaryFormatter();

        // Each point is copied into the float structs that the binder accepts on load.
        List<List<SerializableVector3>> listArr_pos = new List<List<SerializableVector3>>(); //Create list

        for (int i = 0; i < listArrPosWrite.Count; i++)
        {
            List<SerializableVector3> listPos = new List<SerializableVector3>();
            for (int i2 = 0; i2 < listArrPosWrite[i].Count; i2++)
            {
                SerializableVector3 pos = new SerializableVector3(listArrPosWrite[i][i2].x, listArrPosWrite[i][i2].y, listArrPosWrite[i][i2].z);
                listPos.Add(pos);
            }
            listArr_pos.Add(listPos);
        }

        List<List<SerializableQuaternion>> listArr_rot = new List<List<SerializableQuaternion>>(); // Same about rotations

        for (int i = 0; i < listArrRotWrite.Count; i++)
        {
            List<SerializableQuaternion> listRot = new List<SerializableQuaternion>();
            for (int i2 = 0; i2 < listArrRotWrite[i].Count; i2++)
            {
                SerializableQuaternion rot = new SerializableQuaternion(listArrRotWrite[i][i2].x, listArrRotWrite[i][i2].y, listArrRotWrite[i][i2].z, listArrRotWrite[i][i2].w);
                listRot.Add(rot);
            }
            listArr_rot.Add(listRot);
        }

        // fps stores timeWriteDef, the sample interval, which LoadData reads back as timeReadDef.
        saveData = new SaveData { //Create data
            fps = timeWriteDef, //Record fps
            listArr_pos = listArr_pos,
            listArr_rot = listArr_rot
        };
        // FileMode.Create replaces any earlier replay for this scene.
        using (Stream stream = File.Open(filePath, FileMode.Create))
        {
            bf.Serialize(stream, saveData);
        }
    }

    //Load from file
    SaveData LoadFromFile()
    {
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new SaveDataBinder();
        SaveData sd = new SaveData();

        // Without a file, the default struct with null lists is returned.
        if (File.Exists(filePath))
        {
            using (Stream stream = File.Open(filePath, FileMode.Open))
            {
                sd = (SaveData)bf.Deserialize(stream);
            }
        }
        return sd;
    }
}
