/*
 * These tests play the game through the helpers inherited from Play. Do feeds text commands
 * (clicks on named controls, waits in seconds, key presses, axis values and cell taps built by
 * Tap) and returns the host's reply. Screen renders the UI as text, Build places a building from a
 * shop tab at a cell, and Count reads one resource. The game is expected to open on the menu, and
 * the asserts check the screen text, the console log, files under folder and static state such as
 * GameController.self and Time.timeScale. Later tests use costs shown in earlier ones: Park 100,
 * Market 200, House 300.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// One test a job of the game, played from the start, then the rules those jobs rest on.
/// </summary>
public class JobTests : Play
{
    /// <summary>
    /// Aliases keep the many Count calls short.
    /// </summary>
    const Resource.Type Money = Resource.Type.Money, Gold = Resource.Type.Gold, Happiness = Resource.Type.Happiness;

    /// <summary>
    /// The default level starts at 1000 money, 5 gold, no happiness and level 0, and pressing Play
    /// already writes save.dat.
    /// </summary>
    [Fact]
    public void PlayLoadsTheDefaultLevelIntoTheHud()
    {
        Assert.Contains("Title: MENU", Screen);
        Do("click Play");
        string screen = Screen;
        foreach (string line in new[] { "Money: 1000", "Gold: 5", "Happiness: 0", "Level: 0", "Relation 0.00" })
            Assert.Contains(line, screen);
        Assert.True(File.Exists(Path.Combine(folder, "save.dat")));
    }

    /// <summary>
    /// A Park, a Market and a Road at -2,-2 give three selectable types. The asserts show that the
    /// toolbar's buttons are enabled or greyed by what is selected, and that a tap on empty ground
    /// hides the toolbar and its arrow.
    /// </summary>
    [Fact]
    public void ATapSelectsABuildingAndEmptyGroundHidesTheToolbar()
    {
        Do("click Play");
        Build("2", "Park", 1, 1);
        Build("0", "Market", 3, 1);
        Do("click Road", "wait 1");
        Do(Tap(-2, -2), "click Commit", Tap(1, 1));
        string screen = Screen;
        Assert.Contains("Arrow: V at (540, 440)", screen);
        Assert.Contains("Upgrade [button]", screen);
        Assert.Contains("Info [button]", screen);
        Assert.Contains("Boost [greyed]", screen);
        Do(Tap(3, 1));
        Assert.Contains("Upgrade [greyed]", Screen);
        Do(Tap(-2, -2));
        Assert.Contains("Info [greyed]", Screen);
        Do(Tap(-5, 5));
        Assert.DoesNotContain("Toolbar", Screen);
        Assert.DoesNotContain("Arrow", Screen);
    }

    /// <summary>
    /// Entry names are matched in screen order under each tab title. The entries strip is 120 wide
    /// per entry, so CURRENCY with Office and Factory gives 240.
    /// </summary>
    [Fact]
    public void EachTabListsItsTypesUnderItsTitle()
    {
        Do("click Play", "click Shop");
        var tabs = new[] { ("COMMERCIALS", new[] { "Market" }), ("CURRENCY", new[] { "Office", "Factory" }),
            ("DECORATIONS", new[] { "Park" }), ("APARTMENTS", new[] { "House" }) };
        for (int i = 0; i < tabs.Length; i++)
        {
            Do("click Tab" + i);
            string screen = Screen;
            Assert.Contains("Title: " + tabs[i].Item1, screen);
            Assert.Equal(tabs[i].Item2, Regex.Matches(screen, @"Entry \[button\]\n +Name: (\w+)").Select(m => m.Groups[1].Value));
            Assert.Contains("Entries width " + 120 * tabs[i].Item2.Length, screen);
            Do("click CloseList");
        }
    }

    /// <summary>
    /// The board shows a cost of 200 money and a yield of 60. Build places a highlighted level-0
    /// preview at 0,0, and a tap moves it to 2,-1. Commit pays 1000 − 200 = 800, adds 10 happiness
    /// and turns the preview into a level-1 building with the confirm bar gone.
    /// </summary>
    [Fact]
    public void BuildShowsTheBoardThenPlacesPaysAndGrants()
    {
        Do("click Play", "click Shop", "click Tab0", "click Market");
        Assert.Matches(@"BuildInfo\n +Name: Market\n.*\n +Cost\n +Row\n +Icon <Money>\n +Count: 200\n +OnPress\n.*\n.*\n +Count: 60", Screen);
        Do("click Build");
        Assert.Contains("building Market at 0,0 level 0 model MarketModel tint highlighted", Screen);
        Do(Tap(2, -1));
        Assert.Contains("building Market at 2,-1 level 0", Screen);
        Do("click Commit");
        Assert.Equal(800, Count(Money));
        Assert.Equal(10, Count(Happiness));
        Assert.Contains("building Market at 2,-1 level 1", Screen);
        Assert.DoesNotContain("Confirm", Screen);
    }

    /// <summary>
    /// Cell 1,1 lies under the House at 0,0, so the preview there is tinted darker and Commit is
    /// refused with Confirm still shown and money unchanged at 700.
    /// </summary>
    [Fact]
    public void ATakenCellOrShortMoneyRefusesAndCancelDropsTheBuilding()
    {
        Do("click Play");
        Build("3", "House", 0, 0);
        Do("click Shop", "click Tab3", "click House", "click Build", Tap(1, 1));
        Assert.Contains("building House at 1,1 level 0 model HouseModel tint darker", Screen);
        Do("click Commit");
        Assert.Contains("Confirm", Screen);
        Assert.Equal(700, Count(Money));
        Do(Tap(2, 1));
        Assert.Contains("tint highlighted", Screen);
        // Cancel removes the level-0 preview and plays the cancel sound.
        Do("click Cancel");
        Assert.DoesNotContain("level 0", Screen);
        Assert.Contains("sound: cancel", console.ToString());
        // Two more Houses leave 700 − 300 − 300 = 100, short of 300, so Build reports NotEnough
        // and places no preview.
        Build("3", "House", 2, 1);
        Build("3", "House", -3, -3);
        Do("click Shop", "click Tab3", "click House", "click Build");
        Assert.Contains("NotEnough", Screen);
        Assert.DoesNotContain("level 0", Screen);
        Assert.Equal(100, Count(Money));
    }

    /// <summary>
    /// Reads the name of the building data at a cell, which for roads is the shape the road has
    /// taken.
    /// </summary>
    static string Piece(int x, int y) { return At(x, y).info.data.buildingName; }

    /// <summary>
    /// Three roads stacked along y each take the vertical piece. A road at 1,1 beside the middle
    /// one turns that middle piece into the plain Road and takes the horizontal piece itself.
    /// Destroying the middle piece leaves the other three unconnected, and each falls back to Road.
    /// </summary>
    [Fact]
    public void RoadsReshapeThemselvesAndTheirNeighbours()
    {
        Do("click Play");
        foreach (int y in new[] { 0, 1, 2 })
            Do("click Road", Tap(0, y), "click Commit");
        Assert.Equal(new[] { "RoadV", "RoadV", "RoadV" }, new[] { Piece(0, 0), Piece(0, 1), Piece(0, 2) });
        Do("click RoadV", Tap(1, 1), "click Commit");
        Assert.Equal("Road", Piece(0, 1));
        Assert.Equal("RoadH", Piece(1, 1));
        Assert.Contains("building RoadH at 1,1 level 1 model RoadHModel", Screen);
        Do(Tap(0, 1), "click Destroy");
        Assert.Equal(new[] { "Road", "Road", "Road" }, new[] { Piece(0, 0), Piece(0, 2), Piece(1, 1) });
    }

    /// <summary>
    /// While the building is being moved its timer is hidden, and after the commit it shows again
    /// over the new cell.
    /// </summary>
    [Fact]
    public void MoveCarriesTheBuildingAndCancelPutsItBack()
    {
        Do("click Play");
        Build("0", "Market", 1, 1);
        Do(Tap(1, 1), "click Move", "wait 1");
        Assert.DoesNotContain("Timer", Screen);
        Do(Tap(3, 2), "click Commit");
        Assert.Contains("building Market at 3,2 level 1", Screen);
        // The cycle kept counting through the build, the move and the wait, so it stands at 17
        // seconds left.
        Assert.Matches(@"Timer at \(609, 468\)\n +Time: 00:17", Screen);
        Build("2", "Park", 1, 1);
        Do(Tap(1, 1), "click Move", "wait 1");
        // Cancelling the Park's move returns it to 1,1. A new Park then fits at -2,-2, which shows
        // the abandoned target cell was not kept.
        Do(Tap(-2, -2), "click Cancel");
        Assert.Contains("building Park at 1,1 level 1", Screen);
        Build("2", "Park", -2, -2);
        Assert.Contains("building Park at -2,-2 level 1", Screen);
    }

    [Fact]
    public void DestroyRemovesTheBuildingWithItsBoardsAndFreesItsCells()
    {
        Do("click Play");
        Build("3", "House", 0, 0);
        Assert.Contains("Timer", Screen);
        Do(Tap(1, 1), "click Destroy");
        Assert.DoesNotContain("building House", Screen);
        Assert.DoesNotContain("Timer", Screen);
        Build("2", "Park", 1, 1);
        Assert.Contains("building Park at 1,1 level 1", Screen);
    }

    /// <summary>
    /// After 20 seconds the tap collects 60, then Upgrade pays 220 for level 2: 800 + 60 − 220 =
    /// 640. The next cycle lasts 30 seconds (00:29 shown), and its collection is 62 rather than 60.
    /// </summary>
    [Fact]
    public void UpgradePaysTheNextLevelAndStartsALongerRicherCycle()
    {
        Do("click Play");
        Build("0", "Market", 1, 1);
        Do("wait 20", Tap(1, 1), "click Upgrade");
        Assert.Equal(800 + 60 - 220, Count(Money));
        Assert.Equal(2, At(1, 1).level);
        Assert.Contains("Time: 00:29", Screen);
        Do("wait 30", Tap(1, 1));
        // 60 × 1.05 in floats, truncated.
        Assert.Equal(640 + 62, Count(Money));
    }

    /// <summary>
    /// Info opens the same board the shop shows, filled for the selected House.
    /// </summary>
    [Fact]
    public void InfoOpensTheSelectedBuildingsBoard()
    {
        Do("click Play");
        Build("3", "House", 1, 1);
        Do(Tap(1, 1), "click Info");
        Assert.Contains("  Info\n    Name: House\n", Screen);
    }

    /// <summary>
    /// A Market's cycle is 20 seconds, so the timer reads 00:19 just after building. After 20 more
    /// seconds the Ready popup replaces the timer at the same point, and a tap collects 60 (800 →
    /// 860) and restarts the timer.
    /// </summary>
    [Fact]
    public void ACycleCountsDownThenATapCollectsAndStartsTheNext()
    {
        Do("click Play");
        Build("0", "Market", 1, 1);
        Do(Tap(1, 1));
        Assert.Contains("Timer at (540, 440)\n    Time: 00:19", Screen);
        Assert.Equal(800, Count(Money));
        Do("wait 20");
        Assert.DoesNotContain("Timer", Screen);
        Assert.Contains("Ready: Ready! at (540, 440)", Screen);
        Do(Tap(1, 1));
        Assert.Equal(860, Count(Money));
        Assert.Contains("Timer", Screen);
        Assert.DoesNotContain("Ready", Screen);
    }

    /// <summary>
    /// A boost costs 2 gold and ends the cycle at once: 5 → 3, then 3 → 1 on the second Market.
    /// With 1 gold left the third boost shows NotEnough and the timer keeps running.
    /// </summary>
    [Fact]
    public void BoostPaysTwoGoldToEndTheCycleAndIsRefusedWithoutIt()
    {
        Do("click Play");
        Build("0", "Market", 1, 1);
        Do("click TimerBoost");
        Assert.Matches(@"BoostConfirm\n.*\n +Price\n +Row\n +Icon <Gold>\n +Count: 2", Screen);
        Do("click Yes");
        Assert.Equal(3, Count(Gold));
        Assert.Contains("Ready", Screen);
        Assert.Contains("sound: boost", console.ToString());
        Build("0", "Market", 3, 1);
        Do("click TimerBoost", "click Yes");
        Build("0", "Market", 5, 1);
        Do("click TimerBoost", "click Yes");
        Assert.Equal(1, Count(Gold));
        Assert.Contains("NotEnough", Screen);
        Assert.Contains("Timer", Screen);
    }

    /// <summary>
    /// Two Parks give 80 happiness, and the bar reads 0.80 of the first threshold of 100. The third
    /// Park reaches 120, which raises the level to 1 and pays 350 money and 1 gold. The next
    /// threshold is 220, so the bar reads (120 − 100) / (220 − 100) ≈ 0.17. Game time is frozen
    /// until the LevelUp board is closed, and the bar is restored after a trip to the menu.
    /// </summary>
    [Fact]
    public void HappinessFillsTheBarAndRaisesTheLevelWithItsAward()
    {
        Do("click Play");
        Build("2", "Park", 0, 0);
        Build("2", "Park", 1, 0);
        Assert.Contains("Relation 0.80", Screen);
        Build("2", "Park", 2, 0);
        string screen = Screen;
        Assert.Matches(@"LevelUp\n +NewLevel: 1\n +Award\n +Row\n +Icon <Money>\n +Count: 350\n +Row\n +Icon <Gold>\n +Count: 1", screen);
        Assert.Contains("Level: 1", screen);
        Assert.Contains("Happiness: 120", screen);
        Assert.Contains("Relation 0.17", screen);
        Assert.Equal(1000 - 300 + 350, Count(Money));
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("sound: levelup", console.ToString());
        Do("click CloseLevelUp");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(220, GameController.self.nextLevelHappiness);
        Do("click Menu", "click Play");
        Assert.Contains("Relation 0.17", Screen);
    }

    /// <summary>
    /// The four deals cost 2, 5, 10 and 25 gold, so with 5 gold only the first two are offered.
    /// Trade buttons are counted from 1: Trade 2 swaps all 5 gold for 5000 money (1000 → 6000).
    /// </summary>
    [Fact]
    public void ExchangeOffersAffordableDealsAndTradesGoldForMoney()
    {
        Do("click Play", "click Exchange");
        Assert.Equal(new[] { "button", "button", "greyed", "greyed" },
            Regex.Matches(Screen, @"Trade \[(\w+)\]").Select(m => m.Groups[1].Value));
        Assert.Equal("Trade is greyed out\n", Do("click Trade 3"));
        Do("click Trade 2");
        Assert.Equal(0, Count(Gold));
        Assert.Equal(6000, Count(Money));
        // Deal 0 needs 2 gold and none is left, so the call only shows NotEnough.
        GameController.self.gui.ExchangeDeal(0);
        Assert.Equal(6000, Count(Money));
        Assert.Contains("NotEnough", Screen);
    }

    /// <summary>
    /// A finished ad grants 1 gold (5 → 6) or 250 money (1000 → 1250). A skipped ad grants nothing.
    /// ShowAd shows the ad when its random draw falls under the given probability, so 0 never shows
    /// it and 1 always does.
    /// </summary>
    [Fact]
    public void RewardsNeedAFinishedAdAndShowAdFollowsItsProbability()
    {
        Do("click Play", "click GoldReward", "click MoneyReward");
        Assert.Equal(6, Count(Gold));
        Assert.Equal(1250, Count(Money));
        Advertisement.result = ShowResult.Skipped;
        Do("click GoldReward");
        Assert.Equal(6, Count(Gold));
        GameController.self.ShowAd(0f);
        Assert.DoesNotContain("ad: defaultZone", console.ToString());
        GameController.self.ShowAd(1f);
        Assert.Contains("ad: defaultZone", console.ToString());
    }

    /// <summary>
    /// Going to the menu saves the buildings, the running timer and the resources: 1000 − 100 − 200
    /// = 700 money and 40 + 10 = 50 happiness. Reset erases that save, so the next Play starts from
    /// the default level again.
    /// </summary>
    [Fact]
    public void MenuSavesThePlayThatResetForgets()
    {
        Do("click Play");
        Build("2", "Park", 1, 1);
        Build("0", "Market", 3, 3);
        Do("wait 5", "click Menu");
        Assert.Contains("Title: MENU", Screen);
        Do("click Play");
        string screen = Screen;
        Assert.Contains("building Park at 1,1 level 1", screen);
        Assert.Contains("building Market at 3,3 level 1", screen);
        Assert.Contains("Timer", screen);
        Assert.Contains("Money: 700", screen);
        Assert.Contains("Happiness: 50", screen);
        Do("click Menu", "click Reset", "click Play");
        Assert.DoesNotContain("building", Screen);
        Assert.Contains("Money: 1000", Screen);
        Do("click Menu", "click Quit");
        Assert.True(Host.QuitRequested);
    }

    /// <summary>
    /// Turning the sound off stores Sound=0 in PlayerPrefs and removes every AudioSource. The
    /// restarted host reads that preference, so with the log cleared no music or tap sound is
    /// printed. Turning sound back on starts the music again before the next tap sound.
    /// </summary>
    [Fact]
    public void TheSoundToggleIsKeptAndSilencesEffectsAndMusic()
    {
        Assert.Contains("sound: music", console.ToString());
        Do("click Sound");
        Assert.Contains("Sound=0", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.txt")));
        Assert.Empty(Object.FindObjectsOfType<AudioSource>());
        Host.Reset();
        Commands.Start();
        console.GetStringBuilder().Clear();
        Do("click Play");
        Do(Tap(0, 0));
        Assert.Equal("", console.ToString());
        Do("click Sound", Tap(0, 0));
        Assert.Contains("sound: music\nsound: tap", console.ToString());
    }

    /// <summary>
    /// Full right stick for one second moves the camera about 10 units. Two more seconds reach its
    /// bound of 20. Entering road building with the stick released eases it back toward 0 within
    /// two seconds.
    /// </summary>
    [Fact]
    public void TheJoystickMovesTheCameraWithinItsBoundsAndBuildEasesItBack()
    {
        Do("click Play", "axis Horizontal 1", "wait 1");
        Transform camera = Object.FindObjectsOfType<Camera>()[0].transform;
        Assert.InRange(camera.position.x, 9, 11);
        Do("wait 2");
        Assert.Equal(20, camera.position.x);
        Do("axis Horizontal 0", "click Road", "wait 2");
        Assert.InRange(camera.position.x, 0, 2.4f);
    }

    /// <summary>
    /// F11 writes a 2048×1536 shot and F6 writes one at 4 × the 1000×800 screen. Width and height
    /// are read from the PNG header's big-endian fields at bytes 16–19 and 20–23, low two bytes
    /// only. The counter in PlayerPrefs numbers the files 0 and 1 and ends at 2.
    /// </summary>
    [Fact]
    public void F11AndF6WriteNumberedScreenshots()
    {
        Do("click Play", "key F11", "key F6");
        var sizes = new[] { (2048, 1536), (4000, 3200) };
        for (int i = 0; i < 2; i++)
        {
            byte[] png = File.ReadAllBytes(Path.Combine(folder, @"d:\Source\Dropbox\Public\screen" + i + ".png"));
            Assert.Equal(sizes[i], (png[18] << 8 | png[19], png[22] << 8 | png[23]));
        }
        Assert.Equal(2, PlayerPrefs.GetInt("LastScreenshot"));
    }

    /// <summary>
    /// The OnBuildTitle part of the board appears for a Market but not for an Office. The balloon
    /// bobs and turns over half a second. The Ready popup's scale pulses within 10% of 1. Escape
    /// returns to the menu and saves.
    /// </summary>
    [Fact]
    public void TheSmallPartsDoTheirWorkInTheScene()
    {
        Do("click Play", "click Shop", "click Tab1", "click Office");
        Assert.DoesNotContain("OnBuildTitle", Screen);
        Do("click CloseBuildInfo", "click CloseList", "click Tab0", "click Market");
        Assert.Contains("OnBuildTitle", Screen);

        Transform balloon = Object.FindObjectsOfType<PersistentMove>()[0].transform;
        Vector3 position = balloon.position;
        float turn = balloon.rotation.eulerAngles.y;
        Do("wait 0.5");
        Assert.NotEqual(position.y, balloon.position.y);
        Assert.NotEqual(turn, balloon.rotation.eulerAngles.y);

        Do("click Build", "click Commit", "click TimerBoost", "click Yes");
        Transform ready = Object.FindObjectsOfType<GUIPopup>().Single(p => p.name == "Ready").transform;
        float scale = ready.localScale.x;
        Do("wait 0.3");
        Assert.InRange(ready.localScale.x, 0.9f, 1.1f);
        Assert.NotEqual(scale, ready.localScale.x);

        Do("key Escape");
        Assert.Contains("Title: MENU", Screen);
        Assert.True(File.Exists(Path.Combine(folder, "save.dat")));
    }
}
