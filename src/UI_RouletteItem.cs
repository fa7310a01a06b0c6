using UnityEngine;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class UI_RouletteItem : EnhancedScrollerCellView
{
    //рефка на объект рулетки
    private RouletteItem item;
    //отображение описания в цвечке рулеткси
    public Text txt;
    //отображение иконки в цвечке рулеткси
    public Image img;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Cells are recycled, so all displayed fields are overwritten on every assignment.
    /// </summary>
    public void SetData(RouletteItem item_){
        this.item = item_;
        txt.text = item.desc;
        img.sprite = item.icon;
    }
}
