/*
 * Asset grouping the Roman, SC and JP font groups plus one TMP font asset.
 */
using UnityEngine;
using TMPro;

[CreateAssetMenu(menuName = "SYRINIA/Font Service")]
public class FontService : ScriptableObject
{
    public FontGroup Roman, SC, JP;
	public TMP_FontAsset RussianTitleTMP;
}
