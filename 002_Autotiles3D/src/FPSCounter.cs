using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Debug overlay showing instant and averaged frames per second.
/// </summary>
public class FPSCounter : MonoBehaviour
{
    string label = "";

    Queue<float> previousFrameTimes = new Queue<float>();

    IEnumerator Start()
    {
        GUI.depth = 2;
        while (true)
        {
            // Instant rate is from the latest frame only and is sampled every 0.1 seconds, not
            // every frame.
            float currentFrameRate = 1.0f / Time.unscaledDeltaTime;

            // Frame times go into the queue, not rates, so the average is time-weighted, e.g. 16
            // ms and 33 ms give about 40 fps rather than 46.
            previousFrameTimes.Enqueue(Time.unscaledDeltaTime);

            //Check if there are more entries than we desire; remove one if there are
            if (previousFrameTimes.Count > 50)
            {
                previousFrameTimes.Dequeue();
            }

            //Get our Average value
            float averageFrameRate = 1.0f / previousFrameTimes.Average();
            label = System.Math.Round(currentFrameRate, 3) + "\n" + System.Math.Round(averageFrameRate, 3);
            yield return new WaitForSeconds(0.1f);
        }
    }

    void OnGUI()
    {
        Rect rect = new Rect(20, 20, 205, 150);

        // Draw a grey background box
        GUI.DrawTexture(rect, Texture2D.linearGrayTexture, ScaleMode.StretchToFill);

        // Adjust the visual style of the label, so we can see the FPS
        GUI.color = Color.white;
        GUI.skin.label.fontSize = 48;
        GUI.Label(rect, label);
    }
}
