/*
 * Shows the platform username in a Text and fades it in. It starts fully transparent, waits 1.4
 * seconds, then raises alpha by 3 per second, so it is opaque about a third of a second later.
 * UpdateGamerText runs the same coroutine again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GamertagText : MonoBehaviour
{
	private Text text;
	
	IEnumerator Start ()
	{
		text = GetComponent<Text>();
        
        // With no Text or no PlatformManager instance the coroutine ends and the text is left
        // unchanged.
        if (text == null || PlatformManager.instance == null)
        {
            yield break;
        }

		text.text = PlatformManager.instance.GetUsername();
		
		text.color = new Color(1, 1, 1, 0);

		yield return new WaitForSeconds(1.4f);
		
		while (text.color.a < 1)
		{
			text.color = new Color(1, 1, 1, text.color.a + (3f * Time.deltaTime));
			
			yield return null;
		}
    }

    public void UpdateGamerText()
    {
        StartCoroutine(Start());
    }
}
