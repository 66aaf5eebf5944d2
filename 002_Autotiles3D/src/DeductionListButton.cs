/*
 * A list entry for one deduction. It shows the deduction's name and either a tick when complete or
 * an unlocked/total word count, and on hover it expands a panel of clue-word labels for the words
 * the player holds. Labels are kept in clueWords and reused by index. Missing labels are made from
 * the prefab and extra ones are destroyed. The panel height goes out through OnExpandButton so a
 * listener can move the other entries. Setup runs on every enable, and disabling collapses an open
 * panel.
 */
using System.Collections.Generic;
using IxviVex.InputSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;

public class DeductionListButton : ChangeColorTextButton
{
    public List<LocalizableTMPText> clueWords = new List<LocalizableTMPText>();

    public DeductionSO deductionSO;

    public LocalizableTMPText nameLabel;
    public TextMeshProUGUI wordNumberText;
    public Color allWordColor, someWordColor;

    public GameObject tick;
    public Color completeColorEntered, completeColorClicked;

    public RectTransform allClueArea;
    public GameObject deductionClueWordPrefab;

    //This button is expanded, expand gets size, move everything down (bool, height)
    public Action<bool, DeductionListButton, float> OnExpandButton;

    /// <summary>
    /// Lets a deduction that is already complete still expand; cleared on each enable.
    /// </summary>
    [HideInInspector] public bool completeJustNow = false;

    protected override void OnEnable()
    {
        completeJustNow = false;
        base.OnEnable();
        Setup();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Collapses on disable so the panel and listeners start from the closed state next time.
        if(allClueArea.gameObject.activeSelf)
            ExpandButton(false);
    }

    public void Setup()
    {
        nameLabel.Key = deductionSO.NameKey;
        if (DeductionWordMenu.IsDeductionComplete(deductionSO))
        {
            wordNumberText.gameObject.SetActive(false);
            tick.SetActive(true);
            enteredColor = completeColorEntered;
            clickedColor = completeColorClicked;

            // Complete deductions drop all their labels, since ExpandButton refuses to expand them
            // unless completeJustNow is set.
            foreach (LocalizableTMPText clueWord in clueWords)
            {
                Destroy(clueWord.gameObject);
            }
            clueWords.Clear();
        }
        else
        {
            wordNumberText.gameObject.SetActive(true);
            tick.SetActive(false);
            enteredColor = deductionSO.normal;
            clickedColor = deductionSO.clicked;
            Vector2Int unlockedWordsTotal = deductionSO.GetUnlockedWordsTotal();

            wordNumberText.text = unlockedWordsTotal.x.ToString() + "/" + unlockedWordsTotal.y.ToString();
            // For example, 3/5 uses someWordColor and 5/5 uses allWordColor.
            wordNumberText.color = (unlockedWordsTotal.x == unlockedWordsTotal.y) ? allWordColor : someWordColor;
        }
    }

    public override void OnPointerEntered()
    {
        // Hover is ignored while InputService reports IsMousingMenus, so neither the color state
        // nor the panel changes.
        if (InputService.Instance.IsMousingMenus)
            return;
        base.OnPointerEntered();
        ExpandButton(true);
    }

    public override void OnPointerExited()
    {
        if (InputService.Instance.IsMousingMenus)
            return;
        base.OnPointerExited();
        ExpandButton(false);
    }

    public void ExpandButton(bool expand)
    {
        // Returns without notifying listeners when the panel is already in the requested state, or
        // when the deduction is complete and not just completed.
        if(expand == allClueArea.gameObject.activeSelf || (DeductionWordMenu.IsDeductionComplete(deductionSO) && !completeJustNow))
        {
            return;
        }
        float prior = allClueArea.sizeDelta.y;
        allClueArea.gameObject.SetActive(expand);
        if (expand)
        {
            int undestroyedWords = 0;

            foreach(InventoryItem wordItem in deductionSO.allWordList)
            {
                // Only held words that are not of the Suspect type get a label, and
                // undestroyedWords counts them.
                if (PlayerInventory.HasItem(wordItem) && wordItem.wordType != InventoryItem.WordType.Suspect)
                {
                    undestroyedWords++;
                    LocalizableTMPText clueWord;

                    if(clueWords.Count <= undestroyedWords)
                    {
                        clueWord = Instantiate(deductionClueWordPrefab, allClueArea.transform).GetComponent<LocalizableTMPText>();
                        clueWords.Add(clueWord);
                    }

                    // The label for the current word sits at index undestroyedWords - 1. It takes
                    // the word's name key and the second color from the word-type color set.
                    clueWord = clueWords[undestroyedWords - 1];
                    clueWord.Key = wordItem.nameKey;
                    clueWord.GetText().color = WordButtonColorsService.Instance.GetWordColor(wordItem.wordType)[1];
                }
            }

            //Destroy unneeded labels... most of the time.
            for (int i = clueWords.Count-1; i >= undestroyedWords; i--)
            {
                // Walks back from the end so RemoveAt does not shift indices still to be visited,
                // leaving exactly undestroyedWords labels.
                Destroy(clueWords[i].gameObject);
                clueWords.RemoveAt(i);
            }

            // Three labels per row at 38 units each, plus 30 padding when any row exists. For
            // example, 4 words give ceil(1.33) = 2 rows, so 76 + 30 = 106; 0 words give 0.
            float height = (Mathf.CeilToInt(undestroyedWords / 3f) * 38);

            if (height > 0f)
                height += 30f;

            allClueArea.sizeDelta = new Vector2(allClueArea.sizeDelta.x, height);
        }
        // On collapse the size is not changed, so listeners receive the last expanded height
        // together with expand = false.
        OnExpandButton?.Invoke(expand, this, allClueArea.sizeDelta.y);
    }

    protected override ButtonState ChangeState(ButtonState state)
    {
        return base.ChangeState(state);
    }

    public void ForcePointerExit()
    {
        // Runs only the base exit behaviour, skipping the IsMousingMenus check and without
        // collapsing the panel.
        base.OnPointerExited();
    }
}
