using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The online race map (<see cref="MenuScene.OnlineMap"/>, MP_Connect.map) and the online cars' Resources prefabs,
    /// one per CarData.displayName. The race runs along +X: "MP_Scene" holds both starts at x = 0 (the bot's lane
    /// beside ours), the driver spawn points, one mine per lane, the three cameras ("Main Camera" follows the car) and
    /// the checkpoints in race order: "Checkpoint_1", "Checkpoint_2", the pit "Pit" (isFall) and "Finish" (the
    /// finish line), and the bot's zones (MP_Trigger): "Zone_Nitro_1", "Zone_NoTorque_1" before the pit,
    /// "Zone_Nitro_2". "Canvas" holds "MP_UI" with its windows hidden until opened.
    /// </summary>
    public static class OnlineScene
    {
        /// <summary>The explosion a mine leaves (MP_Scene.prefab_BangMine).</summary>
        const string BangMine = "MP_BangMine";

        /// <summary>As many smiles as an emoji set has (MP_UI and MP_Smiles take sprites by index).</summary>
        const int Smiles = 6;

        public static void Register()
        {
            Scenes.Register(MenuScene.OnlineMap, BuildMap);
            Prefabs.Register(BangMine, () => RaceScene.Effect(BangMine));
            foreach (CarData data in Assets.All<CarData>())
            {
                string name = data.displayName;
                Resources.Register(name, () => Car(name));
            }
        }

        static void BuildMap()
        {
            MP_Scene scene = Build.Add<MP_Scene>("MP_Scene");
            scene.respawn_my = Point("respawn_my", scene, 0f, 0f);
            scene.respawn_enemy = Point("respawn_enemy", scene, 0f, 4f);
            scene.respawn_Driver_My = Point("respawn_Driver_My", scene, -3f, -2f);
            scene.respawn_Driver_Enemy = Point("respawn_Driver_Enemy", scene, -3f, 6f);
            scene.respawn_Driver_Wait = Point("respawn_Driver_Wait", scene, -3f, 2f);
            scene.Mines_My_Parent = Point("Mines_My", scene, 0f, 0f);
            scene.Mines_Enemy_Parent = Point("Mines_Enemy", scene, 0f, 4f);
            Mine("Mine_My_1", scene.Mines_My_Parent);
            Mine("Mine_Enemy_1", scene.Mines_Enemy_Parent);
            scene.prefab_BangMine = Prefabs.Get(BangMine);

            GameObject cam = Build.Obj("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(2f, 3f, -10f);
            cam.AddComponent<Camera>();
            cam.AddComponent<RCC_CameraConfig>();
            cam.AddComponent<CameraController>().isMP = true;
            scene.go_Cam = cam;
            scene.go_Cam_Lobby = Build.Add<Camera>("Cam_Lobby").gameObject;
            scene.go_Cam_Wait = Build.Add<Camera>("Cam_Wait", null, false).gameObject;

            scene.Checkpoints = new List<MP_Checkpoint>
            {
                Checkpoint("Checkpoint_1", 100f), Checkpoint("Checkpoint_2", 200f), Checkpoint("Pit", 250f), Checkpoint("Finish", 400f)
            };
            scene.Checkpoints[2].isFall = true;
            scene.Checkpoints[3].isFinish = true;
            scene.finish = scene.Checkpoints[3].transform;
            Zone("Zone_Nitro_1", 50f).isNitro = true;
            Zone("Zone_NoTorque_1", 230f).isOff = true;
            Zone("Zone_Nitro_2", 300f).isNitro = true;

            scene.mp_UI = UI(Build.Obj("Canvas"));
        }

        static Transform Point(string name, MP_Scene scene, float x, float z)
        {
            Transform point = Build.Obj(name, scene).transform;
            point.position = new Vector3(x, 1f, z);
            return point;
        }

        /// <summary>A mine (MP_Scene makes it an MP_Obj named by the object) in its lane.</summary>
        static void Mine(string name, Transform lane)
        {
            GameObject mine = Build.Obj(name, lane);
            mine.transform.position = lane.position + new Vector3(150f, 0f, 0f);
            mine.AddComponent<Collider>();
        }

        static MP_Checkpoint Checkpoint(string name, float x)
        {
            MP_Checkpoint checkpoint = Build.Add<MP_Checkpoint>(name);
            checkpoint.transform.position = new Vector3(x, 0f, 2f);
            checkpoint.gameObject.AddComponent<Collider>();
            return checkpoint;
        }

        /// <summary>A trigger zone across the track that acts on the bot (MP_Trigger).</summary>
        static MP_Trigger Zone(string name, float x)
        {
            MP_Trigger zone = Build.Add<MP_Trigger>(name);
            zone.transform.position = new Vector3(x, 0f, 2f);
            zone.gameObject.AddComponent<Collider>();
            return zone;
        }

        /// <summary>MP_UI: the race HUD (progress sliders, speed needle, nitro, smiles), the wait, lobby (players and
        /// countdown), timer digits, result (places in "listPlace", rewards), reward, craft and loading windows.</summary>
        static MP_UI UI(GameObject canvas)
        {
            MP_UI ui = Build.Add<MP_UI>("MP_UI", canvas);
            GameObject hud = ui.go_hud = Build.Obj("go_hud", ui, false);
            ui.btn_Nitro = Build.Add<RCC_UIController>("btn_Nitro", hud);
            Build.Place(ui, hud, "ArrowSpeed", "slider_My", "slider_Enemy", "txt_Nitro", "txt_currNitroApply", "progress_Nitro");
            ui.smiles_Menu = SmileImages("smiles_Menu", hud);
            ui.smiles_My = SmileImages("smiles_My", ui.slider_My);
            ui.smiles_Enemy = SmileImages("smiles_Enemy", ui.slider_Enemy);

            GameObject lobby = ui.go_lobby = Build.Obj("go_lobby", ui, false);
            Build.Place(ui, lobby, "txt_lobby_timer", "avatar_My", "avatar_Enemy", "username_My", "username_Enemy");
            ui.go_Timer = Build.Obj("go_Timer", ui, false);
            ui.go_TimerNum = Build.Many<GameObject>("num", ui.go_Timer, 4);

            GameObject result = ui.go_result = Build.Obj("go_result", ui, false);
            ui.listPlace = Build.Obj("listPlace", result).transform;
            ui.txt_result_placeMy = Build.Text("txt_result_placeMy", Build.Obj("PlaceMy", ui.listPlace));
            ui.txt_result_placeEnemy = Build.Text("txt_result_placeEnemy", Build.Obj("PlaceEnemy", ui.listPlace));
            Build.Place(ui, result, "txt_result_timerMy", "txt_result_timerEnemy", "txt_result_rewardMoney", "txt_result_rewardGold");
            ui.go_resultCraft = Build.Obj("go_resultCraft", ui, false);
            Build.Place(ui, ui.go_resultCraft, "img_Craft", "txt_Craft");
            Build.Wire(ui, "go_wait", "go_resultReward", "go_loading", "rewardedBlock");
            return ui;
        }

        /// <summary>The smile images, named by smile ID as the smile buttons (MP_UI.Click_Smile) send it.</summary>
        static List<GameObject> SmileImages(string name, Object parent)
        {
            List<GameObject> smiles = new List<GameObject>();
            foreach (Image image in Build.Many<Image>("smile", Build.Obj(name, parent), Smiles))
                smiles.Add(image.gameObject);
            return smiles;
        }

        /// <summary>
        /// An online car as PhotonNetwork.Instantiate loads it: root tagged "Player" with Rigidbody, Collider,
        /// PhotonView, RCC_CarControllerV3, MP_Car (its "Body" renderer and hidden "Flag"), MP_Nitro (hidden flame with
        /// its sound) and MP_Smiles (the smile sprites over the car, hidden).
        /// </summary>
        static GameObject Car(string name)
        {
            GameObject root = Build.Prefab(name);
            root.tag = "Player";
            GameObject body = Build.Obj("Body", root);
            GameObject flag = Build.Obj("Flag", root, false);
            GameObject flame = Build.Obj("Nitro", root, false);
            GameObject smiles = Build.Obj("Smiles", root);
            SpriteRenderer[] sprites = Build.Many<SpriteRenderer>("smile", smiles, Smiles);

            Rigidbody rigid = root.AddComponent<Rigidbody>();
            root.AddComponent<Collider>();
            root.AddComponent<PhotonView>();
            RCC_CarControllerV3 controller = root.AddComponent<RCC_CarControllerV3>();
            controller.rigid = rigid;

            MP_Car car = root.AddComponent<MP_Car>();
            car.car_Controller = controller;
            car.bodyRenderers = new Renderer[] { body.AddComponent<MeshRenderer>() };
            car.flagGO = flag;
            flag.AddComponent<MeshRenderer>();

            MP_Nitro nitro = root.AddComponent<MP_Nitro>();
            nitro.nitro_GO = flame;
            nitro.nitroSound = flame.AddComponent<AudioSource>();
            car.mp_Nitro = nitro;

            MP_Smiles smile = root.AddComponent<MP_Smiles>();
            smile.smiles = new GameObject[Smiles];
            for (int i = 0; i < Smiles; i++)
                smile.smiles[i] = sprites[i].gameObject;
            car.mp_Smiles = smile;
            return root;
        }
    }
}
