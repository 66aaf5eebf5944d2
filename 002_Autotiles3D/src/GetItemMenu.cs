/*
 * Shows an item-get popup: SetItem loads an item's sprite and localized name, TurnOn plays an
 * unscaled intro sequence, and CloseMenu plays a short exit. Items queued with
 * AddPendingNotification are shown first in first out. When each exit completes, it either opens
 * the next queued item or asks SequenceTrigger to open a menu from a command. The static DemoEnd
 * flag is set when the item matches one particular inventory item; it swaps the labels, skips the
 * ready loop sound and stops accept from closing.
 */
using System.Collections.Generic;
using IxviVex.InputSystem;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NotificationRequest
{
    public InventoryItem Item;

    public NotificationRequest(InventoryItem item)
    {
        Item = item;
    }
}

public class GetItemMenu : MenuInput
{
    // Main panel
    public CanvasGroup canvasGroup;
    public RectTransform rectTransform;
    public LocalizableTMPText textLabel1;
    public LocalizableTMPText textLabel2;

    [Header("Item")]
    public Image itemImage;
    public TextMeshProUGUI textItemName;

    private Sequence _turnSequence;
    
    public InvestigateStarEffect stars;
    public Image detectiveImage;
    public Image spinStar;

    public RectTransform takeBox;
    public CanvasGroup belowStuffGroup;
    public GameObject normalBelow;
    public GameObject demoBelow;

    /// <summary>
    /// Set on each SetItem and read by TurnOn, TurnOff and AcceptDown.
    /// </summary>
    public static bool DemoEnd = false;

    private Vector2 startPos;
    private float endPosY;
   

    private AudioClipPlayer loopSound;

    private List<NotificationRequest> _pendingNotifications = new List<NotificationRequest>();

    public void AddPendingNotification(InventoryItem item)
    {
        _pendingNotifications.Add(new NotificationRequest(item));
    }
    
    public void SetItem(InventoryItem newItem)
    {
        // The panel starts 1100 units below and slides up to y 45 during the intro.
        startPos = new Vector2(0, -1100);
        endPosY = 45;

        itemImage.sprite = newItem.inventorySprite;
        textItemName.text = LocalizationService.CheckForSpecialCases(LocalizationService.GetLocalisedText(newItem.nameKey));
        DemoEnd = (newItem == PlayerInventory.GetItem<InventoryItem>("item_demo_steam"));
    }
    
    public override void TurnOn()
    {
        base.TurnOn();
        MenuService.Instance.SetBGFade(0.8f);
        
        // Killing any running intro or exit keeps the two from fighting. _turningOffOrOn stays
        // true until the intro completes, so AcceptDown ignores input in the meantime.
        _turnSequence?.Kill();
        _turningOffOrOn = true;
        rectTransform.anchoredPosition = startPos;
        canvasGroup.alpha = 0;
        belowStuffGroup.alpha = 0;
        
        demoBelow.SetActive(false);
        if (DemoEnd)
        {
            normalBelow.SetActive(false);
            textLabel1.Key = "Demo.Thanks";
            textLabel2.Key = "Demo.Thanks";
        }
        else
        {
            normalBelow.SetActive(true);
            textLabel1.Key = "Menu.GetItem.Add";
            textLabel2.Key = "Menu.GetItem.Add";
        }
        
        itemImage.transform.localScale = Vector3.zero;
        detectiveImage.rectTransform.anchoredPosition = new Vector2(1024, -72);
        takeBox.anchoredPosition = new Vector2(0, 250);
        spinStar.transform.localScale = Vector3.zero;
        // Unscaled update lets the sequence play while the time scale is zero.
        _turnSequence = DOTween.Sequence().SetUpdate(true);
        _turnSequence.AppendInterval(0.3f);
        
        _turnSequence.Append(canvasGroup.DOFade(1f, 0.25f).SetEase(Ease.Linear));
        _turnSequence.Join(DOVirtual.DelayedCall(0, delegate
                       {
                           AudioService.Instance.PlaySound("audio_ui_item_get");
                               if (!DemoEnd)
                               {
                                   loopSound = AudioService.Instance.PlaySound("audio_ui_item_ready_loop");
                               }
                       }, true));
        _turnSequence.Append(rectTransform.DOAnchorPosY(endPosY, 0.2f));
        _turnSequence.Append(itemImage.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack, 6f));
        _turnSequence.Join(DOVirtual.DelayedCall(0, delegate
        {
            stars.AnimateStars();
        }, true));
        _turnSequence.Append(spinStar.transform.DOScale(1f, 0.3f));
        _turnSequence.Append(detectiveImage.rectTransform.DOAnchorPosX(0f, 0.5f));
        _turnSequence.AppendInterval(0.15f);
       
