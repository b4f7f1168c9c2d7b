using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The chef (FriendType.ChefMan, beside a chef node and in a peace stage): its figure and a
        /// ChefPanel with one card (ChefCard, clicked to eat) of two meals: 100 hp for 10 coins, then
        /// 200 hp for 20.
        /// </summary>
        static void FillChef(Friend friend)
        {
            friend.FriendPawnPrefab = BuildPawn("Chef");
            var panel = FriendPanel("ChefPanel");
            var card = Build.Child<RectTransform>("ChefCard", panel.PanelCg.transform).gameObject;
            var cardBase = Build.AddFilled<CardComponentBase>(card);
            var chef = Build.AddFilled<CardComponentChef>(card);
            chef.Sessions = new[]
            {
                new CardComponentChef.EatSession { RestoreAmount = 100, Price = 10 },
                new CardComponentChef.EatSession { RestoreAmount = 200, Price = 20 },
            };
            chef.DescTemplateEatKey = "friend_chef_eat";
            chef.DescTemplateNoEatKey = "friend_chef_noeat";
            chef.PriceLabel = Build.AddFilled<PriceLabel>(Build.Go("PriceLabel", card.transform));
            panel.gameObject.AddComponent<ChefPanel>().ChefCard = cardBase;
            friend.FriendPanelPrefab = panel.gameObject;
        }
    }
}
