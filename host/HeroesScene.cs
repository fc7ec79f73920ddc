using UnityEngine;

namespace Host
{
    /// <summary>
    /// The extras the heroes' prefabs hold, which the hero finds through its fields or which
    /// follow it on their own: the cart that throws a cup on each kill, the kill salute and the
    /// kill particles, the crown and the bless light that grow with the combo, the confetti of
    /// each dash, the steam of each landing, the bird of each hit and the dragon's ashes. Which hero has which is a
    /// placeholder choice; the knight, the first hero, has none.
    /// </summary>
    public static class HeroesScene
    {
        public static void Build(CharacterController[] heroes)
        {
            System.Array.ForEach(heroes, AddExtras);
        }

        private static void AddExtras(CharacterController hero)
        {
            var prefab = hero.transform;
            switch (hero.Id)
            {
                case "red_dragon_armor":
                    hero.DarkKnight = SceneKit.Add<DarkKnightEffect>(Particles("DarkKnightEffect", prefab), "Player", hero);
                    break;
                case "unicorn_armor":
                    var lightRay = SceneKit.Node("LightRay", prefab);
                    lightRay.AddComponent<SpriteRenderer>();
                    lightRay.AddComponent<Animator>();
                    SceneKit.Add<BlessEffectScript>("BlessEffect", prefab, "Player", hero, "MaxCombo", 10f, "LightRay", lightRay);
                    break;
                case "prince_armor":
                    SceneKit.Add<Crown>("Crown", prefab, "Character", hero, "MaxCombo", 10f, "DistDelta", 0.5f, "FollowSpeed", 5f, "Acceleration", 20f);
                    hero.Cart = SceneKit.Add<ChampionsCartScript>("Cart", prefab, "Player", hero, "DistDelta", 1.5f, "FollowSpeed", 5f,
                        "VertSpeed", 5f, "HightDelta", 0.2f, "Cup", SceneKit.Add<ChampionsCupScript>(SceneKit.Prefab("ChampionsCup")));
                    break;
                case "romantik_armor":
                    hero.Confetti = SceneKit.Add<ConfttiScript>("Confetti", prefab);
                    hero.IsGlobalConfetti = true;
                    break;
                case "bat_armor":
                    hero.NestBoxBird = SceneKit.Add<NestboxBirdScript>(SceneKit.Prefab("NestboxBird"), "_velocity", new Vector3(1, 2, 0), "_lifeTime", 1f);
                    hero.Soldier = SceneKit.Add<SoldierEffectScript>("Soldier", prefab);
                    break;
                case "iron_armor":
                    hero.IronSteam = SceneKit.Add<IronSteamScript>(Particles("IronSteam", prefab), "_count", 10);
                    break;
            }
        }

        private static GameObject Particles(string name, Transform parent)
        {
            var node = SceneKit.Node(name, parent);
            node.AddComponent<ParticleSystem>();
            return node;
        }
    }
}
