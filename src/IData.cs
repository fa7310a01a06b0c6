using UnityEngine;

/// <summary>
/// Every catalogue asset (cars, colours, flags, drivers, rewards...) shows a name and an icon
/// through this, so crate and daily rewards can list any of them.
/// </summary>
public interface IData
{
    string displayName { get; set; }
    Sprite icon { get; set; }
}
