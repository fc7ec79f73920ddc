/*
 * Shows encoding progress as an image's fill; Progress reads and writes fillAmount, from 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
  public class GifEncodingProcess : MonoBehaviour
  {
    [SerializeField] private Image _progressImage;

    public float Progress
    {
      get { return _progressImage.fillAmount; }
      set { _progressImage.fillAmount = value; }
    }
  }
}
