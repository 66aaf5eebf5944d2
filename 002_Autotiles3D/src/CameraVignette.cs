/*
 * Sets the vignette intensity once at start, inversely to screen aspect: 0.245 at 1.77, lower on
 * wider screens.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
public class CameraVignette : MonoBehaviour
{
	public Volume volume;
	Vignette vignette;

	void Start()
	{
		volume.profile.TryGet(out vignette);
		float aspect = (Screen.width + 0f) / Screen.height;
		vignette.intensity.value = .245f / (aspect / 1.77f);
	}
}