        _turnSequence.Join(belowStuffGroup.DOFade(1, 0.4f));
        if (DemoEnd)
        {
            _turnSequence.Join(DOVirtual.DelayedCall(0, delegate
            {
                demoBelow.SetActive(true);
            }, true));
        }
        _turnSequence.AppendInterval(0.25f);
        // A Join that follows AppendInterval starts together with that interval, so the take box
        // rises to y 58 over 0.3 s as the 0.25 s pause begins.
        _turnSequence.Join(takeBox.DOAnchorPosY(58 , 0.3f));
        _turnSequence.AppendInterval(0.25f);
        _turnSequence.OnComplete(delegate
        {
            _turningOffOrOn = false;
        });
    }

    public override void TurnOff()
    {
        DisableInput();
        
        _turnSequence?.Kill();
        _turningOffOrOn = true;
        
        if (!DemoEnd)
        {
            loopSound.Return();
        }

        _turnSequence = DOTween.Sequence().SetUpdate(true);
        _turnSequence.Append(canvasGroup.DOFade(0f, 0.15f).SetEase(Ease.Linear));
        _turnSequence.Join(rectTransform.DOAnchorPosY(-1100, 0.5f));
        // Runs after the 0.5 s slide, which is the longer of the two joined tweens. The background
        // fade returns to 0.6 and base.TurnOff runs, then the queue or SequenceTrigger takes over.
        _turnSequence.OnComplete(delegate
        {
            MenuService.Instance.SetBGFade(0.6f);
            _turningOffOrOn = false;
            base.TurnOff();
            if (_pendingNotifications.Count > 0)
            {
                StartPendingNotification();
            }
            else
            {
                SequenceTrigger.TryOpenMenuFromCommand();
            }
        });
    }

    protected override void Update()
    {
        base.Update();
        // Turns the star 25 degrees per second on unscaled time, so it keeps spinning during a
        // pause.
        spinStar.transform.localEulerAngles += new Vector3(0, 0, Time.unscaledDeltaTime * 25);
    }

    protected override void AcceptDown()
    {
        base.AcceptDown();
        if (!_turningOffOrOn)
        {
            if (!DemoEnd)
                CloseMenu();
        }
    }

    protected override void Mouse0Down()
    {
        // A left click counts as accept only while the mouse is driving menus.
        if (IxviVex.InputSystem.InputService.Instance.IsMousingMenus)
        {
            AcceptDown();
        }
    }

    public void CloseMenu()
    {
        TurnOff();
        AudioService.Instance.PlaySound("audio_ui_item_take");

        
        // While items are still queued the menu state is kept, because TurnOff's completion opens
        // the next one. Only the last close exits the menu and ends a running cutscene trigger.
        if (_pendingNotifications.Count == 0)
        {
            MenuService.Instance.ExitMenu(true);
            
            if(TriggerService.InCutscene)
                TriggerService.EndCurrentTrigger();
        }
    }
    
    public void TryShowPendingNotifications()
    {
        // If a menu is already open, the items just stay queued.
        if (_pendingNotifications.Count > 0 && !MenuService.Instance.IsInMenu())
        {
            MenuService.Instance.EnterMenu(true);
            StartPendingNotification();
        }
    }

    private void StartPendingNotification()
    {
        // The request is removed before it is shown, so each one appears once; a null item reuses
        // whatever SetItem last loaded.
        NotificationRequest request = _pendingNotifications[0];
        _pendingNotifications.RemoveAt(0);

        if (request.Item != null)
        {
            SetItem(request.Item);
        }
        TurnOn();
    }
}
