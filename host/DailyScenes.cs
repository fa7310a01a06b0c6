using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The daily-mode scenes, one per DailyModeData of the catalogue under its scene name. Each holds what a mode scene
    /// must: "DailyMode" (DailyMode_LevelController with "Respawn" and the result window), "Main Camera"
    /// (CameraController, RCC_CameraConfig), "Canvas" with "HUD" (UI_DailyMode_Game, its "Welcome" panel) and the
    /// inactive "Result" window (UI_DailyModeResult), the mode's component and the track objects it needs:
    /// "Finish" (and "Checkpoint_1") triggers, "CrashObjs" with "CrashObj_1".., "CargoLimit", "Ball" and "Goal".
    /// </summary>
    public static class DailyScenes
    {
        /// <summary>The explosion DailyMode_LevelController.bangPrefab spawns (crashes, Danger's bang).</summary>
        const string BangPrefab = "DailyMode_Bang";

        public static void Register()
        {
            Prefabs.Register(BangPrefab, () => RaceScene.Effect(BangPrefab));
            foreach (DailyModeData data in Assets.All<DailyModeData>())
            {
                DailyModeType mode = data.mode;
                Scenes.Register(data.scene, () => BuildScene(mode));
            }
        }

        static void BuildScene(DailyModeType mode)
        {
            DailyMode_LevelController level = Build.Add<DailyMode_LevelController>("DailyMode");
            level.tr_Respawn = Build.Obj("Respawn", level).transform;
            level.tr_Respawn.position = new Vector3(0f, 1f, 0f);
            level.bangPrefab = Prefabs.Get(BangPrefab);

            GameObject camera = Build.Obj("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<RCC_CameraConfig>();
            camera.AddComponent<CameraController>();

            GameObject canvas = Build.Obj("Canvas");
            Hud(canvas);
            level.windowResult = Result(canvas);

            Track(mode);
        }

        /// <summary>UI_DailyMode_Game: gauges, distance, the hidden loading, low-fuel and counter panels, and the
        /// welcome panel whose Play button calls Click_Play.</summary>
        static void Hud(GameObject canvas)
        {
            UI_DailyMode_Game hud = Build.Add<UI_DailyMode_Game>("HUD", canvas.transform);
            hud.go_Welcome = Build.Obj("Welcome", hud, false);
            hud.txt_Welcome_Name = Build.Text("Name", hud.go_Welcome.transform);
            hud.txt_Welcome_Desc = Build.Text("Desc", hud.go_Welcome.transform);
            hud.img_Welcome_Icon = Build.Image("Icon", hud.go_Welcome.transform);
            hud.go_TimeFly = Build.Obj("TimeFly", hud, false);
            hud.txt_TimeFly = Build.Text("Value", hud.go_TimeFly.transform);
            hud.go_Salto = Build.Obj("Salto", hud, false);
            hud.txt_Salto = Build.Text("Value", hud.go_Salto.transform);
            Build.Wire(hud, "winLoadDailyMode", "lowFuel");
        }

        /// <summary>UI_DailyModeResult on an inactive window; its buttons call Click_LoadMenu, Click_Restart and
        /// Click_AddTickets.</summary>
        static UI_DailyModeResult Result(GameObject canvas)
        {
            UI_DailyModeResult result = Build.Add<UI_DailyModeResult>("Result", canvas.transform, false);
            Build.Wire(result, "rewardedBlock");
            return result;
        }

        /// <summary>The mode's component and what it acts on; every mode but Football ends at the "Finish" line.</summary>
        static void Track(DailyModeType mode)
        {
            GameObject modeObj = Build.Obj("Mode_" + mode);
            switch (mode)
            {
                case DailyModeType.Cargo:
                    modeObj.AddComponent<DailyMode_Cargo>();
                    Build.Add<CargoLimit>("CargoLimit").gameObject.AddComponent<Collider>();
                    break;
                case DailyModeType.Survival:
                    modeObj.AddComponent<DailyMode_Survival>().trParent_CrashObj = CrashObjs();
                    break;
                case DailyModeType.Armageddon:
                    modeObj.AddComponent<DailyMode_Armageddon>().trParent_CrashObj = CrashObjs();
                    break;
                case DailyModeType.Circus:
                    modeObj.AddComponent<DailyMode_Circus>().objs = Build.Obj("Rings", modeObj.transform, false);
                    break;
                case DailyModeType.Danger:
                    modeObj.AddComponent<DailyMode_Danger>();
                    break;
                case DailyModeType.Gravity:
                    DailyMode_Gravity gravity = modeObj.AddComponent<DailyMode_Gravity>();
                    gravity.gravity = new Vector3(0f, -3f, 0f);
                    gravity.objs = Build.Obj("Stars", modeObj.transform, false);
                    break;
                case DailyModeType.Football:
                    modeObj.AddComponent<DailyMode_Football>().objs = Build.Obj("Field", modeObj.transform, false);
                    GameObject ball = Build.Obj("Ball");
                    ball.transform.position = new Vector3(10f, 1f, 0f);
                    ball.AddComponent<Collider>();
                    ball.AddComponent<Rigidbody>();
                    ball.AddComponent<Ball>();
                    Checkpoint("Goal", 200f, true);
                    return;
                case DailyModeType.Weather:
                    modeObj.AddComponent<DailyMode_Weather>().objs = Build.Obj("Rain", modeObj.transform, false);
                    break;
            }
            Checkpoint("Checkpoint_1", 200f, false);
            Checkpoint("Finish", 400f, true);
        }

        static void Checkpoint(string name, float x, bool isFinish)
        {
            DailyMode_Checkpoint checkpoint = Build.Add<DailyMode_Checkpoint>(name);
            checkpoint.transform.position = new Vector3(x, 0f, 0f);
            checkpoint.gameObject.AddComponent<Collider>();
            checkpoint.isFinish = isFinish;
        }

        /// <summary>"CrashObjs", hidden until the mode's Setup, holding three obstacles along the track.</summary>
        static Transform CrashObjs()
        {
            GameObject parent = Build.Obj("CrashObjs", (Transform)null, false);
            for (int i = 1; i <= 3; i++)
            {
                GameObject obstacle = Build.Obj("CrashObj_" + i, parent.transform);
                obstacle.transform.position = new Vector3(30f + 100f * (i - 1), 0.5f, 0f);
                obstacle.AddComponent<Collider>();
                obstacle.AddComponent<CrashObj>();
            }
            return parent.transform;
        }
    }
}
