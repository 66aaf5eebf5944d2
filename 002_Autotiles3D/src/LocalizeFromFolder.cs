/*
 * Builds a LanguageData from a folder on disk, returning false as soon as a required piece is
 * missing or malformed. Files and subfolders are picked by name substring, the first match each,
 * and read in a fixed order: Setup for name and identifier, the UI text, five act dialogue files,
 * Alternative_Grammar, the Sprites and Inspections folders, and an optional Spot_Positions file
 * whose groups attach to the inspection images already loaded. languageData is assigned before any
 * check, so a caller can still read it after a false return.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class LocalizeFromFolder
{
    public static bool TryConvertDirectoryToLanguageData(string path, out LanguageData languageData)
    {
        languageData = new LanguageData();

        // A null path fails before any disk access.
        if (path == null)
            return false;

        DirectoryInfo dirInfo = new DirectoryInfo(path);

        List<FileInfo> files = dirInfo.GetFiles().ToList();
        List<DirectoryInfo> folders = dirInfo.GetDirectories().ToList();

        string fileText = "";

        // Setup Text

        FileInfo setupTextFile = files.Find(x => x.Name.Contains("Setup"));

        if (setupTextFile != null)
        {
            StreamReader strReader = new StreamReader(path + "/" + setupTextFile.Name, System.Text.Encoding.UTF8);

            // Language Name

            fileText = strReader.ReadLine();

            if (fileText == null)
            {
                strReader.Close();
                return false;
            }

            // The line is split on every colon and only the second piece is kept, so
            // "Name:Deutsch" gives Deutsch, and a space after the colon stays in the value.
            string[] parts = fileText.Split(":");

            if (parts.Length < 2)
            {
                strReader.Close();
                return false;
            }

            languageData.NameKey = parts[1];

            // Language Id

            fileText = strReader.ReadLine();

            if (fileText == null)
            {
                strReader.Close();
                return false;
            }

            parts = fileText.Split(":");

            if (parts.Length < 2)
            {
                strReader.Close();
                return false;
            }

            languageData.Identifier = parts[1];
            strReader.Close();
        }
        else
        {
            // Without a Setup file the folder is rejected.
            return false;
        }


        // UI

        FileInfo uiTextFile = files.Find(x => x.Name.Contains("UI"));

        if (uiTextFile != null)
        {
            StreamReader strReader = new StreamReader(path + "/" + uiTextFile.Name, System.Text.Encoding.UTF8);
            fileText = strReader.ReadToEnd();
            strReader.Close();

            if (fileText == null)
            {
                return false;
            }

            // The UI text is wrapped in a new TextAsset so LoadLanguage can read it through the UI
            // property like a built-in language.
            languageData.UI = new TextAsset(fileText);
        }
        else
        {
            return false;
        }

        // Acts

        FileInfo act0TextFile = files.Find(x => x.Name.Contains("ACT0"));

        // TryAddDialogueText fails when no file matched, so all five act files must be present;
        // they are appended in act order 0 to 4.
        if (TryAddDialogueText(path, act0TextFile, out fileText))
        {
            languageData.DialogueFiles.Add(new TextAsset(fileText));
        }
        else
        {
            return false;
        }

        FileInfo act1TextFile = files.Find(x => x.Name.Contains("ACT1"));

        if (TryAddDialogueText(path, act1TextFile, out fileText))
        {
            languageData.DialogueFiles.Add(new TextAsset(fileText));
        }
        else
        {
            return false;
        }

        FileInfo act2TextFile = files.Find(x => x.Name.Contains("ACT2"));

        if (TryAddDialogueText(path, act2TextFile, out fileText))
        {
            languageData.DialogueFiles.Add(new TextAsset(fileText));
        }
        else
        {
            return false;
        }

        FileInfo act3TextFile = files.Find(x => x.Name.Contains("ACT3"));

        if (TryAddDialogueText(path, act3TextFile, out fileText))
        {
            languageData.DialogueFiles.Add(new TextAsset(fileText));
        }
        else
        {
            return false;
        }

        FileInfo act4TextFile = files.Find(x => x.Name.Contains("ACT4"));

        if (TryAddDialogueText(path, act4TextFile, out fileText))
        {
            languageData.DialogueFiles.Add(new TextAsset(fileText));
        }
        else
        {
            return false;
        }

        // Alternative Spelling

        FileInfo alternativeSpellingFile = files.Find(x => x.Name.Contains("Alternative_Grammar"));

        if (alternativeSpellingFile != null)
        {
            StreamReader strReader = new StreamReader(path + "/" + alternativeSpellingFile.Name, System.Text.Encoding.UTF8);

            // At most 17 lines are read, and reaching the end of the file earlier is not an error.
            // Each line is a name followed by integer ids; for example "word,3,7" gives NameKey
            // word with spellings 3 and 7, while a line with no id or a non-numeric id fails the
            // whole folder.
            for (int i = 0; i < 17; i++)
            {
                fileText = strReader.ReadLine();

                if (fileText == null)
                {
                    strReader.Close();
                    break;
                }

                List<string> splitLine = fileText.Split(",").ToList();

                if (splitLine.Count < 2)
                {
                    strReader.Close();
                    return false;
                }

                AlternativeSpellingData alternativeSpellingData = new AlternativeSpellingData();

                alternativeSpellingData.NameKey = splitLine[0];

                splitLine.RemoveAt(0);

                foreach (string id in splitLine)
                {
                    if (int.TryParse(id, out int intId))
                    {
                        alternativeSpellingData.AlternativeSpellings.Add(intId);
                    }
                    else
                    {
                        strReader.Close();
                        return false;
                    }
                }

                languageData.AlternativeDeducktionSpellings.Add(alternativeSpellingData);
            }

            strReader.Close();
        }
        else
        {
            return false;
        }

        // Images

        DirectoryInfo spritesDirectory = folders.Find(x => x.Name.Contains("Sprites"));

        if (spritesDirectory == null)
        {
            return false;
        }

        // Every file here must decode as an image; the sprite takes the file name, extension
        // included, as its name.
        foreach (FileInfo file in spritesDirectory.GetFiles())
        {
            var sprite = GetSpriteFromPath(file.FullName);
            if (sprite == null)
            {
                return false;
            }
            sprite.name = file.Name;
            languageData.LocalizableSprites.Add(sprite);
        }

        // Inspections

        DirectoryInfo inspectionsDirectory = folders.Find(x => x.Name.Contains("Inspections"));

        if (inspectionsDirectory == null)
        {
            return false;
        }

        // Same decoding rule as the Sprites folder; these images are what the clue spot groups
        // below are matched against by name.
        foreach (FileInfo file in inspectionsDirectory.GetFiles())
        {
            InspectionImageData inspectionImageData = new InspectionImageData();
            inspectionImageData.Image = GetSpriteFromPath(file.FullName);
            if (inspectionImageData.Image == null)
            {
                return false;
            }
            inspectionImageData.Image.name = file.Name;

            languageData.InspectionImages.Add(inspectionImageData);
        }

        // Clue Spots

        FileInfo spotPositionsFile = files.Find(x => x.Name.Contains("Spot_Positions"));

        // This file is optional; without it the folder still converts.
        if (spotPositionsFile != null)
        {
            StreamReader strReader = new StreamReader(path + "/" + spotPositionsFile.Name, System.Text.Encoding.UTF8);

            fileText = strReader.ReadLine();

            List<Vector2> spots = new List<Vector2>();
            string imageName = "";

            // At most 300 lines are read. A line with fewer than two comma fields is a header: it
            // hands the spots collected so far to the first inspection image whose name contains
            // the previous header, then starts a new group. For example, "kitchen", "0.5,0.25",
            // "0.1,0.9", "hall" gives the kitchen image two spots and opens the hall group. A
            // blank line also counts as a header with an empty name, so the spots after it go to
            // no image.
            for (int lineIndex = 0; fileText != null && lineIndex < 300; lineIndex++)
            {
                string[] fileTextArray = fileText.Split(",");

                if (fileTextArray.Length < 2)
                {
                    if (imageName != "")
                    {
                        InspectionImageData inspectionImageData = languageData.InspectionImages.Find(x => x.Image.name.Contains(imageName));

                        if (inspectionImageData != null)
                        {
                            inspectionImageData.ClueSpotPositions = spots;
                        }
                    }

                    spots = new List<Vector2>();
                    imageName = fileText;
                }
                else
                {
                    // Coordinates are written with a decimal point whatever the machine's culture.
                    // Lines that fail to parse are dropped silently.
                    if (float.TryParse(fileTextArray[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) && float.TryParse(fileTextArray[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                    {
                        spots.Add(new Vector2(x, y));
                    }
                }

                fileText = strReader.ReadLine();
            }

            // The final group has no following header, so it is assigned after the loop, when it
            // has an image name.
            InspectionImageData lastInspectionImageData = languageData.InspectionImages.Find(x => x.Image.name.Contains(imageName));

            if (imageName != "" && lastInspectionImageData != null)
            {
                lastInspectionImageData.ClueSpotPositions = spots;
            }

            strReader.Close();
        }

        return true;
    }

    /// <summary>
    /// Reads the whole file when one was matched; a null file gives false with null text.
    /// </summary>
    private static bool TryAddDialogueText(string path, FileInfo file, out string text)
    {
        text = null;

        if (file != null)
        {
            StreamReader strReader = new StreamReader(path + "/" + file.Name, System.Text.Encoding.UTF8);
            text = strReader.ReadToEnd();
            strReader.Close();

            if (text == null)
            {
                return false;
            }

            return true;
        }

        return false;
    }

    private static Sprite GetSpriteFromPath(string imgPath)
    {
        byte[] bytes = File.ReadAllBytes(imgPath);

        // Size 2x2 is a placeholder; LoadImage resizes the texture to the decoded image. A file
        // that does not decode gives no sprite, and the folder fails.
        Texture2D tex = new Texture2D(2, 2);
        if (!tex.LoadImage(bytes))
        {
            return null;
        }
        // The pivot sits at the centre and 360 pixels make one world unit, so a 720 by 360 image
        // comes out 2 by 1 units.
        return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(.5f, .5f), 360f);
    }
}
