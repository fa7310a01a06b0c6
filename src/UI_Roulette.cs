using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using CodeStage.AntiCheat.ObscuredTypes;

public class UI_Roulette : MonoBehaviour, IEnhancedScrollerDelegate
{
    public static UI_Roulette instance;
    //хат скроллер
    public EnhancedScroller hScroller;
    //цветочек префабы
    public EnhancedScrollerCellView cellViewPrefab;
    public EnhancedScroller.TweenType hScrollerTweenType = EnhancedScroller.TweenType.easeInOutSine;
    //время скролла
    public float hScrollerTweenTime = 5.0f;

    //окно по умолчанию для открытия бокса
    public GameObject go_OpenBox;
    //окно рулетки
    public GameObject go_Roulette;
    //окно награды
    public GameObject go_Reward;
    //отображение заполнения 10 боксов
    public Image img_progress;
    //отображение награди в окне дропа - иконка
    public Image img_Reward;
    //отображение награди в окне дропа - текст
    public Text txt_Reward;
    //btn на ads
    public GameObject buttonAds;
    //btn на close
    public GameObject buttonClose;

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        hScroller.Delegate = this;
    }

    private void OnEnable() {
        // Progress bar shows opened boxes out of 10, e.g. 3 gives 0.3.
        instance.img_progress.fillAmount = (ObscuredPrefs.GetInt("currentBox", 0)) / 10f;
    }

    // Update is called once per frame
    void Update()
    {

    }

    //клик по кнопке закрыть боксе
    public void Click_CloseBox(){
    
        if (AnalyticEvents.instance){
            AnalyticEvents.instance.Single_LootBox("close");
        }

        UI_Controller.instance.MenuWithTryNextLevel();

    }

    //клик по кнопке открыть боксе
    public void Click_OpenBox(){
        if (ObscuredPrefs.GetBool("firtsLootBox", true))
        {
            ObscuredPrefs.SetBool("firtsLootBox", false);
            ObscuredPrefs.Save();

            _openBox();
            return;
        }

        // Later boxes require a rewarded ad; _openBox unsubscribes itself so it runs once per ad.
        AdsManager.instance.AdsFinished += _openBox;
        AdsManager.instance.RewardedAds();
    }

    //клииал скрол
    public void Spin(){
        instance.img_progress.fillAmount = (ObscuredPrefs.GetInt("currentBox", 0)) / 10f;
        //если бокс первый то выскакивало 1/0-поправили так
        if (ObscuredPrefs.GetInt("currentBox",0) == 0){
            instance.img_progress.fillAmount = 1f;
        }
        
        instance.hScroller.Delegate = this;
        instance.hScroller.ReloadData();
        // Scrolls so the winning item stops in the centre; GetReward is timed to the same tween
        // length.
        instance.hScroller.JumpToDataIndex(RouletteController.instance.randItemID, 0.5f, 0.5f, true, hScrollerTweenType, hScrollerTweenTime, null,
                        EnhancedScroller.LoopJumpDirectionEnum.Closest);
        Invoke("GetReward", hScrollerTweenTime);
    }
    //открыть боксе
    public void _openBox(){
        AdsManager.instance.AdsFinished -= _openBox;
        
        if (AnalyticEvents.instance)
        {
            AnalyticEvents.instance.Single_LootBox("open");
        }

        instance.go_OpenBox.SetActive(false);
        instance.go_Roulette.SetActive(true);
        // Generates the items Spin displays, so this must run before Spin.
        RouletteController.instance.OpenBox();
    }

    //дроп
    void GetReward(){
        go_Reward.SetActive(true);
        // The prize shown and saved is the item at randItemID, the same one the scroller stopped
        // on.
        img_Reward.sprite = RouletteController.instance.items[RouletteController.instance.randItemID].icon;
        //выводим текст награды
        txt_Reward.text = RouletteController.instance.items[RouletteController.instance.randItemID].desc;
        //тут сохраняем награду локально
        RouletteController.instance.items[RouletteController.instance.randItemID].SaveReward();
    }

    //кол-во цветочков в рулетке
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return RouletteController.instance.items.Count;
    }

    //размер цветочка
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Fixed cell size in scroller units.
        return 200;
    }

    //код добавления цвеочка в рулетку
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        UI_RouletteItem cellView = scroller.GetCellView(cellViewPrefab) as UI_RouletteItem;
        cellView.name = "Item " + dataIndex.ToString();
        cellView.SetData(RouletteController.instance.items[dataIndex]);
        return cellView;
    }

}
