/*
 * Opens a loot box by building a strip of 90 rewards, each drawn by weighted chance ranges as a
 * car, money, experience, a disk or a tire from CarsList, and picks randItemID as the winning
 * index. A box counter kept in ObscuredPrefs wraps on the tenth box and then forces a car at index
 * 45. RouletteItem holds a reward's property array and icon and builds its display text from them.
 * Its SaveReward grants the reward through prefs or PlayerInfo and then calls the PlayFab save.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class RouletteController : MonoBehaviour
{
    public static RouletteController instance;

    public Sprite icon_money;
    public Sprite icon_exp;

    /// <summary>
    /// The chances are not normalised: GenerateReward stacks them into consecutive ranges on a 0 to
    /// 99 roll, cars first, and tires take every roll above the disk range.
    /// </summary>
    [Header("от 0 до 100%")]
    public float chance_Money = 25f;
    public float chance_Exp = 25f;
    public float chance_Cars = 10f;
    public float chance_Disks = 20f;
    public float chance_Tires = 20f;

    [Header("id иконки как в префабах wheels и truckWheels")]
    public List<Sprite> list_disks;
    public List<Sprite> list_disksTruck;
    public List<Sprite> list_tires;
    public List<Sprite> list_tiresTruck;
    /// <summary>
    /// Each array holds a min and a max; integer Random.Range excludes the max, so 0 and 1000 give
    /// 0 to 999.
    /// </summary>
    public int[] range_Money = new int[2] { 0, 1000 };
    public int[] range_Exp = new int[2] { 0, 1000 };
    public List<RouletteItem> items;

    /// <summary>
    /// currentBox mirrors the saved box counter; randItemID is the winning index in items, 30 to
    /// 59, or 45 in a car box.
    /// </summary>
    public int currentBox;
    public bool isCarBox;
    public int randItemID;

    private void Awake(){
        // Only the first controller survives and persists across scene loads; a later duplicate
        // destroys its own game object.
        if (instance != null)
        {
            Destroy(gameObject);
            Destroy(this);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(this);
    }

    void Start()
    {

    }

    void Update()
    {

    }

    //generate
    public void OpenBox(){
        // isCarBox defaults to true only while its key is unset, and it is saved as false below on
        // every call, so after the first box a car box comes only from the wrap.
        currentBox = ObscuredPrefs.GetInt("currentBox", currentBox);
        isCarBox = ObscuredPrefs.GetBool("isCarBox", true);
        currentBox++;
        // Trace: a stored 9 becomes 10, wraps to 0 and makes this a car box; a stored 3 becomes 4
        // and gives a normal box.
        if (currentBox >= 10){
            currentBox = 0;
            isCarBox = true;
        }
        ObscuredPrefs.SetInt("currentBox", currentBox);
        ObscuredPrefs.SetBool("isCarBox", false);
        //каждый 10 бокс машина
        randItemID = Random.Range(30, 60);

        if (isCarBox)
        {
            randItemID = 45;
        }
        items = new List<RouletteItem>();
        for (int i = 0; i < 90; i++)
        {
            // In a car box only item 45, the forced winner, is sure to be a car; the other 89
            // items are drawn normally.
            items.Add(GenerateReward(isCarBox ? (i == 45 ? true : false) : false));
        }
    }

    private RouletteItem GenerateReward(bool isCar){
        // The integer overload makes rand a whole number from 0 to 99; with the default chances, 0
        // to 10 gives a car, 11 to 35 money, 36 to 60 experience, 61 to 80 a disk and 81 to 99 a
        // tire.
        float rand = Random.Range(0, 100);
        if (isCar)
        {
            // chance_Cars lands in the car range because that range's upper bound is inclusive.
            rand = chance_Cars;
        }
        //car
        if (rand >= 0 && rand <= chance_Cars){
            int index = Random.Range(0, CarsList.instance.cars.Length);
            string[] property = new string[2];
            //идентификатор вид награды
            property[0] = "car";
            //id объкта
            property[1] = CarsList.instance.cars[index].name;
            // The icon comes from the car's CarSettings component, so every prefab in
            // CarsList.cars needs one.
            Sprite icon = CarsList.instance.cars[index].GetComponent<CarSettings>().icon;

            return new RouletteItem(icon, property);
        }
        //money
        else if (rand > chance_Cars && rand <= chance_Cars + chance_Money)
        {
            string[] property = new string[2];
            //идентификатор вид награды
            property[0] = "money";
            //id объкта
            property[1] = "" + Mathf.RoundToInt(Random.Range(range_Money[0], range_Money[1]));

            return new RouletteItem(icon_money, property);
        }
        //exp
        else if (rand > chance_Cars + chance_Money && rand <= chance_Cars + chance_Money + chance_Exp)
        {
            string[] property = new string[2];
            //идентификатор вид награды
            property[0] = "exp";
            //id объкта
            property[1] = "" + Mathf.RoundToInt(Random.Range(range_Exp[0], range_Exp[1]));

            return new RouletteItem(icon_exp, property);
        }
        //disk
        else if (rand > chance_Cars + chance_Money + chance_Exp && rand <= chance_Cars + chance_Money + chance_Exp + chance_Disks)
        {
            //если кетегория пустая выдаем случайный диск
            GameObject car = CarsList.instance.cars[Random.Range(0, CarsList.instance.cars.Length)];
            int index = 0;
            // With no truck disks, the car is replaced by GetRandomCarByType(0) and the index is
            // drawn from diskTire; otherwise the drawn car's typeCar picks the set, 0 using
            // diskTire and any other value diskTireTrucks.
            if (CarsList.instance.diskTireTrucks.disks.Length == 0)
            {
                car = CarsList.instance.GetRandomCarByType(0);
                index = Mathf.RoundToInt(Random.Range(0, CarsList.instance.diskTire.disks.Length));
            }else{
                if (car.GetComponent<CarSettings>().typeCar == 0)
                {
                    index = Mathf.RoundToInt(Random.Range(0, CarsList.instance.diskTire.disks.Length));
                }
                else
                {
                    index = Mathf.RoundToInt(Random.Range(0, CarsList.instance.diskTireTrucks.disks.Length));
                }
            }

            string[] property = new string[3];
            //идентификатор вид награды
            property[0] = "disk";
            //id объкта
            property[1] = car.name;
            //id диска в машине
            property[2] = "" + index;
            Sprite icon = null;
            // The same typeCar test picks the icon list, indexed by the disk index, so list_disks
            // and list_disksTruck need at least as many entries as their disk sets.
            if (car.GetComponent<CarSettings>().typeCar == 0)
            {
                icon = list_disks[index];
            }
            else
            {
                icon = list_disksTruck[index];
            }
            return new RouletteItem(icon, property);
        }
        //tire
        else if (rand > chance_Cars + chance_Money + chance_Exp + chance_Disks)
        {
            //если кетегория пустая выдаем случайную шину
            GameObject car = CarsList.instance.cars[Random.Range(0, CarsList.instance.cars.Length)];
            int index = 0;
            // Same selection as for disks, using the tire sets and tire icon lists.
            if (CarsList.instance.diskTireTrucks.tires.Length == 0)
            {
                car = CarsList.instance.GetRandomCarByType(0);
                index = Mathf.RoundToInt(Random.Range(0, CarsList.instance.diskTire.tires.Length));
            }else{
                if (car.GetComponent<CarSettings>().typeCar == 0)
                {
                    index = Mathf.RoundToInt(Random.Range(0, CarsList.instance.diskTire.tires.Length));
                }
                else
                {
                    index = Mathf.RoundToInt(Random.Range(0, CarsList.instance.diskTireTrucks.tires.Length));
                }
            }
            

            string[] property = new string[3];
            //идентификатор вид награды
            property[0] = "tire";
            //id объкта
            property[1] = car.name;
            //id шины в машине
            property[2] = "" + index;
            Sprite icon = null;
            if (car.GetComponent<CarSettings>().typeCar == 0){
                icon = list_tires[index];
            }
            else
            {
                icon = list_tiresTruck[index];
            }
            return new RouletteItem(icon, property);
        }

        //error
        return null;
    }

    public void SaveReward(RouletteItem reward)
    {
    }
}

//хранить данные о награде
public class RouletteItem
{
    //идентификатор вид награды, id объкта, id объкта в машине
    public string[] property;
    public Sprite icon;
    public string desc;

    /// <summary>
    /// The description is built during construction, so property[0] must already hold the reward
    /// kind.
    /// </summary>
    public RouletteItem(Sprite icon_, string[] property_)
    {
        this.property = property_;
        this.icon = icon_;
        GenerateDesc();
    }

    void GenerateDesc(){
        // Money and experience show the amount prefixed with x; disk and tire show the localised
        // word followed by the car name.
        switch (property[0])
        {
            case "car":
                desc = property[1];
                break;
            case "money":
                desc = "x" + property[1];
                break;
            case "exp":
                desc = "x" + property[1];
                break;
            case "disk":
                desc = SmartLocalization.Localisation.instance.GetText("disk") + " " + property[1];
                break;
            case "tire":
                desc = SmartLocalization.Localisation.instance.GetText("tire") + " " + property[1];
                break;
            default:
                break;
        }
    }

    public void SaveReward(){
        //props.0-тип награды, props.1-id объкта, props.2-id объкта в машине(нужно при выводе модельки машины в рулетке с правильным диском)
        switch (property[0])
        {
            case "car":
                //car
                ObscuredPrefs.SetBool(property[1], true);
                break;
            case "money":
                // The amount was written as an integer string in GenerateReward, so Int32.Parse
                // reads it back.
                PlayerInfo.SetCurrency(Currency.MoneySingle, true, System.Int32.Parse(property[1]));
                break;
            case "exp":
                PlayerInfo.SetCurrency(Currency.ExpSingle, true, System.Int32.Parse(property[1]));
                break;
            case "disk":
                // The key is the car name, then (Clone)diskOpen, then the index; for example, Car1
                // with index 2 gives Car1(Clone)diskOpen2.
                ObscuredPrefs.SetBool(property[1] + "(Clone)diskOpen" + property[2], true);
                break;
            case "tire":
                ObscuredPrefs.SetBool(property[1] + "(Clone)tireOpen" + property[2], true);
                break;
        }
        // Runs for every kind, including one that no case matched.
        PlayfabController.instance.SaveDataToPlayfab();
    }
}
