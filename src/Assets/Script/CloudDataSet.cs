/*
 * Moves game progress between local storage and a JSON copy kept in the cloud, using LitJson for
 * serialization. For uploads, GetCloudDataString builds a CloudData, keeps it in UploadCloudData
 * and returns its JSON. ComparisonCloudData later checks that snapshot against the current chapter
 * and story state. For downloads, DecodingCloudData either only records the parsed data as the
 * snapshot, or merges it into GameDate, DialogDate, MidiSongLib and PlayerPrefs in two steps:
 * per-chapter progress rules first, then save-count rules. When the second step lowers a local
 * value, it writes the state from before that step to a BackupData file, and InputBackupData can
 * read that file back into the game.
 */
#define RELEASE
using System.IO;
using UnityEngine;
using UnityEngine.UI;

using LitJson;
public class CloudDataSet
{
    /// <summary>
    /// Baseline for change detection. It is replaced by every GetCloudDataString call (including
    /// the ones inside ExportBackupData and SynchronizeCloudData) and by a decode without
    /// synchronizing. It is null until one of those runs, and while it is null ComparisonCloudData
    /// reports no difference.
    /// </summary>
    public static CloudData UploadCloudData;
    public CloudDataSet()
	{
	}
    //比較差異，進度或劇情狀態與上次上傳不同時傳回true
    public static bool ComparisonCloudData() {
        // Starts false so a null snapshot yields false. Each of the fifteen fields below is
        // checked on its own, and any single mismatch sets true with no early exit.
        bool isDifferent = false;
        if (UploadCloudData != null) {
            // The current state is rebuilt here, but only chapter progress, move values, dialog
            // progress and the six story fields are compared. Differences in items, levels, songs,
            // Crystal or Gem do not make this method return true.
            CloudData NowCloudData = CloudData.CreationCloudData();
            if (UploadCloudData.chapter1_Progress != NowCloudData.chapter1_Progress) { isDifferent = true; }
            if (UploadCloudData.chapter2_Progress != NowCloudData.chapter2_Progress) { isDifferent = true; }
            if (UploadCloudData.chapter3_Progress != NowCloudData.chapter3_Progress) { isDifferent = true; }
            if (UploadCloudData.chapter1_MoveValue != NowCloudData.chapter1_MoveValue) { isDifferent = true; }
            if (UploadCloudData.chapter2_MoveValue != NowCloudData.chapter2_MoveValue) { isDifferent = true; }
            if (UploadCloudData.chapter3_MoveValue != NowCloudData.chapter3_MoveValue) { isDifferent = true; }
            if (UploadCloudData.RoleDialog_Progress1 != NowCloudData.RoleDialog_Progress1) { isDifferent = true; }
            if (UploadCloudData.Chapter1_StartStory != NowCloudData.Chapter1_StartStory) { isDifferent = true; }
            if (UploadCloudData.Chapter1_EndStory != NowCloudData.Chapter1_EndStory) { isDifferent = true; }
            if (UploadCloudData.RoleDialog_Progress2 != NowCloudData.RoleDialog_Progress2) { isDifferent = true; }
            if (UploadCloudData.Chapter2_StartStory != NowCloudData.Chapter2_StartStory) { isDifferent = true; }
            if (UploadCloudData.Chapter2_EndStory != NowCloudData.Chapter2_EndStory) { isDifferent = true; }
            if (UploadCloudData.RoleDialog_Progress3 != NowCloudData.RoleDialog_Progress3) { isDifferent = true; }
            if (UploadCloudData.Chapter3_StartStory != NowCloudData.Chapter3_StartStory) { isDifferent = true; }
            if (UploadCloudData.Chapter3_EndStory != NowCloudData.Chapter3_EndStory) { isDifferent = true; }
        }
        return isDifferent;
    }
    
