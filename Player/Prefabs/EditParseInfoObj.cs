using UnityEngine;
using static Fill;

public static partial class Prefabs
{
    /// <summary>The list row of the pattern admin tool (Main_ParsePatternEdit.ParseInfoObjPrefab): a Text per field.</summary>
    [Prefab("ParsePatternEdit/EditParseInfoObj")]
    static GameObject EditParseInfoObjPrefab() { return Add<EditParseInfoObj>("EditParseInfoObj").gameObject; }
}
