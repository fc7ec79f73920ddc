/*
 * Sends trigger hits on wall-layer or monster-layer objects that carry a Monster to the owning
 * follower's Attack. Attack skips damage for a dead monster but still plays the sound and shakes
 * the camera.
 */
using UnityEngine;

namespace Assets.Scripts.Player.Followers
{
    public class FollowerBody : MonoBehaviour
    {
        [SerializeField]
        private Follower _owner;

        private void OnTriggerEnter2D(Collider2D myTrigger)
        {
            if (myTrigger.gameObject.layer == LayersData.WallLayer || myTrigger.gameObject.layer == LayersData.MonstersLayer)
            {
                if (myTrigger.gameObject.GetComponent<Monster>())
                {
                    _owner.Attack(myTrigger.gameObject.GetComponent<Monster>());
                }
            }
        }
    }
}
