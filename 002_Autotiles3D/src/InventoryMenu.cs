/*
 * An inventory screen with top-bar tabs. TurnOn and TurnOff slide and fade the panel with unscaled
 * DOTween sequences. SwitchMenu treats the tab index as an item type, drops items whose count is
 * below one, and rebuilds the scroll grid and its description box. Input comes back only when the
 * open animation finishes, and it is turned off before closing starts.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class InventoryMenu : TopBarMenu
{
    public override void TurnOn()
    {
        // Kill with true first completes the old sequence, so its OnComplete runs; an interrupted
        // close therefore still calls base.TurnOff before the menu reopens.
        if (this._turnSequence != null)
        {
            TweenExtensions.Kill(this._turnSequence, true);
        }
        base.TurnOn();
        _turningOffOrOn = true;
        // After a 0.3 s delay, the panel slides up from 1100 units below to y -40 while fading in.
        rectTransform.anchoredPosition = new Vector2(-200f, -1100f);
        scrollGrid.descriptionBox.rectTransform.anchoredPosition = new Vector2(521f, -40f);
        canvasGroup.alpha = 0f;
        this._turnSequence = TweenSettingsExtensions.SetUpdate<Sequence>(DOTween.Sequence(), true);
        TweenSettingsExtensions.AppendInterval(this._turnSequence, 0.3f);
        TweenSettingsExtensions.Append(this._turnSequence, TweenSettingsExtensions.SetEase<DG.Tweening.Core.TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions>>(DG.Tweening.DOTweenModuleUI.DOFade(canvasGroup, 1f, 0.25f), Ease.Linear));
        TweenSettingsExtensions.Join(this._turnSequence, DG.Tweening.DOTweenModuleUI.DOAnchorPosY(rectTransform, -40f, 0.25f));
        TweenSettingsExtensions.OnComplete<Sequence>(this._turnSequence, delegate () { EnableInput(); _turningOffOrOn = false; });
    }

    public override void TurnOff()
    {
        DisableInput();
        if (this._turnSequence != null)
        {
            TweenExtensions.Kill(this._turnSequence, true);
        }
        _turningOffOrOn = true;
        this._turnSequence = TweenSettingsExtensions.SetUpdate<Sequence>(DOTween.Sequence(), true);
        TweenSettingsExtensions.Append(this._turnSequence, TweenSettingsExtensions.SetEase<DG.Tweening.Core.TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions>>(DG.Tweening.DOTweenModuleUI.DOFade(canvasGroup, 0f, 0.15f), Ease.Linear));
        TweenSettingsExtensions.Join(this._turnSequence, DG.Tweening.DOTweenModuleUI.DOAnchorPosY(rectTransform, -1100f, 0.5f));
        // base.TurnOff runs only once the 0.5 s slide down has finished.
        TweenSettingsExtensions.OnComplete<Sequence>(this._turnSequence, delegate() { _turningOffOrOn = false; base.TurnOff(); });
    }

    public override void SwitchMenu(int menu, bool playSound = true, int direction = 0)
    {
        base.SwitchMenu(menu, playSound, direction);
        // The tab index is cast straight to ItemType, so the tab order must match the enum's
        // order.
        InventoryItem.ItemType itemType = (InventoryItem.ItemType)menu;
        List<InventoryItem> items = PlayerInventory.GetAllItemsOfType(itemType);
        // Removal happens in a second pass, because removing from items while the foreach walks it
        // would throw.
        List<InventoryItem> usedUpItems = new List<InventoryItem>();
        foreach (InventoryItem inventoryItem in items)
        {
            if (PlayerInventory.GetItemCount(inventoryItem) < 1)
            {
                usedUpItems.Add(inventoryItem);
            }
        }
        foreach (InventoryItem item in usedUpItems)
        {
            items.Remove(item);
        }
        if (this._switchSequence != null)
        {
            TweenExtensions.Kill(this._switchSequence);
        }
        this._switchSequence = TweenSettingsExtensions.SetUpdate<Sequence>(DOTween.Sequence(), true);
        // The rebuild sits in a zero-delay call inside _switchSequence rather than running at
        // once. A later switch that kills the sequence before it plays therefore drops this
        // rebuild; items is captured by the closure.
        TweenSettingsExtensions.Append(this._switchSequence, DOVirtual.DelayedCall(0f, delegate() { scrollGrid.SetupGrid(items); scrollGrid.UpdateDescriptionPage(); }, true));
        TweenSettingsExtensions.AppendInterval(this._switchSequence, 0.25f);
    }

    protected override bool CloseMenu()
    {
        return base.CloseMenu();
    }

    private Sequence _turnSequence;

    public InventoryScrollGrid scrollGrid;
}
