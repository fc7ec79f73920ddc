/*
 * Tracks lives through one stored time, HeartRecovery, the moment all hearts are back. Each
 * missing heart adds _recoveryTime seconds to that time, and the count is rebuilt from the time
 * left. Revive spends a heart by pushing the time on, and RestoreHearts sets it to now.
 * RequestHearts and BuyHearts derive CurHearts from it, and while the panel is shown Update
 * refreshes the count and the countdown every frame.
 */
using System;
using TMPro;
using UnityEngine;
using Services = Assets.Scripts.Services;

public class HeartsPanel : MonoBehaviour
{

  public static HeartsPanel Instance;
  [SerializeField]
  private GameObject _back;
  [SerializeField]
  private GameObject _heart;
  [SerializeField]
  private TextMeshProUGUI _count;
  [SerializeField]
  private TextMeshProUGUI _timer;
  [SerializeField]
  private int _recoveryTime;
  [SerializeField]
  private string _format;
  /// <summary>
  /// Written by RequestHearts and BuyHearts; callers should read it after calling one of them.
  /// </summary>
  public int CurHearts;
  [SerializeField]
  private int _maxHeart;
  private bool _isShown;
  [SerializeField]
  private GameObject _buyHeartsConfirmationDialog;
  [SerializeField]
  private GameObject _plusHearts;

  private void Awake()
  {
      Instance = this;
  }

  /// <summary>
  /// While shown: the count, and until the hearts are full the time to the next heart, e.g. 1300 s
  /// left of _recoveryTime 600 shows 01:40.
  /// </summary>
  void Update()
  {
    if (!_isShown)
      return;
    _count.text = RequestHearts().ToString();
    _timer.gameObject.SetActive(CurHearts < _maxHeart);
    if (CurHearts < _maxHeart)
    {
      TimeSpan span = Services.PlayerPrefs.GetDateTime("HeartRecovery", new DateTime()) - UnbiasedTime.Instance.Now();
      // Time left minus the full intervals of the other missing hearts gives the seconds to the
      // next heart. For example, 500 s left with one heart missing at 600 per heart gives 500 - 0
      // = 500, passed on as 8 and 20.
      int seconds = (int)Math.Ceiling(span.TotalSeconds) - (_maxHeart - CurHearts - 1) * _recoveryTime;
      _timer.text = string.Format(_format, seconds / 60, seconds % 60);
    }
  }
  public void Show()
  {
    _isShown = true;
    _back.SetActive(true);
    _heart.SetActive(true);
    _count.gameObject.SetActive(true);
    _plusHearts.SetActive(true);
    Update();
  }
  public void Hide()
  {
    _isShown = false;
    _back.SetActive(false);
    _heart.SetActive(false);
    _count.gameObject.SetActive(false);
    _timer.gameObject.SetActive(false);
    _plusHearts.SetActive(false);
    _buyHeartsConfirmationDialog.SetActive(false);
  }

/// <summary>
/// Missing hearts are the time left divided by _recoveryTime, rounded up; 601 s left at 600 each
/// means 2 missing. A past time means full hearts, and with no stored key the count is a fixed 5
/// rather than _maxHeart.
/// </summary>
public int RequestHearts()
  {
    if (UnityEngine.PlayerPrefs.HasKey("HeartRecovery"))
    {
      DateTime recoveryTime = Services.PlayerPrefs.GetDateTime("HeartRecovery", new DateTime());
      if (recoveryTime < UnbiasedTime.Instance.Now())
      {
        CurHearts = _maxHeart;
        return CurHearts;
      }
      TimeSpan span = recoveryTime - UnbiasedTime.Instance.Now();
      CurHearts = _maxHeart - (int)Math.Ceiling((float)span.TotalSeconds / _recoveryTime);
      
      return CurHearts;
    }
    else
    {
      CurHearts = 5;
      return CurHearts;
    }
  }
  /// <summary>
  /// Spends a heart. With no key, or with a time already passed, full recovery becomes now plus
  /// _recoveryTime; otherwise the stored time moves on by _recoveryTime. The panel is then hidden.
  /// </summary>
  public void Revive()
  {
    if (!UnityEngine.PlayerPrefs.HasKey("HeartRecovery"))
    {
      Services.PlayerPrefs.SetDateTime("HeartRecovery", UnbiasedTime.Instance.Now().AddSeconds(_recoveryTime));
    }
    else
    {
      if (Services.PlayerPrefs.GetDateTime("HeartRecovery", new DateTime()) < UnbiasedTime.Instance.Now())
        Services.PlayerPrefs.SetDateTime("HeartRecovery", UnbiasedTime.Instance.Now().AddSeconds(_recoveryTime));
      else
        Services.PlayerPrefs.SetDateTime("HeartRecovery", Services.PlayerPrefs.GetDateTime("HeartRecovery", new DateTime()).AddSeconds(_recoveryTime));
    }
    Hide();
  }
  public void BuyHearts()
  {
    DateTime currentRecoveryTime = Services.PlayerPrefs.GetDateTime("HeartRecovery", new DateTime());
    TimeSpan span = currentRecoveryTime - UnbiasedTime.Instance.Now();
    // Negative time left is clamped to zero so a passed recovery counts as full; the purchase
    // dialog opens only when no hearts are left.
    CurHearts = _maxHeart - (int)Math.Ceiling(Math.Max(0f, (float)span.TotalSeconds) / _recoveryTime);

    if (CurHearts == 0)
    {
      _buyHeartsConfirmationDialog.gameObject.SetActive(true);
    }
  }
  public void RestoreHearts()
  {
    // Setting the recovery time to now makes the next read report full hearts.
    Services.PlayerPrefs.SetDateTime("HeartRecovery", UnbiasedTime.Instance.Now());
    Show();
  }
}