    public static string GetCloudDataString(){
        CloudData myCloudData = new CloudData();
        // The object is stored before it is serialized, so calling this method makes the current
        // state the new comparison baseline whether or not the returned string is ever sent.
        UploadCloudData = myCloudData;
        string PostDate = JsonMapper.ToJson(myCloudData);

        return PostDate;
    }
    // 解碼 DownloadData
    public static bool DecodingCloudData(string DownloadData, bool BackupDataLoad, bool isSynchronize)
    {
        //讀取雲端資料
        try
        {
            // A malformed string throws JsonException, which the catch below turns into false.
            // Exceptions of other types raised later in the merge steps are not caught here and
            // propagate to the caller.
            CloudData DCloudData = JsonMapper.ToObject<CloudData>(DownloadData);
            // When isSynchronize is false, nothing local is changed; the parsed data only becomes
            // the baseline for ComparisonCloudData.
            if (isSynchronize)
            {
                //是否為舊資料//超過20步就是舊資料
                bool CloudDataisOld = false;
                // Staleness is judged on chapter 1 only, with a 20-step margin. Example: cloud
                // 10+5 gives 35 with the margin, which is below a local total of 40, so the data
                // is old; with a local total of 35 it is not old. Old data can still be applied
                // later through BackupDataLoad or CheckSynchronize_Good.
                if (DCloudData.chapter1_Progress + DCloudData.chapter1_MoveValue + 20 < GameDate.chapter1_Progress + GameDate.chapter1_MoveValue)
                {
                    CloudDataisOld = true;
                }
                // The per-chapter merge runs first and does not depend on save counts or
                // staleness. Only the second step below uses them.
                SynchronizeCloudData_Basic(DCloudData);
                SynchronizeCloudData(DCloudData, BackupDataLoad, CloudDataisOld);
                
                //存檔
                PlayerPrefs.Save();
                // Runs after PlayerPrefs.Save, so every value written by both merge steps is
                // already stored when GameDate is reloaded.
                GameDate.DateReload();
            }
            else
            {
                UploadCloudData = DCloudData;
            }

            // True means the string parsed and was handled, not that any local value changed.
            return true;
        }
        catch (JsonException)
        {
            Debug.Log("格式錯誤");
            return false;
        }
    }
    
