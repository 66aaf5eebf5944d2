/*
 * Bundles one TextMeshPro font asset per text role.
 */
using TMPro;

[System.Serializable]
public struct FontGroup
{
    public TMP_FontAsset SuperTitle;
    public TMP_FontAsset Title;
    public TMP_FontAsset Dialogue;
    public TMP_FontAsset UIRegular;
    public TMP_FontAsset UIBlack;
    public TMP_FontAsset Prompt;
    public TMP_FontAsset UIBlackOutlined;
    public TMP_FontAsset DialogueDyslexic;
}

/// <summary>
/// Enum order differs from the FontGroup fields and has no DialogueDyslexic entry, so values don't
/// map to fields by position.
/// </summary>
public enum FontType
{
    Title,
    Dialogue,
    UIRegular,
    UIBlack,
    Prompt,
    UIBlackOutlined,
    SuperTitle,
}
