// Stand-in for Febucci Text Animator (Febucci.UI; own code, not the asset's): text is shown at once, effect tags removed.
using System.Text;
using TMPro;
using UnityEngine;

namespace Febucci.UI
{
    public class TextAnimator : MonoBehaviour
    {
        // Returns the text with the animator's own tags (every <tag> that TextMeshPro does not know,
        // e.g. <wave>, </shake>, <?wait=1>) removed from startIndex on; TextMeshPro's tags stay.
        public string _FormatText(string text, int startIndex) => Format(text, startIndex);

        internal static string Format(string text, int startIndex = 0)
        {
            if (text == null) return "";
            int start = Mathf.Clamp(startIndex, 0, text.Length);
            var sb = new StringBuilder(text, 0, start, text.Length);
            bool noparse = false;
            for (int i = start; i < text.Length; i++)
            {
                if (text[i] == '<')
                {
                    string name = TMP_Text.TagAt(text, i, out int end, out bool closing);
                    if (name == "noparse") noparse = !closing;
                    else if (!noparse && name != null && (char.IsLetter(name[0]) || name[0] == '?') && !TMP_Text.IsRichTag(name))
                    {
                        i = end;
                        continue;
                    }
                }
                sb.Append(text[i]);
            }
            return sb.ToString();
        }
    }

    public class TextAnimatorPlayer : MonoBehaviour
    {
        // Puts the text (without the animator's tags) into the TextMeshPro text on this GameObject.
        public void ShowText(string text)
        {
            GetComponent<TMP_Text>().text = TextAnimator.Format(text);
        }
    }
}