    /// <summary>
    /// For each chapter, the cloud values are taken only when the cloud total of progress plus move
    /// value is strictly greater than the local total. On an equal or smaller total the local
    /// progress, dialog progress and story flags are all kept. The song score loop at the end runs
    /// in every case.
    /// </summary>
    private static void SynchronizeCloudData_Basic(CloudData DCloudData)
    {
        
        
        //關主有進度時
        if (DCloudData.chapter1_Progress + DCloudData.chapter1_MoveValue > GameDate.chapter1_Progress + GameDate.chapter1_MoveValue)
        {     
            // Progress, move value and dialog progress are taken together from the same source, so
            // a chapter never mixes cloud and local values for these fields.
            GameDate.chapter1_Progress = DCloudData.chapter1_Progress;
            GameDate.chapter1_MoveValue = DCloudData.chapter1_MoveValue;
            DialogDate.RoleDialog_Progress1 = DCloudData.RoleDialog_Progress1;
            PlayerPrefs.SetFloat("chapter1_Progress", GameDate.chapter1_Progress);
            PlayerPrefs.SetFloat("chapter1_MoveValue", GameDate.chapter1_MoveValue);
            PlayerPrefs.SetInt("RoleDialog_Progress1", DialogDate.RoleDialog_Progress1);
            // The cloud stores story flags as ints and the game as bools. Any negative value maps
            // to false and 0; zero or above maps to true and 1. Example: -1 gives false, 0 gives
            // true.
            if (DCloudData.Chapter1_StartStory < 0)
            {
                DialogDate.Chapter1_StartStory = false;
                PlayerPrefs.SetInt("Chapter1_StartStory", 0);
            }
            else
            {
                DialogDate.Chapter1_StartStory = true;
                PlayerPrefs.SetInt("Chapter1_StartStory", 1);
            }
            if (DCloudData.Chapter1_EndStory < 0)
            {
                DialogDate.Chapter1_EndStory = false;
                PlayerPrefs.SetInt("Chapter1_EndStory", 0);
            }
            else
            {
                DialogDate.Chapter1_EndStory = true;
                PlayerPrefs.SetInt("Chapter1_EndStory", 1);
            }
        }
        // Same rule as chapter 1, applied to chapter 2 independently; chapter 2 can be taken from
        // the cloud while chapter 1 is kept.
        if (DCloudData.chapter2_Progress + DCloudData.chapter2_MoveValue > GameDate.chapter2_Progress + GameDate.chapter2_MoveValue)
        {
            GameDate.chapter2_Progress = DCloudData.chapter2_Progress;
            GameDate.chapter2_MoveValue = DCloudData.chapter2_MoveValue;
            DialogDate.RoleDialog_Progress2 = DCloudData.RoleDialog_Progress2;
            PlayerPrefs.SetFloat("chapter2_Progress", GameDate.chapter2_Progress);
            PlayerPrefs.SetFloat("chapter2_MoveValue", GameDate.chapter2_MoveValue);
            PlayerPrefs.SetInt("RoleDialog_Progress2", DialogDate.RoleDialog_Progress2);
            if (DCloudData.Chapter2_StartStory < 0)
            {
                DialogDate.Chapter2_StartStory = false;
                PlayerPrefs.SetInt("Chapter2_StartStory", 0);
            }
            else
            {
                DialogDate.Chapter2_StartStory = true;
                PlayerPrefs.SetInt("Chapter2_StartStory", 1);
            }
            if (DCloudData.Chapter2_EndStory < 0)
            {
                DialogDate.Chapter2_EndStory = false;
                PlayerPrefs.SetInt("Chapter2_EndStory", 0);
            }
            else
            {
                DialogDate.Chapter2_EndStory = true;
                PlayerPrefs.SetInt("Chapter2_EndStory", 1);
            }
        }
        // Same rule again for chapter 3.
        if (DCloudData.chapter3_Progress + DCloudData.chapter3_MoveValue > GameDate.chapter3_Progress + GameDate.chapter3_MoveValue)
        {
            GameDate.chapter3_Progress = DCloudData.chapter3_Progress;
            GameDate.chapter3_MoveValue = DCloudData.chapter3_MoveValue;
            DialogDate.RoleDialog_Progress3 = DCloudData.RoleDialog_Progress3;
            PlayerPrefs.SetFloat("chapter3_Progress", GameDate.chapter3_Progress);
            PlayerPrefs.SetFloat("chapter3_MoveValue", GameDate.chapter3_MoveValue);
            PlayerPrefs.SetInt("RoleDialog_Progress3", DialogDate.RoleDialog_Progress3);
            if (DCloudData.Chapter3_StartStory < 0)
            {
                DialogDate.Chapter3_StartStory = false;
                PlayerPrefs.SetInt("Chapter3_StartStory", 0);
            }
            else
            {
                DialogDate.Chapter3_StartStory = true;
                PlayerPrefs.SetInt("Chapter3_StartStory", 1);
            }
            if (DCloudData.Chapter3_EndStory < 0)
            {
                DialogDate.Chapter3_EndStory = false;
                PlayerPrefs.SetInt("Chapter3_EndStory", 0);
            }
            else
            {
                DialogDate.Chapter3_EndStory = true;
                PlayerPrefs.SetInt("Chapter3_EndStory", 1);
            }
        }

        // The loop bound comes from chapter1_Rank1 alone. The other eleven lists and
        // MidiSongLib.MidiSongDates must have at least that many entries, or the indexing throws
        // and, since that is not a JsonException, the decode fails with the exception.
        for (int SongID = 0; SongID < DCloudData.chapter1_Rank1.Count; SongID++) {

            // The second argument, 0 to 3, picks which of the four rank, score and full-combo sets
            // the value belongs to. Whether a value replaces the stored one is decided inside the
            // Save*_safe methods.
            MidiSongLib.MidiSongDates[SongID].SaveRank_safe(DCloudData.chapter1_Rank1[SongID],0);
            MidiSongLib.MidiSongDates[SongID].SaveHighestScore_safe(DCloudData.chapter1_Score1[SongID],0);
            MidiSongLib.MidiSongDates[SongID].SaveHighestFullcombo_safe(DCloudData.chapter1_Fullcombo1[SongID],0);

            MidiSongLib.MidiSongDates[SongID].SaveRank_safe(DCloudData.chapter1_Rank2[SongID],1);
            MidiSongLib.MidiSongDates[SongID].SaveHighestScore_safe(DCloudData.chapter1_Score2[SongID],1);
            MidiSongLib.MidiSongDates[SongID].SaveHighestFullcombo_safe(DCloudData.chapter1_Fullcombo2[SongID],1);

            MidiSongLib.MidiSongDates[SongID].SaveRank_safe(DCloudData.chapter1_Rank3[SongID],2);
            MidiSongLib.MidiSongDates[SongID].SaveHighestScore_safe(DCloudData.chapter1_Score3[SongID],2);
            MidiSongLib.MidiSongDates[SongID].SaveHighestFullcombo_safe(DCloudData.chapter1_Fullcombo3[SongID],2);

            MidiSongLib.MidiSongDates[SongID].SaveRank_safe(DCloudData.chapter1_Rank4[SongID],3);
            MidiSongLib.MidiSongDates[SongID].SaveHighestScore_safe(DCloudData.chapter1_Score4[SongID],3);
            MidiSongLib.MidiSongDates[SongID].SaveHighestFullcombo_safe(DCloudData.chapter1_Fullcombo4[SongID],3);

        }
    }
    //依存檔時間同步
    private static void SynchronizeCloudData(CloudData DCloudData, bool BackupDataLoad, bool CloudDataisOld){
        //////////////////備用暱稱及密碼///////////////////////
        if (PlayerPrefs.GetString("ParseUser_name", string.Empty).Length == 0 && DCloudData.ParseName != null)
        {
            // Credentials are only filled in when the local value is empty and the cloud has one;
            // an existing local name or password is never replaced.
            PlayerPrefs.SetString("ParseUser_name", DCloudData.ParseName);
        }
        if (PlayerPrefs.GetString("ParseUser_Password", string.Empty).Length == 0 && DCloudData.ParsePw != null)
        {
            PlayerPrefs.SetString("ParseUser_Password", DCloudData.ParsePw);
        }

        ////////////////////////////////////////
        //解鎖樂譜
        if (DCloudData.chapter1_Item_Open.Count >= 9)
        {
            // Nine open-item slots, stored under the keys chapter1_Item_0 to chapter1_Item_8. The
            // block is skipped entirely if the cloud list has fewer than nine entries.
            for (int i = 0; i < 9; i++)
            {
                int LocalItemLv = PlayerPrefs.GetInt("chapter1_Item_" + i, 0);
                int Dip = DCloudData.chapter1_Item_Open[i];
                // Which cloud value is accepted depends on the local level. Level 0 takes any
                // higher value, level 1 only moves to 2, and level 3 moves to 1 or 2. Level 2 or
                // any other value is never changed here. Example: local 1 with cloud 3 stays 1.
                switch (LocalItemLv)
                {
                    case 0:
                        if (Dip > LocalItemLv)
                        {
                            PlayerPrefs.SetInt("chapter1_Item_" + i, Dip);
                        }
                        break;
                    case 1:
                        if (Dip == 2)
                        {
                            PlayerPrefs.SetInt("chapter1_Item_" + i, Dip);
                        }
                        break;
                    case 3:
                        if (Dip == 2 || Dip == 1)
                        {
                            PlayerPrefs.SetInt("chapter1_Item_" + i, Dip);
                        }
                        break;
                }

            }
        }
        if (DCloudData.chapter1_Item_Hide.Count >= 13)
        {
            for (int i = 0; i < 13; i++)
            {
                // Hidden items use keys offset by 100 (chapter1_Item_100 to chapter1_Item_112) and
                // default to 3. A missing key therefore counts as level 3, so a cloud 1 or 2 is
                // written while a cloud 0 or 3 leaves the key unset.
                int LocalItemLv = PlayerPrefs.GetInt("chapter1_Item_" + (100 + i), 3);
                int Dip = DCloudData.chapter1_Item_Hide[i];
                switch (LocalItemLv)
                {
                    case 0:
                        if (Dip > LocalItemLv)
                        {
                            PlayerPrefs.SetInt("chapter1_Item_" + (100 + i), Dip);
                        }
                        break;
                    case 1:
                        if (Dip == 2)
                        {
                            PlayerPrefs.SetInt("chapter1_Item_" + (100 + i), Dip);
                        }
                        break;
                    case 3:
                        if (Dip == 2 || Dip == 1)
                        {
                            PlayerPrefs.SetInt("chapter1_Item_" + (100 + i), Dip);
                        }
                        break;
                }

            }
        }

        //區域狀態
        if (DCloudData.chapter1_ChallengeLv.Count >= 6) {
            // Covers six stages with eight challenge values each. A stage whose entry has fewer
            // than eight values is skipped, and the whole block is skipped when fewer than six
            // stages are present.
            int ori_c1_ChallengeN = 8;
            for (int i = 0; i < 6; i++) {
                if (DCloudData.chapter1_ChallengeLv[i].Length >= ori_c1_ChallengeN) {
                    for (int j = 0; j < ori_c1_ChallengeN; j++) {
                        int Dip = DCloudData.chapter1_ChallengeLv[i][j];

                        // Values 0 to 3 default to 1 and values 4 to 7 default to 0, and the cloud
                        // can only raise them. Example: with no local key for j=2, a cloud 1 is
                        // not above the default 1 and nothing is written, while a cloud 2 is
                        // stored.
                        if (j <= 3) {
                            //預設值為1
                            if (Dip > PlayerPrefs.GetInt("c1_st" + i + "ChallengeLv" + j, 1)) {
                                PlayerPrefs.SetInt("c1_st" + i + "ChallengeLv" + j, Dip);
                            }
                        } else {
                            //預設值為0
                            if (Dip > PlayerPrefs.GetInt("c1_st" + i + "ChallengeLv" + j, 0)) {
                                PlayerPrefs.SetInt("c1_st" + i + "ChallengeLv" + j, Dip);
                            }
                        }
                    }

                }
            }
        }
        //臨時備份
        string OriginalDateString = GetCloudDataString();
        
        //DataisOld 重要
        bool isBackupNecessary = false;//是否需要備份
        // SaveCount -1 marks first-login data. This branch only ever raises local values; it
        // leaves Crystal and Gem alone, does not store CloudDataSaveCount and never writes a
        // backup.
        if (DCloudData.SaveCount == -1)
        {//避免錯誤，首次登入無論如何都雲端同步
            // SpeedMaxLv counts as 7 when no local value is stored, so only a cloud level above 7
            // (or above the stored value) is written.
            if (DCloudData.SpeedMaxLv > PlayerPrefs.GetInt("SpeedMaxLv", 7))
            {
                PlayerPrefs.SetInt("SpeedMaxLv", DCloudData.SpeedMaxLv);
            }
            // Both sound arrays are ignored unless each has at least 20 entries. The first three
            // SEUnlock entries default to 1, the rest to 0.
            if (DCloudData.SEUnlock.Length >= 20 && DCloudData.RSEUnlock.Length >= 20) {
                for (int i = 0; i < 20;i++ ) {
                    if (i < 3)
                    {
                        if (DCloudData.SEUnlock[i] > PlayerPrefs.GetInt("SEUnlock" + i, 1))
                        {
                            PlayerPrefs.SetInt("SEUnlock" + i, DCloudData.SEUnlock[i]);
                        }
                    }
                    else {
                        if (DCloudData.SEUnlock[i] > PlayerPrefs.GetInt("SEUnlock" + i, 0))
                        {
                            PlayerPrefs.SetInt("SEUnlock" + i, DCloudData.SEUnlock[i]);
                        }
                    }
                    if (DCloudData.RSEUnlock[i] > PlayerPrefs.GetInt("RSEUnlock" + i, 0))
                    {
                        PlayerPrefs.SetInt("RSEUnlock" + i, DCloudData.RSEUnlock[i]);
                    }
                }
            }
            if (DCloudData.LifeLv > PlayerPrefs.GetInt("LifeLv", 0))
            {
                PlayerPrefs.SetInt("LifeLv", DCloudData.LifeLv);
            }
            if (DCloudData.LifeLvG > PlayerPrefs.GetInt("LifeLvG", 0))
            {
                PlayerPrefs.SetInt("LifeLvG", DCloudData.LifeLvG);
            }
            if (DCloudData.N_SongCount > GameDate.N_SongCount)
            {
                GameDate.N_SongCount = DCloudData.N_SongCount;
            }
            if (DCloudData.G_SongCount > GameDate.G_SongCount)
            {
                GameDate.G_SongCount = DCloudData.G_SongCount;
            }
            // Songs are only unlocked here, when the cloud value is above the local isUnlock
            // value; MidiSongDates must be at least as long as the cloud list.
            for (int i = 0; i < DCloudData.chapter1_SongUnlock.Count; i++) {
                if (DCloudData.chapter1_SongUnlock[i] > MidiSongLib.MidiSongDates[i].isUnlock)
                {
                    MidiSongLib.MidiSongDates[i].Unlock();
                }
            }
            
        }
        else if (( DCloudData.SaveCount > PlayerPrefs.GetInt("CloudDataSaveCount", 0) && !CloudDataisOld) || BackupDataLoad || CheckSynchronize_Good(DCloudData))
        {//1.雲端資料較新必須比最後一次download還要新//還原時不管 或者「所有項目都不比本地舊」
            // The enclosing branch is entered when the cloud save count is above the last recorded
            // count and the data is not old, when restoring from a backup, or when no cloud item
            // is lower than local. Values are overwritten only if at least one cloud item is
            // higher. Example: with everything equal, Good and Bad are both true, so nothing is
            // overwritten and only the save count may be recorded.
            if (!CheckSynchronize_Bad(DCloudData)) { //確認並非所有項目都不比本地新
                //METER:SpeedMax
                if (DCloudData.SpeedMaxLv > 7)
                {
                    // SpeedMaxLv is applied only above 7. Before the overwrite, a cloud value
                    // below the local one sets the backup flag.
                    if (DCloudData.SpeedMaxLv < PlayerPrefs.GetInt("SpeedMaxLv", 7))
                    {
                        isBackupNecessary = true;
                    }
                    PlayerPrefs.SetInt("SpeedMaxLv", DCloudData.SpeedMaxLv);
                }
                if ((DCloudData.SEUnlock.Length >= 20) && (DCloudData.RSEUnlock.Length >= 20))
                {
                    for (int i = 0; i < 20; i++)
                    {
                        // Only entries 3 to 19 of SEUnlock are written here, so the first three
                        // never change in this branch. A negative cloud value skips the entry
                        // instead of writing it.
                        if (i >= 3 && DCloudData.SEUnlock[i] >= 0)
                        {//有效範圍option0-19
                            //等級倒退可能性
                            if (DCloudData.SEUnlock[i] < PlayerPrefs.GetInt("SEUnlock" + i, 0))
                            {
                                isBackupNecessary = true;
                            }
                            PlayerPrefs.SetInt("SEUnlock" + i, DCloudData.SEUnlock[i]);//預設值為0
                        }
                        if (DCloudData.RSEUnlock[i] >= 0)
                        {//有效範圍option0-19
                            //等級倒退可能性
                            if (DCloudData.RSEUnlock[i] < PlayerPrefs.GetInt("RSEUnlock" + i, 0))
                            {
                                isBackupNecessary = true;
                            }
                            PlayerPrefs.SetInt("RSEUnlock" + i, DCloudData.RSEUnlock[i]);//預設值為0
                        }
                    }
                }
                //LIFE:LifeLv
                if (DCloudData.LifeLv >= 0)
                {
                    //等級倒退可能性
                    if (DCloudData.LifeLv < PlayerPrefs.GetInt("LifeLv", 0))
                    {
                        // LifeLv, LifeLvG and the two song counts follow the same pattern: a
                        // negative cloud value is ignored, a lower one sets the backup flag, and
                        // the cloud value is written even when it is lower.
                        isBackupNecessary = true;
                    }
                    PlayerPrefs.SetInt("LifeLv", DCloudData.LifeLv);
                }
                if (DCloudData.LifeLvG >= 0)
                {
                    //等級倒退可能性
                    if (DCloudData.LifeLvG < PlayerPrefs.GetInt("LifeLvG", 0))
                    {
                        isBackupNecessary = true;
                    }
                    PlayerPrefs.SetInt("LifeLvG", DCloudData.LifeLvG);
                }
                if (DCloudData.N_SongCount >= 0)
                {//排除異常
                    if (DCloudData.N_SongCount < GameDate.N_SongCount)
                    {
                        isBackupNecessary = true;
                    }
                    GameDate.N_SongCount = DCloudData.N_SongCount;
                }
                if (DCloudData.G_SongCount >= 0)
                {//排除異常
                    if (DCloudData.G_SongCount < GameDate.G_SongCount)
                    {
                        isBackupNecessary = true;
                    }
                    GameDate.G_SongCount = DCloudData.G_SongCount;
                }
                // A lower cloud value always sets the backup flag, but the song changes only in
                // two cases: it is unlocked when the cloud value is higher, and locked when the
                // cloud value is 0 and the local one is above 0. Example: cloud 1 with local 2
                // sets the flag but leaves the song unchanged.
                for (int i = 0; i < DCloudData.chapter1_SongUnlock.Count; i++)
                {
                    if (DCloudData.chapter1_SongUnlock[i] < MidiSongLib.MidiSongDates[i].isUnlock) {
                        isBackupNecessary = true;
                    }
                    if (DCloudData.chapter1_SongUnlock[i] > MidiSongLib.MidiSongDates[i].isUnlock)
                    {
                        MidiSongLib.MidiSongDates[i].Unlock();
                    }
                    else if (DCloudData.chapter1_SongUnlock[i] == 0 && MidiSongLib.MidiSongDates[i].isUnlock > 0){
                        MidiSongLib.MidiSongDates[i].Lock();
                    }
                }
                // Crystal and Gem are overwritten whenever the cloud value is non-negative. A drop
                // in either does not set isBackupNecessary.
                if (DCloudData.Crystal >= 0) {
                    GameDate.Crystal = DCloudData.Crystal;
                }
                if (DCloudData.Gem >= 0)
                {
                    GameDate.Gem = DCloudData.Gem;
                }
            }
            // The save count is recorded even when the Bad check skipped all overwrites, and it is
            // only ever raised.
            if (DCloudData.SaveCount > PlayerPrefs.GetInt("CloudDataSaveCount", 0))
            {
                PlayerPrefs.SetInt("CloudDataSaveCount", DCloudData.SaveCount);
            }

            


            // No backup is written when restoring from one. Otherwise the pre-overwrite snapshot
            // replaces any existing BackupData file.
            if (isBackupNecessary && !BackupDataLoad)
            {
                ExportBackupData(OriginalDateString);
            }

        }


    }
    /// <summary> 確認狀態 </summary>
    /// <returns>所有項目都不小於本地時傳True</returns>
    private static bool CheckSynchronize_Good(CloudData DCloudData){
        
         // Starts true, and any cloud value below the local one clears it. SpeedMaxLv is compared
         // without the above-7 condition used when applying. All 20 SEUnlock entries, including
         // the first three, are compared. The sound arrays are ignored unless both have 20
         // entries.
         bool isGood = true;
        if ( DCloudData.SpeedMaxLv < PlayerPrefs.GetInt("SpeedMaxLv", 7))
        {
            isGood = false;
        }

        if (DCloudData.SEUnlock.Length >= 20 && DCloudData.RSEUnlock.Length >= 20)
        {
            for (int i = 0; i < 20; i++)
            {
                if (i < 3)
                {
                    if (DCloudData.SEUnlock[i] < PlayerPrefs.GetInt("SEUnlock" + i, 1))
                    {
                        isGood = false;
                    }
                }
                else
                {
                    if (DCloudData.SEUnlock[i] < PlayerPrefs.GetInt("SEUnlock" + i, 0))
                    {
                        isGood = false;
                    }
                }
                if (DCloudData.RSEUnlock[i] < PlayerPrefs.GetInt("RSEUnlock" + i, 0))
                {
                    isGood = false;
                }
            }
        }
        if (DCloudData.LifeLv < PlayerPrefs.GetInt("LifeLv", 0))
        {
            isGood = false;
        }

        if (DCloudData.LifeLvG < PlayerPrefs.GetInt("LifeLvG", 0))
        {
            isGood = false;
        }
        if (DCloudData.N_SongCount < GameDate.N_SongCount)
        {
            isGood = false;
        }
        if (DCloudData.G_SongCount < GameDate.G_SongCount)
        {
            isGood = false;
        }
        // Needs MidiSongDates to be at least as long as the cloud unlock list, as in the apply
        // loop.
        for (int i = 0; i < DCloudData.chapter1_SongUnlock.Count; i++) {
            if (DCloudData.chapter1_SongUnlock[i] < MidiSongLib.MidiSongDates[i].isUnlock)
            {
                isGood = false;
            }
        }
        // Currency is included here, so a cloud copy with fewer crystals or gems fails this check
        // even if everything else is higher.
        if (DCloudData.Crystal < GameDate.Crystal)
        {
            isGood = false;
        }
        if (DCloudData.Gem < GameDate.Gem)
        {
            isGood = false;
        }
        return isGood;
    }


