using UnityEngine;
using UnityEngine.UI;

public class DialogueSkipper : MonoBehaviour
{
	public CanvasGroup canvasGroup;
	public Image fillBar;

	public void TurnOff()
	{
		canvasGroup.alpha = 0;
		fillBar.fillAmount = 0;
	}

	// Called every frame - value is between 0 and 1
	public void SetValue(float value)
	{
		fillBar.fillAmount = value;
		canvasGroup.alpha = value > 0.5f
			? 1
			: Mathf.Sin(Mathf.PI * value); // goes from 0 to 1, and back to 0 as value goes from 0 to 1
	}
}
