using UnityEngine;

public static class ExtensionMethods
{
    /// <summary>
    /// USAGE:
    ///     str.GetCopyOfString();
    /// 
    /// Returns a copy of the string, or null if the string is null.
    /// 
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string GetCopyOfString( this string str )
    {
        if( str == null ) return null; // can't copy a null str

        return string.Copy( str );
    }
    
    /// <summary>
    /// Returns the shift that would bring the rect back inside the screen, compared in pixels. A
    /// corner at x = -20 gives offsetX = 20.
    /// </summary>
    public static Vector2 GetGUIElementOffset(this RectTransform rect)
    {
        Rect area = new Rect(0, 0, Screen.width, Screen.height);
        
        Vector3[] corners = new Vector3[4];
        rect.GetWorldCorners(corners);
        float offsetX = 0.0f;
        float offsetY = 0.0f;
        
        // If the rect overflows both sides, the later corner in Unity's order (bottom-left,
        // top-left, top-right, bottom-right) wins.
        for (int i = 0; i < corners.Length; i++) // For each corner in rectTransform
        {
            if (corners[i].x < area.xMin)
            {
                offsetX = area.xMin - corners[i].x;
            }

            if (corners[i].x > area.xMax)
            {
                offsetX = area.xMax - corners[i].x;
            }

            if (corners[i].y < area.yMin)
            {
                offsetY = area.yMin - corners[i].y;
            }

            if (corners[i].y > area.yMax)
            {
                offsetY = area.yMax - corners[i].y;
            }
        }

        return new Vector2(offsetX, offsetY);
    }
}