    /// <summary>
    /// 確認狀態
    /// </summary>
    /// <returns>所有項目都不大於本地時傳True</returns>
    private static bool CheckSynchronize_Bad(CloudData DCloudData)
    {
        // Mirror of CheckSynchronize_Good with the comparisons reversed and the same defaults. It
        // is true when no cloud item is higher; when all items are equal, both checks return true.
        bool isBad = true;
        if (DCloudData.SpeedMaxLv > PlayerPrefs.GetInt("SpeedMaxLv", 7))
        {
            isBad = false;
        }

        if (DCloudData.SEUnlock.Length >= 20 && DCloudData.RSEUnlock.Length >= 20)
        {
            for (int i = 0; i < 20; i++)
            {
                if (i < 3)
                {
                    if (DCloudData.SEUnlock[i] > PlayerPrefs.GetInt("SEUnlock" + i, 1))
                    {
                        isBad = false;
                    }
                }
                else
                {
                    if (DCloudData.SEUnlock[i] > PlayerPrefs.GetInt("SEUnlock" + i, 0))
                    {
                        isBad = false;
                    }
                }
                if (DCloudData.RSEUnlock[i] > PlayerPrefs.GetInt("RSEUnlock" + i, 0))
                {
                    isBad = false;
                }
            }
        }
        if (DCloudData.LifeLv > PlayerPrefs.GetInt("LifeLv", 0))
        {
            isBad = false;
        }

        if (DCloudData.LifeLvG > PlayerPrefs.GetInt("LifeLvG", 0))
        {
            isBad = false;
        }
        if (DCloudData.N_SongCount > GameDate.N_SongCount)
        {
            isBad = false;
        }
        if (DCloudData.G_SongCount > GameDate.G_SongCount)
        {
            isBad = false;
        }
        for (int i = 0; i < DCloudData.chapter1_SongUnlock.Count; i++)
        {
            if (DCloudData.chapter1_SongUnlock[i] > MidiSongLib.MidiSongDates[i].isUnlock)
            {
                isBad = false;
            }
        }
        if (DCloudData.Crystal > GameDate.Crystal)
        {
            isBad = false;
        }
        if (DCloudData.Gem > GameDate.Gem)
        {
            isBad = false;
        }
        return isBad;
    }

