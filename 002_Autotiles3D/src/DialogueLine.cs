/*
 * Serialisable record of one spoken line: speaker id, text, a StartCommand string gathered by
 * DialogueConversation for upcoming lines, and a voice line chosen by index or override name.
 */
using System;

[Serializable]
public class DialogueLine
{
    public string CharacterId;
    public string Speech;
    public string StartCommand;
    public int VoiceLineIndex;
    public string VoiceLineOverride = "";
    
    public DialogueLine(string characterId, string speech, string command, int voiceLine, string voiceLineOverride)
    {
        CharacterId = characterId;
        Speech = speech;
        StartCommand = command;
        VoiceLineIndex = voiceLine;
        VoiceLineOverride = voiceLineOverride;
    }
}
