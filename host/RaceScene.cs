using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The single-player race maps, one per LocationData.sceneName (and the tutorial's two maps). The track runs along
    /// +X from "Respawn" (x = 0, under "Level": LevelController) through the checkpoints under "Checkpoints", in id
    /// order: "CheckPoint_1" (x 100), "CheckPoint_2" (x 200), the pit "Fall" (x 250) and "Finish" (x 400, EndArea and
    /// isFinish); a fuel pickup "Fuel_1" (x 150). "Main Camera" follows the car; "Canvas" holds "UI" (UI_Controller)
    /// with "HUD", the hidden "result" and windows ("win_Quest", "win_Medals", "win_BestTime", "win_Roulette",
    /// "win_GoCheckPoint"...), "MobileInput", "UI_Tutorial" and "RewardedAction". What the track's data asks for: its
    /// weather (WeatherManager), its quest (Keys: "KeyController" and "Key_1".. along the track; Flips: "FlipController";
    /// HP: the fragile "Load" on the car's way; Push: "Barrel" under "Push"), and in the tutorial's maps
    /// "TutorialCheckpoints" with "TutorialCheckpoint_1"... Breakable "Crate_1".."Crate_12" and "Coin_1".."Coin_6" (5
    /// money each) lie under "Props". level_4 is the endless road instead: "GenerateController" lays the blocks and
    /// the run ends at its distance, with no fixed checkpoints, fuel or props.
    /// </summary>
    public static class RaceScene
    {
        const string Explosion = "Race_Explosion";
        const string FuelEffect = "Race_FuelEffect";
        const string GeneratedMap = "level_4";
        static readonly string[] RoadBlocks = { "Road_Start", "Road_Flat", "Road_Hill", "Road_Bumps", "Road_Finish" };

        public static void Register()
        {
            Prefabs.Register(Explosion, () => Effect(Explosion));
            Prefabs.Register(FuelEffect, () => Effect(FuelEffect));
            Prefabs.Register("UI_Medals_Item", MenuScene.Item<UI_Medals_Item>);
            Prefabs.Register("UI_RouletteItem", MenuScene.Item<UI_RouletteItem>);
            foreach (string block in RoadBlocks)
            {
                string name = block;
                Prefabs.Register(name, () => RoadBlock(name));
            }
            Prefabs.Register("Road_Fuel", RoadFuel);

            // The tutorial's map names as its persistent controller gets them from the catalogue.
            TutorialController tutorial = new TutorialController();
            Assets.Fill(tutorial, "TutorialController");
            List<string> maps = new List<string> { tutorial.levelName_1, tutorial.levelName_2 };
            foreach (LocationData location in Assets.All<LocationData>())
                if (!maps.Contains(location.sceneName))
                    maps.Add(location.sceneName);
            foreach (string map in maps)
            {
                string name = map;
                int tutorialMap = maps.IndexOf(name) < 2 ? maps.IndexOf(name) + 1 : 0;
                Scenes.Register(name, () => BuildMap(name, tutorialMap));
            }
        }

        /// <summary>A particle effect prefab (explosions, pickups).</summary>
        internal static GameObject Effect(string name)
        {
            GameObject effect = Build.Prefab(name);
            effect.AddComponent<ParticleSystem>();
            return effect;
        }

        /// <summary>The track's data: the first location on this scene.</summary>
        static LocationData Data(string scene)
        {
            foreach (LocationData location in Assets.All<LocationData>())
                if (location.sceneName == scene)
                    return location;
            return null;
        }

        /// <summary>tutorialMap: 1 or 2 for the tutorial's first or second map, else 0.</summary>
        static void BuildMap(string scene, int tutorialMap)
        {
            LocationData data = Data(scene);
            LevelController level = Build.Add<LevelController>("Level");
            level.resp = Point("Respawn", level, 0f);
            level.parent_Checkpoints = Build.Obj("Checkpoints").transform;
            if (scene == GeneratedMap)
                Road();
            else
                Track(level);
            Build.Add<CheckpointController>("CheckpointController").resp = level.resp;
            Build.Add<ReplayController>("Replay").carGhostPrefab = Build.Prefab("Ghost");

            level.cam = Camera();
            Weather();
            Canvas(level);
            if (data != null)
                Quest(data);
            if (tutorialMap > 0)
                level.tutorialCheckpoints = TutorialCheckpoints(tutorialMap == 1);
        }

        /// <summary>The fixed track: its checkpoints, the pit, the finish, a fuel pickup and the props.</summary>
        static void Track(LevelController level)
        {
            CheckPoint("CheckPoint_1", level.parent_Checkpoints, 100f, true);
            CheckPoint("CheckPoint_2", level.parent_Checkpoints, 200f, true);
            CheckPoint("Fall", level.parent_Checkpoints, 250f, false).Fall = true;
            CheckPoint finish = CheckPoint("Finish", level.parent_Checkpoints, 400f, false);
            finish.EndArea = true;
            finish.isFinish = true;

            FuelController fuel = Trigger<FuelController>("Fuel_1", null, 150f);
            fuel.fullFuel = Prefabs.Get(FuelEffect);

            Transform props = Build.Obj("Props").transform;
            for (int i = 1; i <= 12; i++)
            {
                DestController crate = Body<DestController>("Crate_" + i, props, 50f + 10f * i);
                crate.isCrate = true;
                Build.Wire(crate, "tr_particle");
            }
            for (int i = 1; i <= 6; i++)
            {
                DestController coin = Trigger<DestController>("Coin_" + i, props, 50f * i - 20f);
                coin.isTrigger = true;
                coin.isDestroy = true;
                coin.timerDestroy = 1f;
                coin.money = 5;
                Build.Wire(coin, "tr_particle");
            }
        }

        /// <summary>The endless road: blocks 100 long laid from 15 behind "Respawn", the start block first and the finish
        /// straight (200 long) the 50th, from x 4885; the run ends 5000 from the start, on that straight.</summary>
        static void Road()
        {
            GenerateController road = Build.Add<GenerateController>("GenerateController");
            road.prefabBlockStart = Prefabs.Get<GenerateBlock>(RoadBlocks[0]);
            road.prefabsBlockRoad = new[] { Prefabs.Get<GenerateBlock>(RoadBlocks[1]), Prefabs.Get<GenerateBlock>(RoadBlocks[2]),
                Prefabs.Get<GenerateBlock>(RoadBlocks[3]) };
            road.prefabBlockFinish = Prefabs.Get<GenerateBlock>(RoadBlocks[4]);
            road.prefab_Fuel = Prefabs.Get("Road_Fuel");
        }

        /// <summary>A road block: its ground, its end ("connectPoint", where the next one starts) and, on the road
        /// pieces, a fuel point halfway that puts a can there when the tank is under half.</summary>
        static GameObject RoadBlock(string name)
        {
            GameObject block = Build.Prefab(name);
            Build.Obj("Ground", block).AddComponent<Collider>();
            Transform end = Build.Obj("connectPoint", block).transform;
            end.localPosition = new Vector3(name == RoadBlocks[4] ? 200f : 100f, 0f, 0f);
            if (name != RoadBlocks[0] && name != RoadBlocks[4])
            {
                GameObject point = Build.Obj("FuelPoint", block);
                point.transform.localPosition = new Vector3(50f, 1f, 0f);
                point.AddComponent<GeneratePoint>().pointType = PointType.Fuel;
            }
            block.AddComponent<GenerateBlock>().connectPoint = end;
            return block;
        }

        /// <summary>The fuel can the road's fuel points put ahead of the car.</summary>
        static GameObject RoadFuel()
        {
            GameObject can = Build.Prefab("Road_Fuel");
            can.AddComponent<Collider>();
            can.AddComponent<FuelController>().fullFuel = Prefabs.Get(FuelEffect);
            return can;
        }

        static Transform Point(string name, Object parent, float x)
        {
            Transform point = Build.Obj(name, parent).transform;
            point.position = new Vector3(x, 1f, 0f);
            return point;
        }

        /// <summary>A trigger across the track at x holding T.</summary>
        static T Trigger<T>(string name, Transform parent, float x) where T : Component
        {
            Transform point = Point(name, parent, x);
            point.gameObject.AddComponent<Collider>();
            return point.gameObject.AddComponent<T>();
        }

        /// <summary>A CheckPoint; the respawn ones are tagged for CheckpointController.</summary>
        static CheckPoint CheckPoint(string name, Transform parent, float x, bool respawn)
        {
            CheckPoint checkPoint = Trigger<CheckPoint>(name, parent, x);
            if (respawn)
                checkPoint.gameObject.tag = "checkPoint";
            return checkPoint;
        }

        /// <summary>"Main Camera": the follow camera with its finish particles and rain (both hidden).</summary>
        static Camera Camera()
        {
            GameObject go = Build.Obj("Main Camera");
            go.tag = "MainCamera";
            go.transform.position = new Vector3(2f, 4f, -10f);
            Camera camera = go.AddComponent<Camera>();
            go.AddComponent<AudioListener>();
            go.AddComponent<RCC_CameraConfig>();
            CameraController follow = go.AddComponent<CameraController>();
            follow.finishParticles = Build.Obj("finishParticles", go, false);
            follow.rain = Build.Obj("rain", go, false);
            return camera;
        }

        /// <summary>One weather per WeatherType (rain in the rainy ones) and the sun they set.</summary>
        static void Weather()
        {
            WeatherManager weather = Build.Add<WeatherManager>("WeatherManager");
            weather.dirLight = Build.Add<Light>("Directional Light");
            List<global::Weather> weathers = new List<global::Weather>();
            foreach (WeatherType type in System.Enum.GetValues(typeof(WeatherType)))
            {
                global::Weather entry = new global::Weather();
                entry.weather = type;
                entry.isRain = type.ToString().EndsWith("_Rain");
                entry.fogEnd = 300f;
                entry.sky = new Material();
                entry.sky.name = "Sky_" + type;
                weathers.Add(entry);
            }
            weather.weathers = weathers.ToArray();
            weather.baseWeather = true;
        }

        /// <summary>"Canvas": UI_Controller with its HUD, result and windows, the touch controls, the tutorial panels and
        /// the trick label.</summary>
        static void Canvas(LevelController level)
        {
            GameObject canvas = Build.Obj("Canvas");
            UI_Controller ui = Build.Add<UI_Controller>("UI", canvas);

            ui.HUD = Build.Obj("HUD", ui);
            Build.Place(ui, ui.HUD, "dist", "hudRec", "fuel", "txt_Time", "HUD_speed", "HUD_fuel", "ArrowSpeed", "ArrowFuel",
                "lowFuel", "go_hp", "go_keys", "go_flips", "buttonWinch", "buttonWinchClose", "img_MedalBestProgress");
            Build.Place(ui, ui.go_hp, "img_hp");
            Build.Place(ui, ui.go_keys, "txt_keys");
            Build.Place(ui, ui.go_flips, "txt_flips");

            ui.result = Build.Obj("result", ui, false);
            Build.Place(ui, ui.result, "curResult", "curRecord", "sumDist", "reward", "rewardExp", "btnX2", "btnCheck",
                "textDoubled", "go_QuestFinished");
            ui.whyEnd = Build.Many<Text>("whyEnd", ui.result, 2);
            ui.winAnim = new[] { Build.Add<EMOpenCloseMotion>("resultAnim", ui.result, false) };
            ui.exp = Prefabs.Get(Explosion);

            UI_Quest quest = Build.Add<UI_Quest>("win_Quest", ui);
            Build.Wire(quest, "go_Finished", "go_Failed");
            ui.win_Quest = quest.gameObject;
            UI_Medals medals = Build.Add<UI_Medals>("win_Medals", ui);
            medals.prefab_MedalItem = Prefabs.Get("UI_Medals_Item");
            Build.Wire(medals);
            ui.win_Medals = medals.gameObject;
            UI_BestTime bestTime = Build.Add<UI_BestTime>("win_BestTime", ui);
            Build.Wire(bestTime);
            ui.win_BestTime = bestTime.gameObject;
            UI_WinGoCheckPointController goCheckPoint = Build.Add<UI_WinGoCheckPointController>("win_GoCheckPoint", ui);
            Build.Wire(goCheckPoint);
            ui.win_GoCheckPoint = goCheckPoint.gameObject;
            ui.win_Roulette = Roulette(ui).gameObject;

            Build.Wire(ui, "win_Quest", "win_Medals", "win_BestTime", "win_GoCheckPoint", "win_Roulette", "win_Loading",
                "win_finish", "Loading", "lowFuel", "go_hp", "go_keys", "go_flips", "go_QuestFinished", "buttonWinchClose",
                "textDoubled", "rewardedBlock", "btn_ExitSlowMo", "go_mp", "go_result", "go_timeExpired", "go_pauseBtnRestart");

            MobileInput(canvas);
            UI_Tutorial tutorial = Build.Add<UI_Tutorial>("UI_Tutorial", canvas);
            tutorial.steps = Build.Many<GameObject>("step", tutorial, 5);
            foreach (GameObject step in tutorial.steps)
                step.SetActive(false);
            Build.Wire(tutorial, "step4_Type1", "step4_Type2", "stepDead");
            Build.Wire(Build.Add<UI_RewardedAction>("RewardedAction", canvas));
        }

        /// <summary>The loot box after a run (UI_Controller.MenuOrRoulete): the box, the spinning prizes, the prize.</summary>
        static UI_Roulette Roulette(UI_Controller ui)
        {
            UI_Roulette roulette = Build.Add<UI_Roulette>("win_Roulette", ui);
            roulette.hScroller = Build.Add<EnhancedScroller>("hScroller", roulette);
            roulette.cellViewPrefab = Prefabs.Get<UI_RouletteItem>("UI_RouletteItem");
            Build.Wire(roulette, "go_Roulette", "go_Reward");
            return roulette;
        }

        /// <summary>"MobileInput": pedals of layout 1 ("type1") and pedals with steering of layout 2 ("type2").</summary>
        static void MobileInput(GameObject canvas)
        {
            MobileInputController input = Build.Add<MobileInputController>("MobileInput", canvas);
            input.type1 = Build.Obj("type1", input);
            input.gas = Build.Add<RCC_UIController>("gas", input.type1);
            input.brake = Build.Add<RCC_UIController>("brake", input.type1);
            input.type2 = Build.Obj("type2", input);
            input.gas1 = Build.Add<RCC_UIController>("gas1", input.type2);
            input.brake1 = Build.Add<RCC_UIController>("brake1", input.type2);
            input.left = Build.Add<RCC_UIController>("left", input.type2);
            input.right = Build.Add<RCC_UIController>("right", input.type2);
        }

        /// <summary>What the track's quest needs: keys to collect (made before their controller, so they register before
        /// it counts them), the flips counter, the fragile load, or the barrel to push.</summary>
        static void Quest(LocationData data)
        {
            switch (data.quest_Type)
            {
                case QuestType.Keys:
                    for (int i = 1; i <= data.quest_ValMax; i++)
                        Trigger<KeyObj>("Key_" + i, null, 300f * i / (data.quest_ValMax + 1));
                    Build.Add<KeyController>("KeyController");
                    break;
                case QuestType.Flips:
                    Build.Add<FlipController>("FlipController").flipsMax = data.quest_ValMax;
                    break;
                case QuestType.HP:
                    Body<HealthController>("Load", null, 5f).isCan = true;
                    break;
                case QuestType.Push:
                    Body<HealthController>("Barrel", Build.Obj("Push").transform, 20f);
                    break;
            }
        }

        /// <summary>A movable object on the track.</summary>
        static T Body<T>(string name, Transform parent, float x) where T : Component
        {
            Transform point = Point(name, parent, x);
            point.gameObject.AddComponent<Rigidbody>();
            point.gameObject.AddComponent<Collider>();
            return point.gameObject.AddComponent<T>();
        }

        /// <summary>The tutorial's step triggers: three on its first map (controls, the nose-down jump, the end), seven on
        /// its second (one per step it waits on), whose jump points are where a crashed car comes back.</summary>
        static GameObject TutorialCheckpoints(bool first)
        {
            GameObject parent = Build.Obj("TutorialCheckpoints");
            int count = first ? 3 : 7;
            for (int i = 1; i <= count; i++)
            {
                TutorialCheckpoint point = Trigger<TutorialCheckpoint>("TutorialCheckpoint_" + i, parent.transform, 30f * i);
                point.isOneTime = true;
                point.isRespawnPoint = !first && i % 2 == 1;
            }
            return parent;
        }
    }
}
