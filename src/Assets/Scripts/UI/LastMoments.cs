/*
 * Plays a list of render textures as a looping slideshow in a raw image, sizing its rect to the
 * first frame's shape. Initialize stores the starting size, which SetSize keeps one side of. Show
 * starts playback, and Update then switches frames every frameTime seconds. Hide drops the
 * reference to the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Component = UnityEngine.Component;

namespace Assets.Scripts.UI
{
  public class LastMoments : MonoBehaviour
  {
    [SerializeField] private RectTransform _rectTransform;
    [SerializeField] private RawImage _rawImage;
    private float _width;
    private float _height;
    private float _timestamp;
    private List<RenderTexture> _frames;
    private int _currentIndex;
    private float _frameTime;
    public void Initialize()
    {
      _width = _rectTransform.sizeDelta.x;
      _height = _rectTransform.sizeDelta.y;
    }

    private void Update()
    {
      if (Time.time - _timestamp > _frameTime)
      {
        // Shows the current frame, then advances, wrapping to 0 after the last; 3 frames cycle 0,
        // 1, 2, 0.
        _rawImage.texture = _frames[_currentIndex++];
        _timestamp = Time.time;
        if (_currentIndex == _frames.Count)
          _currentIndex = 0;
      }
    }
    /// <summary>
    /// Landscape frames keep the stored height; for example, 200x100 at height 50 gives 100x50.
    /// Other frames keep the stored width.
    /// </summary>
    private void SetSize(RenderTexture texture)
    {
      if (texture.width > texture.height)
      {
        float aspectRatiodY = (float)texture.width / texture.height;
        _rectTransform.sizeDelta = new Vector2(_height * aspectRatiodY, _height);
      }
      else
      {
        float aspectRatiodX = (float)texture.height / texture.width;
        _rectTransform.sizeDelta = new Vector2(_width, _width * aspectRatiodX);
      }
    }

    public void Show(List<RenderTexture> frames, float frameTime)
    {
      if (frames.Count > 0)
      {
        SetSize(frames[0]);
        _frames = frames;
        _frameTime = frameTime;
        // With a zero timestamp, the direct Update call below shows frame 0 as soon as Time.time
        // exceeds frameTime.
        _timestamp = 0;
        _currentIndex = 0;
        Update();
        // A single frame needs no per-frame updates, so the component is disabled; an empty list
        // is ignored altogether.
        enabled = frames.Count > 1;
        gameObject.SetActive(true);
      }
    }

    public void Hide()
    {
      // Lets go of the passed list without emptying it: its owner clears it.
      _frames = null;
      gameObject.SetActive(false);
    }
  }
}
