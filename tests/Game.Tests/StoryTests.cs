/*
 * Checks story scenes reached from chapter select: intro pages that advance only on a tap, the
 * staff roll and its Skip button, and the cloud save written on Android when the staff roll is
 * left.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

public class StoryTests
{
    const string ToChapters = SelectChapterTests.ToChapters;

    [Fact]
    public void IntroPagesWaitForATapAndSkipGoesToTheChapter()
    {
        var play = new Play().Run(ToChapters + ";click Card_Story;wait 5;show;wait 3;show;tap 10 10;wait 3;show;click UI_SKIP;wait 1");
        // Splitting on the StartVideo scene line leaves one chunk per show after the scene loads.
        // Chunks 2 and 3 are the shows at 5 and 8 seconds, which still hold the first line. Chunk
        // 4 comes after the tap and holds the next line.
        var shows = play.Output.Split("scene: StartVideo\n");
        Assert.Contains("Dialog: Long ago, music filled the whole world.", shows[2]);
        Assert.Contains("Dialog: Long ago, music filled the whole world.", shows[3]);
        Assert.Contains("Dialog: The music spirits lived in harmony,", shows[4]);
        Assert.EndsWith("scene: Chapter1", play.Output.Trim());
    }

    [Fact]
    public void StaffRollRunsWithItsMusicAndIsSkippableOnceSeen()
    {
        // Starting straight in Staff and waiting 31 seconds lets the roll end by itself and return
        // to SelectChapter. No Skip is printed on this first viewing.
        var play = new Play().Run("wait 1;show;wait 27;show;wait 3", "--scene", "Staff");
        Assert.DoesNotContain("Skip", play.Output);
        Assert.EndsWith("scene: Staff\nscene: SelectChapter", play.Output.Trim());
        Assert.Equal(0, play.Prefs("Chapter1_EndStory").GetInt32());

        // The next viewing on the same Play offers Skip, and clicking it goes straight to
        // SelectChapter.
        play.Run(ToChapters + ";click UI_Staff;wait 2;show;click Skip;wait 2");
        Assert.EndsWith("scene: Staff\nclick: Main_Staff/Skip\nscene: SelectChapter", play.Output.Trim());
    }

    [Fact]
    public void LeavingTheStaffRollUploadsTheCloudSaveWhenItChanged()
    {
        var play = SelectChapterTests.Seeded(new Dictionary<string, object> { ["Chapter1_EndStory"] = 0 });
        Directory.CreateDirectory(Path.Combine(play.Data, "parse-server", "classes"));
        File.WriteAllText(Path.Combine(play.Data, "parse-server", "classes", "RewardCode.json"), "{\"GOOD1\":{\"objectId\":\"GOOD1\",\"Progress1\":3}}");
        string save = Path.Combine(play.Data, "cloud", "AutoSavedGame.sav");

        // With Chapter1_EndStory seeded to 0, leaving the staff roll on Android writes the cloud
        // save with chapter1_MoveValue 0.
        play.Run(ToChapters + ";click UI_Staff;wait 2;click Skip;wait 2", "--platform", "Android");
        Assert.Contains("\"chapter1_MoveValue\":0,", File.ReadAllText(save));

        // Redeeming GOOD1 sets progress to 3, so leaving the staff roll again rewrites the save
        // with the new value.
        play.Run(ToChapters + ";click UI_Menu/UI_Menu;click UI_Set;wait 1;click PagesBtn2;input RewardCode_InputField GOOD1;click RewardCodeOK;wait 1;"
            + "click RewardMessageBox/UI_BlackFrame;wait 1;click UI_Staff;wait 2;click Skip;wait 2", "--platform", "Android");
        Assert.Contains("\"chapter1_MoveValue\":3,", File.ReadAllText(save));
    }
}
