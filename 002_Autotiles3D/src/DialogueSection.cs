/*
 * Serialisable data for a section: its ordered lines and the end options offered after them. An
 * option with an empty StateCheck is always offered. Index is 0-based and shifted by one for
 * localisation lookups.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DialogueSectionEndOption
{
    public string StateCheck, NextSectionId, EndCommand, OptionText;
    public bool IsEnd;
    public int Index;

    public DialogueSectionEndOption(string check, bool end, string nextSection, string command, string text, int index)
    {
        StateCheck = check;
        IsEnd = end;
        NextSectionId = nextSection;
        EndCommand = command;
        OptionText = text;
        Index = index;
    }
}

[Serializable]
public class DialogueSection
{
    public string Id;
    public List<DialogueLine> Lines;
    public List<DialogueSectionEndOption> EndOptions;
    
    public DialogueSection(string id)
    {
        Id = id;
        Lines = new List<DialogueLine>();
        EndOptions = new List<DialogueSectionEndOption>();
    }
}
