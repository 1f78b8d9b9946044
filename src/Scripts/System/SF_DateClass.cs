/// <summary>
/// 文字資料分類 (DialogDate.ProcessDates 的頁)
/// </summary>
public class SF_DateClass
{
    public enum ClassID
    {
        兩者 = 4      //挑戰/事件共用 (目標、難度標籤)
    }
}
