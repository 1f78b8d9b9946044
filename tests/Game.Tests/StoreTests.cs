/*
 * Seeds a player, walks to the store, and checks the prices and descriptions printed for each row.
 * It then clicks two rows and confirms the seeded prefs are unchanged. A second test runs the
 * effect test scene on its own.
 */
using System.Collections.Generic;
using Xunit;

/// <summary>The store scene (its own script is not in the source: the rows show, nothing buys) and the effect test scene.</summary>
public class StoreTests
{
    const string ToStore = SelectChapterTests.ToChapters + ";click UI_Menu/UI_Menu;click UI_Store;wait 1.5";

    [Fact]
    public void StoreRowsShowPricesFromThePlayersDataAndNothingBuys()
    {
        // The seeded values fix the asserted texts. SpeedMaxLv 9 goes with a 500-crystal price,
        // N_SongCount 25 with "Max: 25/95" and 140, and LifeLv 3 with 100.
        var play = SelectChapterTests.Seeded(new Dictionary<string, object>
            { ["PlayerDateInitial"] = 1, ["SpeedMaxLv"] = 9, ["N_SongCount"] = 25, ["LifeLv"] = 3 });
        play.Run(ToStore + ";show;click Item6_AddSpeedMaxLv/StoreItemFrame;click Item3_AddSlot_N/StoreItemFrame;wait 1;show");
        Assert.Contains("Item6_AddSpeedMaxLv/ItemPriceFrame/PriceCrystal/ItemPrice_Crystal: #-500", play.Output);
        Assert.Contains("Item3_AddSlot_N/ItemDescription_2: * Max: 25/95", play.Output);
        Assert.Contains("Item3_AddSlot_N/ItemPriceFrame/PriceCrystal/ItemPrice_Crystal: #-140", play.Output);
        Assert.Contains("Item8_AddLife/ItemPriceFrame/PriceCrystal/ItemPrice_Crystal: #-100", play.Output);
        Assert.Contains("Item0_ReStore/ItemPriceFrame/ItemPrice: Connecting...", play.Output);
        Assert.Contains("Item7_UnlockSE/ItemDescription: ‧ Sound effects: Piano 3&4", play.Output);
        // The last printed crystal price beginning with 5 is still 500 after the clicks, so
        // clicking a row changed nothing.
        Assert.EndsWith("#-500", play.Last("ItemPrice_Crystal: #-5"));
        Assert.Equal(9, play.Prefs("SpeedMaxLv").GetInt32());
        Assert.Equal(25, play.Prefs("N_SongCount").GetInt32());
    }

    [Fact]
    public void FXTestButtonsUpdateTheDebugTextsAndExitLeaves()
    {
        // --scene starts the game directly in MainFXTest. Only buttons 0 and 3 are pressed, so
        // DebugText1 keeps its 0 prefix while texts 0 and 3 show 1.
        var play = new Play().Run("wait 1.5;click SEtest0;click SEtest3;wait 1.2;show;click EXIT;wait 0.5", "--scene", "MainFXTest");
        Assert.Contains("MainFXTest/DebugText0: 1_00.0000%", play.Output);
        Assert.Contains("MainFXTest/DebugText3: 1_00.0000%", play.Output);
        Assert.Contains("MainFXTest/DebugText1: 0_00.0000%", play.Output);
        Assert.EndsWith("scene: Rate_MoveTest", play.Output.Trim());
    }
}
