/*
 * Asset holding a list of conversation text files, created from the editor menu.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "SYRINIA/FileExportSO")]
public class FileExportSO : ScriptableObject
{
   public List<TextAsset> conversationFiles = new List<TextAsset>();
}
