using UnityEngine;

/*
 * USAGE:
 * a RenderTexture variable called 'rt' gets a Clear method
 * 
 *      rt.Clear(Color.clear);
 */

public static class RenderTextureExtensions
{
    public static void Clear(this RenderTexture rt, Color color)
    {
        // The previous target is restored afterwards so other rendering is not redirected to rt.
        RenderTexture previousActive = RenderTexture.active;

        RenderTexture.active = rt;
        // Clears both depth and colour.
        GL.Clear(true, true, color );

        RenderTexture.active = previousActive;
    }    
}
