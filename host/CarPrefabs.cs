using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The car prefabs, built as their prefab files would hold them, with their values from the catalogue:
    /// the single-player cars of CarsList (entries of Catalogue/CarSettings.json; RCC_CarControllerV3 and
    /// WheelsTiresCarController values under the same name), "&lt;car&gt;_Cargo" (that car carrying the cargo of
    /// the Cargo daily mode), the wheel sets of DiskTire.json ("wheels", "truckWheels") and the online cars' garage
    /// models "&lt;CarData&gt;_Garage" (CarData.prefabOffline). Kept until the engine is reset.
    /// </summary>
    public static class CarPrefabs
    {
        const string CargoSuffix = "_Cargo";
        const string GarageSuffix = "_Garage";

        static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();
        static PhysicMaterial dirt;

        static CarPrefabs()
        {
            EngineHost.Resetting += Clear;
        }

        static void Clear()
        {
            built.Clear();
            dirt = null;
        }

        /// <summary>The ground material CarSlip skids on (CarSlip.dirt of every car).</summary>
        public static PhysicMaterial Dirt
        {
            get
            {
                if (dirt == null)
                {
                    dirt = new PhysicMaterial();
                    dirt.name = "dirt";
                }
                return dirt;
            }
        }

        /// <summary>The prefab, or null when the name is none of the car-side prefabs.</summary>
        public static GameObject Find(string name)
        {
            GameObject prefab;
            if (built.TryGetValue(name, out prefab))
                return prefab;

            if (Array.IndexOf(Assets.Names("CarSettings"), name) >= 0)
                prefab = BuildCar(name, name);
            else if (name.EndsWith(CargoSuffix) && Array.IndexOf(Assets.Names("CarSettings"), Base(name, CargoSuffix)) >= 0)
                prefab = BuildCargoCar(name, Base(name, CargoSuffix));
            else if (Array.IndexOf(Assets.Names("DiskTire"), name) >= 0)
                prefab = BuildWheels(name);
            else if (name.EndsWith(GarageSuffix) && Array.IndexOf(Assets.Names("CarData"), Base(name, GarageSuffix)) >= 0)
                prefab = BuildGarageModel(name, Assets.Get<CarData>(Base(name, GarageSuffix)));

            if (prefab != null)
                built[name] = prefab;
            return prefab;
        }

        static string Base(string name, string suffix)
        {
            return name.Substring(0, name.Length - suffix.Length);
        }

        /// <summary>Parented before any component is added, so it is a prefab part from the start.</summary>
        static GameObject Child(GameObject parent, string name, Vector3 localPosition)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = localPosition;
            return go;
        }

        /// <summary>A rim/tyre set: DiskTire with one hidden child per rim and tyre (WheelsTiresCarController shows
        /// the chosen ones) and their icons.</summary>
        static GameObject BuildWheels(string name)
        {
            GameObject root = Build.Prefab(name);
            DiskTire diskTire = root.AddComponent<DiskTire>();
            Assets.Fill(diskTire, name);
            foreach (GameObject part in diskTire.disks)
                part.SetActive(false);
            foreach (GameObject part in diskTire.tires)
                part.SetActive(false);
            return root;
        }

        /// <summary>
        /// A single-player car: tagged "Player", Rigidbody and collider, RCC_CarControllerV3 with its chassis and
        /// four wheels ("Wheel Models" and "Wheel Colliders" children, as CarSlip expects), Winch, CarSettings,
        /// WheelsTiresCarController on the root (its prefs keys use the spawned root's name), TrickDetect, CarSlip,
        /// CollisionController with its two spheres, FixedUpdateInterpolation.
        /// </summary>
        static GameObject BuildCar(string prefabName, string carName)
        {
            GameObject root = Build.Prefab(prefabName);
            root.tag = "Player";
            RCC_CarControllerV3 car = BuildBody(root, carName);

            CarSettings settings = root.AddComponent<CarSettings>();
            Assets.Fill(settings, carName);
            settings.car_Controller = car;
            settings.carMat = BodyMaterial(root);

            WheelsTiresCarController wheels = root.AddComponent<WheelsTiresCarController>();
            wheels.wheels = new[] { car.FrontRightWheelCollider.wheelModel, car.RearRightWheelCollider.wheelModel };
            wheels.wheelsLeft = new[] { car.FrontLeftWheelCollider.wheelModel, car.RearLeftWheelCollider.wheelModel };
            Assets.Fill(wheels, carName);

            root.AddComponent<TrickDetect>();

            CarSlip slip = root.AddComponent<CarSlip>();
            slip.dirt = Dirt;
            slip.trForRotation = Child(root, "Rotation", Vector3.zero).transform;

            CollisionController collision = root.AddComponent<CollisionController>();
            collision.s1 = Sphere(root, "Sphere1");
            collision.s2 = Sphere(root, "Sphere2");
            collision.p1 = Child(root, "Point1", new Vector3(0f, 0.5f, 1.5f)).transform;
            collision.p2 = Child(root, "Point2", new Vector3(0f, 0.5f, -1.5f)).transform;

            root.AddComponent<FixedUpdateInterpolation>();
            root.AddComponent<BreakMenu>();
            return root;
        }

        /// <summary>The car with three cargo boxes on its bed (Cargo detaches them when the run starts).</summary>
        static GameObject BuildCargoCar(string prefabName, string carName)
        {
            GameObject root = BuildCar(prefabName, carName);
            for (int i = 0; i < 3; i++)
            {
                GameObject box = Child(root, "Cargo_" + (i + 1), new Vector3(0f, 1.5f, -0.3f - 0.6f * i));
                box.AddComponent<Collider>();
                box.AddComponent<Rigidbody>();
                box.AddComponent<Cargo>();
            }
            return root;
        }

        /// <summary>
        /// An online car's garage model: the body, wheels and controller of a car, CarSettings for the garage camera,
        /// a Winch (CarSettings reads it), and MP_Car with its flag pole and body renderer; no PhotonView.
        /// </summary>
        static GameObject BuildGarageModel(string prefabName, CarData carData)
        {
            GameObject root = Build.Prefab(prefabName);
            RCC_CarControllerV3 car = BuildBody(root, carData.displayName);
            car.engineTorque = carData.engineBase;
            car.maxspeed = carData.speedBase;

            CarSettings settings = root.AddComponent<CarSettings>();
            settings.name = carData.displayName;
            settings.icon = carData.icon;
            settings.fuelMax = 100;
            settings.distance = 7;
            settings.height = 2.5f;
            settings.heightOffset = 0.5f;
            settings.car_Controller = car;
            settings.carMat = BodyMaterial(root);

            GameObject flag = Child(root, "Flag", new Vector3(0f, 2f, -1f));
            flag.AddComponent<MeshRenderer>();
            flag.SetActive(false);

            MP_Car mpCar = root.AddComponent<MP_Car>();
            mpCar.flagGO = flag;
            mpCar.bodyRenderers = new Renderer[] { root.transform.Find("Chassis Joint/Chassis/Body").GetComponent<MeshRenderer>() };
            mpCar.car_Controller = car;
            return root;
        }

        /// <summary>
        /// Rigidbody, collider, the chassis under a jointed "Chassis Joint" (the tutorial removes that joint and its
        /// Rigidbody), the four wheels with their models, the controller with the values of RCC_CarControllerV3.json
        /// and the Winch with its rope.
        /// </summary>
        static RCC_CarControllerV3 BuildBody(GameObject root, string carName)
        {
            Rigidbody rigid = root.AddComponent<Rigidbody>();
            root.AddComponent<Collider>();

            GameObject joint = Child(root, "Chassis Joint", Vector3.zero);
            joint.AddComponent<Rigidbody>();
            joint.AddComponent<ConfigurableJoint>();
            GameObject chassis = Child(joint, "Chassis", Vector3.zero);
            chassis.AddComponent<RCC_Chassis>();
            GameObject body = Child(chassis, "Body", new Vector3(0f, 1f, 0f));
            body.AddComponent<MeshRenderer>();

            GameObject models = Child(root, "Wheel Models", Vector3.zero);
            GameObject colliders = Child(root, "Wheel Colliders", Vector3.zero);

            RCC_CarControllerV3 car = root.AddComponent<RCC_CarControllerV3>();
            car.rigid = rigid;
            car.chassis = chassis;
            car.FrontLeftWheelCollider = Wheel(models, colliders, "FrontLeft", -1f, 1.4f);
            car.FrontRightWheelCollider = Wheel(models, colliders, "FrontRight", 1f, 1.4f);
            car.RearLeftWheelCollider = Wheel(models, colliders, "RearLeft", -1f, -1.4f);
            car.RearRightWheelCollider = Wheel(models, colliders, "RearRight", 1f, -1.4f);
            car.allWheelColliders = new[] { car.FrontLeftWheelCollider, car.FrontRightWheelCollider, car.RearLeftWheelCollider, car.RearRightWheelCollider };
            Assets.Fill(car, carName);

            GameObject hook = Child(root, "WinchPoint", new Vector3(0f, 0.8f, 1.8f));
            Winch winch = root.AddComponent<Winch>();
            winch.beginWinch = hook.transform;
            winch.winch = hook.AddComponent<LineRenderer>();
            return car;
        }

        /// <summary>One wheel: its model under "Wheel Models" and its colliders under "Wheel Colliders", at the side
        /// (x, right is +x: CarSettings widens the track along x) and along the car (z, forward); the default sizes RCC
        /// reads are the WheelCollider's and the model's.</summary>
        static RCC_WheelCollider Wheel(GameObject models, GameObject colliders, string name, float x, float z)
        {
            Vector3 position = new Vector3(x, 0.4f, z);
            GameObject model = Child(models, name, position);
            GameObject go = Child(colliders, name, position);
            WheelCollider wheelCollider = go.AddComponent<WheelCollider>();
            wheelCollider.radius = 0.4f;
            wheelCollider.suspensionDistance = 0.2f;

            RCC_WheelCollider wheel = go.AddComponent<RCC_WheelCollider>();
            wheel.wheelCollider = wheelCollider;
            wheel.wheelModel = model.transform;
            wheel.radius = wheelCollider.radius;
            wheel.defSize = wheelCollider.radius;
            wheel.defSuspension = wheelCollider.suspensionDistance;
            wheel.defSizeWheel = Vector3.one;
            wheel.dirtParticle = go.AddComponent<ParticleSystem>();
            return wheel;
        }

        static Transform Sphere(GameObject root, string name)
        {
            GameObject sphere = Child(root, name, Vector3.zero);
            sphere.AddComponent<MeshRenderer>();
            sphere.AddComponent<sphereContr>();
            return sphere.transform;
        }

        /// <summary>The body's material in its base colour (the garage saves its "_BaseColor" as the paint colour).</summary>
        static Material BodyMaterial(GameObject root)
        {
            CarSettings settings = root.GetComponent<CarSettings>();
            Material material = new Material();
            material.name = settings.name;
            material.SetColor("_BaseColor", settings.baseColor);
            return material;
        }
    }
}
