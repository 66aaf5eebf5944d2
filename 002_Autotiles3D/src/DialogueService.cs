/*
 * Loads each conversation TextAsset into a static dictionary keyed by asset name when the
 * surviving instance wakes. Conversations are then started by name on either the speech bubble or
 * the cutscene view, chosen by the type read from the file. ConvertFile parses the line-based
 * script format into sections, dialogue lines and end options. EndedConversation hides both views
 * and either chains into NextConversation or hands off to SequenceTrigger. Start sections and play
 * counts live on the shared conversation objects, so the static save and load methods read and
 * overwrite that same state, and IsConversationExhausted checks it against the shot type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public class DialogueService : MonoBehaviour
{
	public static DialogueService Instance;

	public DialogueCutscene dialogueCutscene;
	public DialogueSpeechBubble dialogueSpeechBubble;
	public BaseDialogue CurrentDialogue;

	public List<TextAsset> conversations;
	private static Dictionary<string, DialogueConversation> _conversationDict = new();
	public string NextConversation;
	public static Action OnEndedConversation;
	public static Action OnStartConversation;
	public static bool InDialogue = false;

	private void Awake()
	{
		// Only the first instance survives. Later ones are destroyed and return before parsing, so
		// they never rebuild the static dictionary.
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			Destroy(gameObject);
			return;
		}

		_conversationDict = new Dictionary<string, DialogueConversation>();
		foreach (TextAsset rawData in conversations)
		{
			if (rawData == null)
			{
				continue;
			}

			// Keys are asset names. A second asset with the same name is logged and skipped, so
			// the first one is kept.
			if (!_conversationDict.ContainsKey(rawData.name))
			{
				var conversation = ConvertFile(rawData);

				_conversationDict.Add(rawData.name, conversation);
			}
			else
			{
				DebugService.Log("Already contains conversation: " + rawData.name);
			}
		}
	}

	private void OutputTextLineFile()
	{
		string allText = "";
		foreach (var conv in _conversationDict)
		{
			if (conv.Value.type == DialogueConversation.DialogueType.Cutscene)
			{
				foreach (var section in conv.Value.Sections)
				{
					foreach (var line in section.Value.Lines)
					{
						allText += line.Speech + "\n";
					}
				}
			}
		}

		File.WriteAllText(string.Format("{0}/testLocalisationOutput.txt", Application.streamingAssetsPath), allText);
	}

	public void EndConversationEarly()
	{
		if (InDialogue)
		{
			CurrentDialogue.KillConversation();
		}
	}

	public void PlayConversation(string convoName)
	{
		// An unknown name is only logged; the player path, HUD and start event are left untouched.
		if (_conversationDict.ContainsKey(convoName))
		{
			DialogueConversation conv = _conversationDict[convoName];
			DialogueConversation.DialogueType type = conv.type;

			// The player is stopped before either view starts. Each view is fetched through
			// CanvasFinder the first time it is needed while its field is still null.
			PlayerUnit.Instance.StopPath();
			switch (type)
			{
				case DialogueConversation.DialogueType.SpeechBubble:

					if (dialogueSpeechBubble == null)
					{
						dialogueSpeechBubble = CanvasFinder.Instance.speech;
					}

					dialogueSpeechBubble.StartConversation(conv);
					CurrentDialogue = dialogueSpeechBubble;
					break;
				case DialogueConversation.DialogueType.Cutscene:

					if (dialogueCutscene == null)
					{
						dialogueCutscene = CanvasFinder.Instance.cutscene;
					}


					dialogueCutscene.StartConversation(conv);
					CurrentDialogue = dialogueCutscene;
					break;
			}

			// This also runs for a type that matches neither case, and then CurrentDialogue keeps
			// its previous value.
			MenuService.Instance.HideHud(true);
			OnStartConversation?.Invoke();
		}
		else
		{
			DebugService.Log("conversation not found: " + convoName);
		}
	}

	public void EndedConversation()
	{
		if (dialogueCutscene != null)
		{
			dialogueCutscene.gameObject.SetActive(false);
		}

		if (dialogueSpeechBubble != null)
		{
			dialogueSpeechBubble.gameObject.SetActive(false);
		}

		if (CameraFollow.Instance != null)
		{
			CameraFollow.Instance.TeleportToFinalPointOnPath();
		}


		OnEndedConversation?.Invoke();


		// A queued conversation is played and then cleared, so it chains only once. When nothing
		// is queued, control passes to SequenceTrigger instead.
		if (NextConversation != "" && NextConversation != null)
		{
			PlayConversation(NextConversation);
			NextConversation = "";
		}
		else
		{
			SequenceTrigger.TryOpenMenuFromCommand();
		}
	}

	public static DialogueConversation ConvertFile(TextAsset data)
	{
		// Create conversation
		DialogueConversation conversation = new DialogueConversation(data.name);

		// Split data into lines
		string[] lines = Regex.Split(data.text, "\n|\r|\r\n");

		// Create section for that conversation
		bool creatingSection = false;
		// currentEmotion applies only to the next dialogue line. endOptionIndex numbers
		// consecutive end-check lines from 0. voiceLineIndex counts dialogue lines across the
		// whole file, not per section, starting at 1.
		string currentEmotion = "";
		DialogueSection currentSection = null;
		int voiceLineIndex = 0;
		int endOptionIndex = -1;
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].Trim();
			// Splitting on "\r" before "\r\n" leaves an empty entry inside each CRLF. Those
			// entries, blank lines and lines starting with # are all skipped here.
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}

			// These keywords are tested before the section state, so they are recognised inside
			// section bodies too. For "start-section [Intro] flagA", the check is built from
			// "flagA" with section id "Intro"; a line with fewer than three words is ignored.
			if (line.StartsWith("start-section"))
			{
				string[] splitLine = line.Split(' ');
				if (splitLine.Length >= 3)
				{
					string sectionId = splitLine[1].Trim(new[] { '[', ']' });
					var startSectionCheck = new StartSectionCheck(splitLine[2], sectionId);
					conversation.StartSectionChecks.Add(startSectionCheck);
				}
			}
			else if (line.StartsWith("ONE-SHOT"))
			{
				conversation.OneShot = DialogueConversation.ShotType.One;
			}
			else if (line.StartsWith("TWO-SHOT"))
			{
				conversation.OneShot = DialogueConversation.ShotType.Two;
			}
			else if (line.StartsWith("THREE-SHOT"))
			{
				conversation.OneShot = DialogueConversation.ShotType.Three;
			}
			else if (line.StartsWith("NO-SHOT"))
			{
				conversation.OneShot = DialogueConversation.ShotType.Infinite;
			}
			else if (line.StartsWith("CUTSCENE"))
			{
				conversation.type = DialogueConversation.DialogueType.Cutscene;
			}
			else if (line.StartsWith("SPEECH"))
			{
				conversation.type = DialogueConversation.DialogueType.SpeechBubble;
			}
			else
			{
				// Outside a section, only a "section Id" line does anything and all other lines
				// are dropped. The first section opened becomes the start section while
				// StartSection is still empty.
				if (!creatingSection)
				{
					if (line.StartsWith("section"))
					{
						creatingSection = true;
						currentSection = new DialogueSection(line.Split(' ')[1]);
						if (conversation.StartSection == "")
						{
							conversation.StartSection = currentSection.Id;
						}
					}
				}
				else
				{
					if (line.StartsWith("{"))
					{
						endOptionIndex = -1;
					}
					else if (line.StartsWith("}"))
					{
						// Dictionary.Add throws if two sections in one file share an id.
						creatingSection = false;
						endOptionIndex = -1;
						conversation.Sections.Add(currentSection.Id, currentSection);
						currentSection = null;
					}
					else if (line.StartsWith("["))
					{
						// do emotions, look for emotion name for reference from file conversation folder
						currentEmotion = line.Trim(new[] { '[', ']' });
					}
					else if (line.StartsWith("end-check"))
					{
						// Worked example: "end-check [Flag] Id Next [Cmd] = Go" gives stateCheck
						// "Flag", endDialogue false, nextSectionId "Next", endCommand "Cmd",
						// option text "Go", and index 0 if it is the first of a run. With
						// "end-dialogue" in place of "Id", endDialogue is true.
						endOptionIndex++;
						// Expected form is "end-check [StateCheck]? end-dialogue|Id NextSectionId
						// [EndCommand]? = OptionText". The optional bracketed state check shifts
						// every later word by one.
						string[] splitLine = line.Split(new[] { " = " }, StringSplitOptions.None);
						string[] sectionEnd = splitLine[0].Split(' ');

						int sectionEndIndex = 1;

						// for some reason, it has some in the format of: end-check [StateCheck] Id
						string stateCheck = "";
						if (sectionEnd[sectionEndIndex].StartsWith("["))
						{
							stateCheck = sectionEnd[1].Trim(new[] { '[', ']' });
							sectionEndIndex++;
						}

						bool endDialogue = sectionEnd[sectionEndIndex] == "end-dialogue";
						sectionEndIndex++;
						string nextSectionId = sectionEnd[sectionEndIndex];
						sectionEndIndex++;

						string endCommand = "";
						if (sectionEndIndex < sectionEnd.Length)
						{
							endCommand = sectionEnd[sectionEndIndex].Trim(new[] { '[', ']' });
						}

						string optionText = "";
						if (splitLine.Length > 1)
						{
							optionText = splitLine[1];
						}

						DialogueSectionEndOption endOption = new DialogueSectionEndOption(stateCheck,
							endDialogue, nextSectionId, endCommand, optionText, endOptionIndex);
						currentSection.EndOptions.Add(endOption);
					}
					else
					{
						// Any dialogue line restarts option numbering. "Name extra = Hello = hint"
						// gives character "Name", speech "Hello" and hint "hint". A line without "
						// = " throws when splitLine[1] is read.
						endOptionIndex = -1;

						string[] splitLine = line.Split(new[] { " = " }, StringSplitOptions.None);
						string characterName = splitLine[0].Split(' ')[0];
						voiceLineIndex++;
						string speech = splitLine[1];
						string hintText = "";
						if (splitLine.Length > 2)
						{
							hintText = splitLine[2];
						}

						DialogueLine dialogueLine =
							new DialogueLine(characterName, speech, currentEmotion, voiceLineIndex, hintText);

						currentSection.Lines.Add(dialogueLine);

						// refresh emotion so that if the person is the same as last time, but don't use same emotion, they don't use the last line to speak.
						currentEmotion = "";
					}
				}
			}
		}

		return conversation;
	}

	public static Dictionary<string, string> SaveConversationStarts()
	{
		Dictionary<string, string> starts = new Dictionary<string, string>();
		foreach (KeyValuePair<string, DialogueConversation> dialogueConversation in _conversationDict)
		{
			// string copy so that later on if the values get changed, that won't affect this save data
			starts.Add(dialogueConversation.Key, string.Copy(dialogueConversation.Value.StartSection));
		}

		return starts;
	}

	public static void LoadConversationStarts(Dictionary<string, string> starts)
	{
		// A null dictionary leaves the current starts alone. Otherwise every start is cleared
		// first, so a conversation absent from the save ends up with an empty start section, and
		// saved keys with no loaded conversation are ignored.
		if (starts != null)
		{
			foreach (var script in _conversationDict.Values)
			{
				script.StartSection = "";
			}

			foreach (KeyValuePair<string, string> savedStart in starts)
			{
				if (_conversationDict.ContainsKey(savedStart.Key))
				{
					_conversationDict[savedStart.Key].ChangeStartSection(string.Copy(savedStart.Value));
				}
			}
		}
	}

	public static Dictionary<string, int> SaveConversationPlays()
	{
		Dictionary<string, int> plays = new Dictionary<string, int>();

		foreach (KeyValuePair<string, DialogueConversation> dialogueConversation in _conversationDict)
		{
			// don't need to make a string copy since it's an int, always copied by value
			plays.Add(dialogueConversation.Key, dialogueConversation.Value.Plays);
		}

		return plays;
	}

	public static void LoadConversationPlays(Dictionary<string, int> plays)
	{
		// This follows the same pattern as the start sections: counts are reset to 0, then saved
		// values are applied by name. A null dictionary changes nothing.
		if (plays != null)
		{
			foreach (var script in _conversationDict.Values)
			{
				script.Plays = 0;
			}

			foreach (KeyValuePair<string, int> savedPlays in plays)
			{
				if (_conversationDict.ContainsKey(savedPlays.Key))
				{
					_conversationDict[savedPlays.Key].Plays = savedPlays.Value;
				}
			}
		}
	}

	public int GetConversationPlays(string convoName)
	{
		if (_conversationDict.ContainsKey(convoName))
		{
			return _conversationDict[convoName].Plays;
		}
		else
		{
			return 0;
		}
	}

	public bool IsConversationShowable(string convoName)
	{
		return true;
	}

	/// <summary>
	/// The shot type sets how many plays are allowed. Two is exhausted at 2 plays, Three at 3, and
	/// Infinite never; any other value, including One, is exhausted after the first play. Unknown
	/// names count as not exhausted.
	/// </summary>
	public bool IsConversationExhausted(string convoName)
	{
		if (_conversationDict.ContainsKey(convoName))
		{
			int plays = GetConversationPlays(convoName);
			DialogueConversation.ShotType shot = _conversationDict[convoName].OneShot;

			if (shot == DialogueConversation.ShotType.Two)
			{
				return plays > 1;
			}

			if (shot == DialogueConversation.ShotType.Three)
			{
				return plays > 2;
			}

			if (shot == DialogueConversation.ShotType.Infinite)
			{
				return false;
			}

			return plays > 0;
		}
		else
		{
			return false;
		}
	}
}
