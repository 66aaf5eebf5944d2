/*
 * Loads UI and dialogue string tables for a language, serves lookups with an English fallback, and
 * expands inline markers into TextMeshPro rich text. LoadAvailableLanguages registers built-in and
 * workshop language data, and LoadLanguage parses the chosen language's tables and raises
 * OnChangeLanguage, which text components use to redraw. GetLocalisedText and GetLocalisedDialogue
 * load the language from the current setting when their table is still null. Text lookups then
 * pass through CheckForSpecialCases, which turns key placeholders and colour tags into markup.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using IxviVex.InputSystem;
using static IxviVex.InputSystem.KeybindDisplay;

public static class LocalizationService
{

	public static Action OnChangeLanguage;
	/// <summary>
	/// Table for the current language; for English it is the same dictionary object as
	/// _englishTexts.
	/// </summary>
	private static Dictionary<string, string> _uiTexts;
	public static Dictionary<string, string> _dialogueTexts;
	public static Dictionary<string, LanguageData> _languageData = new Dictionary<string, LanguageData>();
	/// <summary>
	/// Parsed once from the built-in English asset and kept as the fallback for keys missing from
	/// _uiTexts.
	/// </summary>
	private static Dictionary<string, string> _englishTexts;
	private static FontService fontService;
	/// <summary>
	/// Starts with English alone; LoadAvailableLanguages appends every other name key after it.
	/// </summary>
	public static List<string> AvailableLanguages = new List<string> { "English" };
	public static Color yellow = new Color(242f / 255f, 226f / 255f, 5f / 255f, 1);

	/// <summary>
	/// Built-in languages go in with Dictionary.Add, so a name key already in _languageData throws;
	/// workshop folders are checked first and a repeat is only logged. A workshop language that
	/// converts is also appended to the language service's list, next to the built-in ones.
	/// </summary>
	public static void LoadAvailableLanguages()
	{
		foreach (LanguageData languageData in MainService.Instance.LanguageService.Languages)
		{
			AvailableLanguages.Add(languageData.NameKey);
			_languageData.Add(languageData.NameKey, languageData);
		}

		if (SteamManager.Initialized)
		{
			string[] itemPaths = SteamworksUtility.GetListOfSubscribedItemsPaths();

			foreach (string itemPath in itemPaths)
			{
				if (LocalizeFromFolder.TryConvertDirectoryToLanguageData(itemPath, out LanguageData languageData))
				{
					if (!_languageData.ContainsKey(languageData.NameKey))
					{
						Debug.Log("Workshop language added: " + languageData.NameKey);
						AvailableLanguages.Add(languageData.NameKey);
						_languageData.Add(languageData.NameKey, languageData);
						MainService.Instance.LanguageService.Languages.Add(languageData);
					}
					else
					{
						Debug.Log("Language already added: " + languageData.NameKey);
					}

				}
				else
				{
					Debug.Log("Language not valid: " + languageData.NameKey);
				}
			}
		}
	}

	public static void LoadLanguage(string language)
	{
		// English uses the " = " line format and is parsed only on the first call; other languages
		// use the comma format for both UI and dialogue tables.
		if (_englishTexts is null) _englishTexts = ReadTextFile(MainService.Instance.EnglishUI.text, false);

		// An English request, or a name never registered, falls back to the English UI table; the
		// dialogue table is not touched in that branch.
		if (language != "English" && AvailableLanguages.Contains(language))
		{
			_uiTexts = ReadTextFile(_languageData[language].UI.text, true);
			_dialogueTexts = ReadTextFile(_languageData[language].GetDialogueTexts(), true);
		}
		else
		{
			_uiTexts = _englishTexts;
		}

		OnChangeLanguage?.Invoke();
	}

	/// <summary>
	/// Splits the text into lines and each line into key and value at the first separator only. For
	/// example, with csv true the line key,"He said ""hi"", ok" gives key and the value He said
	/// "hi", ok once the outer quotes are stripped and doubled quotes collapsed. Lines holding only
	/// a key are skipped, and a repeated key keeps its first value and is logged.
	/// </summary>
	private static Dictionary<string, string> ReadTextFile(string text, bool csv)
	{
		// Alternation tries \n before \r, so a \r\n pair splits twice and leaves an empty line,
		// which the blank-line check below drops.
		string[] lines = Regex.Split(text, "\n|\r|\r\n");
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		string[] separators = new string[]{" = "};

      	if (csv) separators = new string[]{","};
		

		foreach (string line in lines)
		{
			if (line == "" || line == "," || line.StartsWith("//"))
			{
				continue;
			}

			string[] splitLine = line.Split(separators, 2, StringSplitOptions.RemoveEmptyEntries);

			string value = splitLine[0];

			if (splitLine.Length > 1)
			{
				value = splitLine[1];

				if (value[0] == '"')
				{
					value = value.Remove(0, 1);
					value = value.Remove(value.Length - 1, 1);
					value = value.Replace("\"\"", "\"");
				}

				if (dictionary.ContainsKey(splitLine[0]))
				{
					DebugService.Log(splitLine[0] + " has already been added to UI translation list!");
				}
				else
				{
					dictionary.Add(splitLine[0], value);
				}
			}
		}

		return dictionary;
	}

	/// <summary>
	/// Looks the key up in the current table, then in English; a key found in neither returns null.
	/// Special cases are expanded unless dontCheckSpecialCases is true.
	/// </summary>
	public static string GetLocalisedText(string key, bool dontCheckSpecialCases = false)
	{
		if (_uiTexts == null)
		{
			LoadLanguage(SettingsService.Instance.CurrentLanguage);
		}

		string result = "localise me!";

		_uiTexts.TryGetValue(key, out result);

		if (result == null)
		{
			//if the key was missing, get the text from the english dict just in case
			_englishTexts.TryGetValue(key, out result);
		}

		if (!dontCheckSpecialCases) result = CheckForSpecialCases(result);

		return result;
	}

	public static bool GetLocalisedDialogue(string key, out string value)
	{
		if (_dialogueTexts == null)
		{
			LoadLanguage(SettingsService.Instance.CurrentLanguage);
		}

		value = "";

		// A false return with an empty value leaves the caller to use its own text, which is
		// always the case for English.
		if (SettingsService.Instance.CurrentLanguage == "English") return false;

		// Fix for some unknown bug in Dialogue System where keys are turned into lowercase until first space
		if (key.StartsWith("act")) 
		{
			key = key.ReplaceFirst("act", "ACT");
		}

		if (_dialogueTexts.ContainsKey(key))
		{
			value = _dialogueTexts[key];
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Builds the key as conversation_section_option_index; for example conversationId c1,
	/// sectionId s2 and optionIndex 3 give c1_s2_option_3.
	/// </summary>
	public static bool GetLocalisedOption(string conversationId, string sectionId, int optionIndex, out string value)
	{
		string key = conversationId + "_" + sectionId + "_option_" + optionIndex;

		value = "";

		if (SettingsService.Instance.CurrentLanguage == "English") return false;

		if (_dialogueTexts.ContainsKey(key))
		{
			value = _dialogueTexts[key];
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Every case returns a font from the Roman set; only Dialogue depends on a setting, taking the
	/// dyslexia-friendly variant when UseDyslexicFont is on. Unlisted types get Prompt.
	/// </summary>
	public static TMP_FontAsset GetLocalFont(FontType font)
	{
		if (fontService == null)
		{
			fontService = MainService.Instance.FontService;
		}

		var currentLanguage = SettingsService.Instance.CurrentLanguage;

		switch (font)
		{
			case FontType.SuperTitle:
				return fontService.Roman.SuperTitle;

			case FontType.Title:
				return fontService.Roman.Title;

			case FontType.Dialogue:
				return SettingsService.Instance.UseDyslexicFont ? fontService.Roman.DialogueDyslexic : fontService.Roman.Dialogue;

			case FontType.UIRegular:
				return fontService.Roman.UIRegular;

			case FontType.UIBlack:
				return fontService.Roman.UIBlack;

			case FontType.Prompt:
				return fontService.Roman.Prompt;

			case FontType.UIBlackOutlined:
				return fontService.Roman.UIBlackOutlined;

			default:
				return fontService.Roman.Prompt;
		}
	}

	/// <summary>
	/// Null comes back unchanged. Each %name placeholder becomes the bound key for the current
	/// device in bold turquoise, the pseudo colour tags become TextMeshPro color tags, and %BLANK
	/// markers are expanded last.
	/// </summary>
	public static string CheckForSpecialCases(string text, bool easterEggNameCheck = false)
	{

		if (text == null) return text;

		InputKey inputKey = InputKey.Interact;
		text = text.Replace("%interact", "<b>" + AddTurquoiseColor(KeybindDisplay.GetKeyDisplayString(inputKey, InputService.Instance.IsGamepad())) + "</b>");

		inputKey = InputKey.Decline;
		text = text.Replace("%decline", "<b>" + AddTurquoiseColor(KeybindDisplay.GetKeyDisplayString(inputKey, InputService.Instance.IsGamepad())) + "</b>");


		inputKey = InputKey.Inspect;
		text = text.Replace("%inspect", "<b>" + AddTurquoiseColor(KeybindDisplay.GetKeyDisplayString(inputKey, InputService.Instance.IsGamepad())) + "</b>");

		inputKey = InputKey.Evidence;
		text = text.Replace("%evidence", "<b>" + AddTurquoiseColor(KeybindDisplay.GetKeyDisplayString(inputKey, InputService.Instance.IsGamepad())) + "</b>");

		inputKey = InputKey.PlayerMenu;
		text = text.Replace("%playerMenu", "<b>" + AddTurquoiseColor(KeybindDisplay.GetKeyDisplayString(inputKey, InputService.Instance.IsGamepad())) + "</b>");

		if (text.Contains("%hint"))
		{
			inputKey = InputKey.Hint;

			// On gamepad the marker becomes a binding icon taken from fixed indices into the
			// player's action maps instead of a key name, drawn at 65% size.
			if (InputService.Instance.IsGamepad())
			{
				InputAction action = InputService.Instance.PlayerInput.actions.actionMaps[0].actions[10];

				KeybindIconsService.GetBindingIcon(action, true);
				text = text.Replace("%hint", "<b><size=65%>" + KeybindIconsService.GetBindingIcon(action, true) + "</b><size=100%>");
			}
			else
			{
				text = text.Replace("%hint", "<b>" + AddTurquoiseColor(KeybindDisplay.GetKeyDisplayString(inputKey, InputService.Instance.IsGamepad())) + "</b>");
			}
		}

		if (text.Contains("%hin_UI"))
		{
			inputKey = InputKey.Hint;

			if (InputService.Instance.IsGamepad())
			{
				InputAction action = InputService.Instance.PlayerInput.actions.actionMaps[1].actions[9];

				KeybindIconsService.GetBindingIcon(action, true);
				text = text.Replace("%hin_UI", "<size=100%>" + KeybindIconsService.GetBindingIcon(action, true) + "<size=100%>");
			}
			else
			{
				text = text.Replace("%hin_UI", "<b>" + AddTurquoiseColor(KeybindDisplay.GetKeyDisplayString(inputKey, InputService.Instance.IsGamepad())) + "</b>");
			}
		}

		text = text.Replace("<yellow>", "<color=#F2E205>"); // Was "<color=#fffdc4>", is "yellow" in PalletUI
		text = text.Replace("</yellow>", "</color>");

		text = text.Replace("<purple>", "<color=#c65ce0>"); // Was "<color=#e17fff>", is "strongMagenta" in PalletUI
		text = text.Replace("</purple>", "</color>");

		text = text.Replace("<blue>", "<color=#004a9d>"); // Was "<color=#7ebaff>", is "deepBlue" in PalletUI
		text = text.Replace("</blue>", "</color>");

		text = text.Replace("<green>", "<color=#1b7d50>"); // Was "<color=#b0ffde>", is "mint" in PalletUI
		text = text.Replace("</green>", "</color>");

		text = text.Replace("<red>", "<color=#93381c>"); // Was "<color=#ffaba9>", is "orange" in PalletUI
		text = text.Replace("</red>", "</color>");

		text = text.Replace("<orange>", "<color=#bd7b02>"); // Was "<color=#ffdfa6>", is "yellowOrange" in PalletUI
		text = text.Replace("</orange>", "</color>");

		text = text.Replace("<pink>", "<color=#904356>"); // Was "<color=#ff9ecb>", is "strongReddishMagenta" in PalletUI
		text = text.Replace("</pink>", "</color>");

		text = text.Replace("<turquoise>", "<color=#217483>"); // Was "<color=#4BE2FF>", is "cyan" in PalletUI
		text = text.Replace("</turquoise>", "</color>");

		text = text.Replace("<newLine>", "\n"); // Specifically for UI strings which use a \n in csv format - could work with <br> tags instead but couldn't see if that was intended 
		text = text.Replace("<bulletPoint>", "•"); // This is so we don't have to enter one to the csv file every time.

		text = CheckForBlankDeductionSpace(text); //Have to do this last now

		return text;
	}

	/// <summary>
	/// Counts every %BLANK occurrence, then swaps %BLANK1, %BLANK2 and so on, in order, for
	/// numbered link tags around the blankWord sprite. For example, "%BLANK1 or %BLANK2" becomes
	/// link_1 and link_2 sprites; text without the marker is returned unchanged.
	/// </summary>
	private static string CheckForBlankDeductionSpace(string text)
	{
		int count = Regex.Matches(text, "%BLANK").Count;

		if (count <= 0) return text;

		for (int i = 1; i <= count; i++)
		{
			text = text.ReplaceFirst("%BLANK" + i, "<link=link_" + i + "><sprite=\"blankWord\" index=0></link>");
		}

		return text;
	}

	public static string AddYellowColor(string text) // Was "<color=#fffdc4>", is "yellow" in PalletUI
	{
		return "<color=#F2E205>" + text + "</color>";
	}

	public static string AddPurpleColor(string text) // Was "<color=#e17fff>", is "strongMagenta" in PalletUI
	{
		return "<color=#c65ce0>" + text + "</color>";
	}

	public static string AddRedColor(string text) // Was "<color=#ffaba9>", is "orange" in PalletUI
	{
		return "<color=#93381c>" + text + "</color>";
	}

	public static string AddPinkColor(string text) // Was "<color=#ff9ecb>", is "strongReddishMagenta" in PalletUI
	{
		return "<color=#904356>" + text + "</color>";
	}

	public static string AddTurquoiseColor(string text) // Was "<color=#4BE2FF>", is "cyan" in PalletUI
	{
		return "<color=#217483>" + text + "</color>";
	}

	/// <summary>
	/// Keeps hue and saturation and scales the HSV value by 0.82, so a colour at full value 1.0
	/// ends at 0.82.
	/// </summary>
	public static Color GetDarkerColor(Color baseColor)
	{
		Vector3 hsv = Vector3.zero;
		Color.RGBToHSV(baseColor, out hsv.x, out hsv.y, out hsv.z);
		hsv.z *= 0.82f;
		return Color.HSVToRGB(hsv.x, hsv.y, hsv.z);
	}
}
