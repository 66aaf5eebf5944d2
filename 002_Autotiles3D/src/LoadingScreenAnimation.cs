/*
 * Cycles an image through the sprite frames, advancing one frame every 0.167 seconds of unscaled
 * time, so it keeps animating when time scale is zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreenAnimation : MonoBehaviour
{    
    public Image image;
    public List<Sprite> frames;
    private float _speed = .167f, _capacitor;
    private int _index;

    private void Update()
    {
        _capacitor += Time.unscaledDeltaTime;
        if(_capacitor > _speed)
        {
            // Subtracting, rather than zeroing, carries leftover time over to keep the frame
            // pacing even.
            _capacitor -= _speed;
            _index = (_index + 1) % frames.Count;
            image.sprite = frames[_index];
        }
    }
}