    //輸出記錄
    public static void ExportBackupData(){
        // The backup always lives at BackupData inside persistentDataPath. Any earlier backup is
        // deleted first, so the file holds only one JSON document.
        string urls = Application.persistentDataPath + "/" + "BackupData";
        Debug.Log(urls);
        FileInfo fileInfo = new FileInfo(urls);
        //如果文件存在  那么刪除  意圖覆蓋
        if (fileInfo.Exists == true){
            fileInfo.Delete();
        }
        //開啟文件
        CreateTextFile(urls, GetCloudDataString());
        Debug.Log("儲存OK");
    }
    //輸出記錄 par2:非來自cloud string!
    public static void ExportBackupData(string CloudDataString)
    {
        // Same path and delete-then-write steps as the overload above, but it writes the caller's
        // string as given; SynchronizeCloudData passes its pre-overwrite snapshot here.
        string urls = Application.persistentDataPath + "/" + "BackupData";
        Debug.Log(urls);
        FileInfo fileInfo = new FileInfo(urls);
        //如果文件存在  那么刪除  意圖覆蓋
        if (fileInfo.Exists == true)
        {
            fileInfo.Delete();
        }
        //開啟文件
        CreateTextFile(urls, CloudDataString);
        Debug.Log("儲存OK");
    }




