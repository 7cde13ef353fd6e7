/*
 * Drives the shop, reached from the menu or from game over, and checks unlocking with coins,
 * selecting one character at a time, ownership read from the save, the video reward, and the
 * in-app store with and without prices. Each action is checked both on the screen and in the save
 * file through Play.Saved.
 */
using System.Linq;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// By default the shop opens from the menu with 450 saved coins.
    /// </summary>
    static Play Shop(string save = "currentCoin=450")
    {
        var play = new Play("MenuScene", save);
        play.Do("click ShopButton", "wait 0.1");
        return play;
    }

    [Fact]
    public void Items_unlock_with_coins_one_character_is_selected_at_a_time_and_Back_returns()
    {
        var play = Shop();
        play.AssertShows("text Coins: 450");
        var prices = play.Screen.Split('\n').Where(l => l.StartsWith("text Price#")).Select(l => l.Split(": ")[1]).ToList();
        // There are six items at 100 and eleven at 200, seventeen in all, and all of them start
        // locked.
        Assert.Equal(Enumerable.Repeat("100", 6).Concat(Enumerable.Repeat("200", 11)), prices);
        Assert.Equal(17, play.Screen.Split('\n').Count(l => l.StartsWith("button Unlock#") && l.EndsWith("\"Unlock\"")));

        // The first click unlocks item 1 for 100, taking 450 to 350. The second click selects it
        // and saves currentPlayer 1.
        play.Do("click Unlock#1");
        play.AssertShows("text Coins: 350", "button Unlock#1 \"Select\"");
        play.Do("click Unlock#1");
        play.AssertShows("button Unlock#1 \"Selected\"");
        Assert.Equal("1", play.Saved("currentPlayer"));
        // Item 2 costs another 100, leaving 250, and selecting it moves the selection away from
        // item 1.
        play.Do("click Unlock#2", "click Unlock#2");
        play.AssertShows("text Coins: 250", "button Unlock#1 \"Select\"", "button Unlock#2 \"Selected\"");
        Assert.Equal("2", play.Saved("currentPlayer"));
        // Clicking the selected item again deselects it and saves currentPlayer 0.
        play.Do("click Unlock#2");
        play.AssertShows("button Unlock#2 \"Select\"");
        Assert.Equal("0", play.Saved("currentPlayer"));

        // Item 8 costs 200, so 250 drops to 50. It saves as 7cube and, once unlocked, stays
        // disabled.
        play.Do("click Unlock#8");
        play.AssertShows("text Coins: 50", "button Unlock#8 \"Unlocked\" (disabled)");
        Assert.Equal("yes", play.Saved("7cube"));
        // With 50 coins, item 9 at 200 is refused and stays locked.
        play.Do("click Unlock#9");
        play.AssertShows("text Coins: 50", "text RewardText: Not enough coins", "button Unlock#9 \"Unlock\"");
        Assert.StartsWith("== MenuScene ==", play.Do("click BackButton"));
    }

    [Fact]
    public void Saved_ownership_shows_at_start_and_Back_returns_to_game_over()
    {
        // Ownership keys in the save apply before the shop opens. With these, item 4 shows as
        // selected, item 5 as selectable, item 11 as unlocked and item 1 as locked.
        var play = new Play("GameOverScene", "currentCoin=50;3=yes;3option=yes;4=yes;10cube=yes");
        play.Do("click ShopButton");
        play.AssertShows("button Unlock#4 \"Selected\"", "button Unlock#5 \"Select\"", "button Unlock#11 \"Unlocked\" (disabled)", "button Unlock#1 \"Unlock\"");
        Assert.StartsWith("== GameOverScene ==", play.Do("click BackButton"));
        // From game over, the back key and Ok quit the game.
        play.Do("back", "popup Ok");
        Assert.True(play.Quit);
    }

    [Fact]
    public void Watching_a_video_adds_5_coins_and_asks_for_the_next_one()
    {
        var play = Shop("currentCoin=12");
        play.AssertShows("button WatchVideo \"Watch Video\"");
        play.Do("click WatchVideo");
        // The reward takes 12 to 17, saves it, and disables the button until the next ad is ready
        // 0.1 s later.
        play.AssertShows("text Coins: 17", "text RewardText: +5 Coins", "button WatchVideo \"Watch Video\" (disabled)");
        Assert.Equal("17", play.Saved("currentCoin"));
        play.Do("wait 0.1");
        play.AssertShows("button WatchVideo \"Watch Video\"");

        var notReady = new Play("MenuScene");
        notReady.Set("AdsActivity", "Ready", false);
        notReady.Do("click ShopButton", "wait 0.1");
        notReady.AssertShows("button WatchVideo \"Watch Video\" (disabled)");
    }

    [Fact]
    public void The_store_answers_unpaid_and_shows_no_buy_buttons_without_prices()
    {
        var play = Shop();
        // Without PayForTests the store has no prices, so no Buy button shows and the unlock list
        // is hidden behind it.
        play.Do("click IAPButton");
        play.AssertShows("button CloseButton \"Close\"");
        Assert.DoesNotContain("Buy", play.Screen);
        Assert.DoesNotContain("Unlock#", play.Screen);
        // A purchase sent directly still fails, and the log records it.
        play.Do("send IAPManager BuyItem 200");
        Assert.Contains("buy fail", play.Log);
        play.Do("click CloseButton");
        play.AssertShows("text Coins: 450", "button WatchVideo \"Watch Video\"", "button IAPButton \"Buy Coins\"", "button Unlock#1 \"Unlock\"");
    }

    [Fact]
    public void A_paying_store_adds_coin_packs_and_stores_no_ads()
    {
        var play = Shop();
        // PayForTests makes the store answer with the price "$0.99", so the buy buttons appear.
        play.Call("UnityEngine.Purchasing.UnityPurchasing", "PayForTests", "$0.99");
        play.Do("click IAPButton");
        play.AssertShows("button Buy200 \"200 Coins\"", "text Price200: $0.99", "button BuyNoAds \"No Ads\"");
        play.Do("click Buy200", "click Buy500", "click Buy1000");
        // 450 + 200 + 500 + 1000 gives 2150.
        play.AssertShows("text Coins: 2150");
        // After No Ads is bought, noads=yes is saved and the reopened store no longer offers it.
        play.Do("click BuyNoAds", "click CloseButton", "click IAPButton");
        Assert.Equal("yes", play.Saved("noads"));
        Assert.DoesNotContain("BuyNoAds", play.Screen);
    }
}
