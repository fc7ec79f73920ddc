/*
 * Fixed leaderboard profile: the id and avatar are set once in the constructor, the username can
 * change, and LoadAvatar does nothing, so its callback is never invoked.
 */
using System;
using Assets.Scripts.Services.Facebook;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Scripts.UI.Leaderboards
{
  public class FakeUserProfile : IUserProfile
  {
    private readonly string _id;
    private readonly Sprite _avatar;

    public FakeUserProfile([NotNull] string id, [NotNull] string username, [CanBeNull] Sprite avatar)
    {
      _id = id;
      Username = username;
      _avatar = avatar;
    }

    public string Id
    {
      get { return _id; }
    }

    public string Username { get; set; }

    public Sprite Avatar
    {
      get { return _avatar; }
    }

    void IUserProfile.LoadAvatar(Action action)
    {
    }
  }
}