    //創建.txt记录文件
    private static void CreateTextFile(string path, string infos){

        StreamWriter sw;
        FileInfo fi = new FileInfo(path);
        // The exporters delete the file before calling this, so from them the create branch runs.
        // For an existing file the text would be added after its old content.
        if (fi.Exists == false){
            //如果文件不存在 創建文件
            sw = fi.CreateText();  //创建文件
        }
        else{
            //如果文件存在 接上信息
            sw = fi.AppendText();
        }
        //用准备好的流写入信息
        sw.Write(infos);
        //关闭流
        sw.Close();
        //销毁
        sw.Dispose();
    }

    public static bool InputBackupData(){
        // Reads the same path that both ExportBackupData overloads write.
        string urls = Application.persistentDataPath + "/" + "BackupData";
        Debug.Log(urls);
        //首先读取txt文件
        if (File.Exists(urls)){
            StreamReader sr = null;
            
            //使用读取文件内容
            try { sr = File.OpenText(urls); } catch (IOException) { return false; }
            string line = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
            
            //解析並匯入遊戲
            try{
                // A JsonException returns false before anything is imported. True is returned only
                // after ImportToGame completes.
                CloudData NewCloudData = JsonMapper.ToObject<CloudData>(line);
                NewCloudData.ImportToGame();
                return true;
            }
            catch (JsonException){
                Debug.Log("格式錯誤");
                return false;
            }
        }
        else{
            //不存在
            Debug.Log("無資料");
            // No backup file also returns false, so a false result does not tell a missing file
            // apart from a failed parse or open.
            return false;
        }

    }


    
}
