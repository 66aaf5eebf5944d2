/*
 * Holds one conversation as named sections of lines and moves a cursor through them.
 * StartConversation chooses a section and sets the line index to 0. It takes the StartSection key
 * if present, otherwise the first section the dictionary yields, and then overrides that with the
 * first StartSectionCheck whose condition passes. The line getters then move or read that index
 * inside _currentSection. ChangeCurrentSection jumps to another section with index -1.
 * GetFinalOptions filters the current section's end options by their conditions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StartSectionCheck
{
    public string startSection, StateCheck;

    public StartSectionCheck(string section, string check)
    {
        startSection = section;
        StateCheck = check;
    }
}

[Serializable]
public class DialogueConversation
{
    public enum ShotType
    {
        None,
        One,
        Two,
        Three,
        Infinite
    }

    public enum DialogueType
    {
        SpeechBubble,
        Cutscene
    }

    public DialogueType type;
    public string Id, StartSection;

    public List<StartSectionCheck> StartSectionChecks;
    public GenericDictionary<string, DialogueSection> Sections;
    public ShotType OneShot;
    public int Plays;
    
    /// <summary>
    /// Public because DialogueOptionButton reads its Id to look up localised option text.
    /// </summary>
    public DialogueSection _currentSection;
    private int _currentIndex;
    
    public DialogueConversation(string id)
    {
        Id = id;
        Sections = new GenericDictionary<string, DialogueSection>();
        StartSectionChecks = new List<StartSectionCheck>();
        StartSection = "";
    }

    public int GetIndex()
    {
        return _currentIndex;
    }
    
    public void ChangeCurrentSection(string section)
    {
        _currentSection = Sections[section];
        _currentIndex = -1;
    }

    public void ChangeStartSection(string section) {
        StartSection = section;
    }

    public DialogueLine StartConversation()
    {
        // Each call adds one play before any section is chosen.
        Plays++;
        if (Sections.ContainsKey(StartSection))
        { 
            _currentSection = Sections[StartSection];
        }
        else
        {
            foreach (var sec in Sections.Values)
            {
                _currentSection = sec;
                break;
            }
        }

        // These checks run after the default pick, and the first passing one wins, so list order
        // sets priority.
        foreach (var startSectionCheck in StartSectionChecks)
        {
            if (BoolService.CheckCondition(startSectionCheck.StateCheck))
            {
                _currentSection = Sections[startSectionCheck.startSection];
                break;
            }
        }

        _currentIndex = 0;
        
        return _currentSection.Lines[_currentIndex];
    }

    public bool IsLineEndOfSection()
    {
        // True on the last line: with 3 lines, index 1 gives 1 >= 2, which is false, and index 2
        // gives true. An empty section gives -1 >= -1, so it counts as ended.
        return _currentIndex >= _currentSection.Lines.Count - 1;
    }

    //Gets end options based on condition checks
    public List<DialogueSectionEndOption> GetFinalOptions()
    {
        List<DialogueSectionEndOption> options = new List<DialogueSectionEndOption>();

        // Options with an empty StateCheck are always kept, and a failing conditional option is
        // dropped. A passing conditional option with empty OptionText throws away everything
        // gathered and returns alone. For example, with A (no check), B (check passes, no text)
        // and C, the result is just B.
        foreach (var option in _currentSection.EndOptions)
        {
            if (option.StateCheck.Length == 0) options.Add(option);
            else
            {
                if (BoolService.CheckCondition(option.StateCheck))
                {
                    if (option.OptionText == "")
                    {
                        options = new List<DialogueSectionEndOption>() { option };
                        return options;
                    }
                    options.Add(option);
                }
            }
        }

        return options;
    }

    public DialogueLine GetNextLine()
    {
        // The index is clamped, so at the last line it stays put and the same line is returned
        // again: with 3 lines, index 2 stays 2.
        if(_currentIndex < _currentSection.Lines.Count - 1)
            _currentIndex++;
        return _currentSection.Lines[_currentIndex];
    }

    public DialogueLine GetCurrentLine()
    {
        return _currentSection.Lines[_currentIndex];
    }

    public DialogueLine SetToFinalLine()
    {
        // Moves the cursor to the end, unlike GetFinalLine, which only reads.
        _currentIndex = _currentSection.Lines.Count - 1;
        return _currentSection.Lines[_currentIndex];
    }

    public DialogueLine GetFinalLine()
    {
        return _currentSection.Lines[_currentSection.Lines.Count - 1];
    }

    public List<string> GetFutureCommandsInSection()
    {
        List<string> commands = new List<string>();

        // Collects, in order, the non-empty StartCommand of each line after the current index; the
        // result is empty when the cursor is already at the end.
        if (!IsLineEndOfSection())
        {
            for (int i = _currentIndex + 1; i < _currentSection.Lines.Count; i++)
            {
                if (_currentSection.Lines[i].StartCommand.Length != 0) commands.Add(_currentSection.Lines[i].StartCommand);
            }
        }

        return commands;
    }
}
