// Prefabs of the chapter-1 game (AudioGame_01-1): the notes, the game HUD, and the hit effects its pools clone.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Fill;

public static partial class Prefabs
{
    /// <summary>An object made as a prefab asset (not in the scene), as the scenes' inspector fields point at prefabs.</summary>
    public static GameObject Asset(Func<GameObject> build)
    {
        // Saving and restoring the old value, not resetting to false, keeps a nested call from
        // ending asset mode for its caller. The finally block restores it even when build throws.
        bool was = Runtime.CreatingAssets;
        Runtime.CreatingAssets = true;
        try { return build(); }
        finally { Runtime.CreatingAssets = was; }
    }

    /// <summary>
    /// A falling note (chapter 1): tagged "Note", a trigger box with a kinematic rigidbody (for the drag areas and the
    /// borders), its mesh with the tween tool; the arrow turns on a pivot of its own; the hold line and its effect.
    /// </summary>
    static GameObject G1Note(string name, NoteDate.NoteType type, bool isDouble)
    {
        var note = Add<Note>(name);
        note.tag = "Note";
        note.MyMoveType = global::Note.MoveType.Down;
        note.MyNoteType = type;
        note.isDoubleNote = isDouble;
        var box = note.gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // The box is thin in y and lies in the x-z plane, the plane the notes fall through.
        box.size = new Vector3(24, 4, 8);
        // Kinematic, so physics never moves the note, yet the trigger box still gets trigger
        // events, which need a rigidbody on one of the two colliders.
        note.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        note.NoteRenderer.sharedMaterial = new Material(Shader.Find("Unlit"));
        note.NoteRenderer.gameObject.AddComponent<Tool_iTweenSet>();
        note.NoteSprite.gameObject.AddComponent<Tool_iTweenSet>();
        var pivot = Obj("ArrowPivot", note.transform);
        // With worldPositionStays false the arrow keeps its local pose under the new pivot.
        note.Arrow.SetParent(pivot.transform, false);
        note.Arrow.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit"));
        note.Arrow.gameObject.AddComponent<Tool_iTweenSet>();
        note.Arrow.gameObject.AddComponent<Animation>();
        // Hiding the pivot hides the arrow under it, so only arrow notes show an arrow.
        if (type != NoteDate.NoteType.ArrowNote) pivot.SetActive(false);
        // Only hold notes keep the hold line and its effect.
        if (type != NoteDate.NoteType.HoldNote) { note.HoldLine.gameObject.SetActive(false); note.HoldFX.gameObject.SetActive(false); }
        note.NoteFrame.gameObject.SetActive(false);
        return note.gameObject;
    }

    [Prefab("prefab/Note/Game01/Notes/G1_0_Note")]
    static GameObject G1NormalNote() { return G1Note("G1_0_Note", NoteDate.NoteType.Normal, false); }

    [Prefab("prefab/Note/Game01/Notes/G1_0_DoubleNote")]
    static GameObject G1DoubleNote() { return G1Note("G1_0_DoubleNote", NoteDate.NoteType.Double, true); }

    [Prefab("prefab/Note/Game01/Notes/G1_0_DragNote")]
    static GameObject G1DragNote() { return G1Note("G1_0_DragNote", NoteDate.NoteType.DragNote, false); }

    [Prefab("prefab/Note/Game01/Notes/G1_0_ArrowNote")]
    [Prefab("prefab/Note/Game01/Notes/G1_C_ArrowNote")]
    static GameObject G1ArrowNote(string path) { return G1Note(path.Substring(path.LastIndexOf('/') + 1), NoteDate.NoteType.ArrowNote, false); }

    [Prefab("prefab/Note/Game01/Notes/G1_0_HoldNote")]
    static GameObject G1HoldNote() { return G1Note("G1_0_HoldNote", NoteDate.NoteType.HoldNote, false); }

    /// <summary>A hit effect that the hit areas clone into their pools: a particle system (with its "Particle" child).</summary>
    public static GameObject G1HitFX(string name)
    {
        return Asset(() =>
        {
            var fx = Obj(name);
            fx.AddComponent<ParticleSystem>();
            // The "Particle" child carries a particle system of its own.
            Obj("Particle", fx.transform).AddComponent<ParticleSystem>();
            return fx;
        });
    }

    /// <summary>
    /// The game HUD: the top bar (song name, time point, time-mode icon, score, score rate, life) shown by Show(), the
    /// pause button (its onClick calls OnPauseEvent), the suite's song panel and its start button (OnSuiteStart), the
    /// challenge target banner.
    /// </summary>
    [Prefab("prefab/Game/UI_GameTop")]
    static GameObject G1GameTop()
    {
        var top = Add<UI_GameTop>("UI_GameTop");
        top.gameObject.AddComponent<Canvas>();
        var bar = top.UI_GameTopObj;
        bar.MyRendererMode = Tool_iTween.RendererMode.CanvasGroup;
        bar.gameObject.AddComponent<CanvasGroup>();
        // These are moved into the bar so that hiding the bar hides them too.
        foreach (Component c in new Component[] { top.UI_SongName, top.ScoreNumber, top.ScoreRateNumber })
            c.transform.SetParent(bar.transform, false);
        top.TimeSetIcon.transform.SetParent(bar.transform, false);
        top.UI_Point.transform.SetParent(bar.transform, false);
        top.ScoreRateNumber.gameObject.AddComponent<Tool_iTweenSet>();
        // Life is grouped under the bar and starts hidden.
        Scenes.Group("Life", bar.transform, top.LifeText).SetActive(false);
        top.UI_PlayBG.gameObject.AddComponent<Tool_iTweenSet>();
        top.UI_PlayBG.gameObject.AddComponent<Button>().onClick.AddListener(top.OnPauseEvent);
        top.UI_Play.transform.SetParent(top.UI_PlayBG.transform, false);
        top.UI_PlayBG.gameObject.SetActive(false);
        top.UI_Play.gameObject.SetActive(false);
        // The bar stays hidden until Show() turns it on.
        bar.gameObject.SetActive(false);
        Scenes.Group("SuiteBG", top.transform, top.SuiteSongName, top.SuiteStage).SetActive(false);
        var start = Scenes.Group("StartBG", top.transform, top.SuiteSongCount);
        start.AddComponent<Image>();
        start.AddComponent<Button>().onClick.AddListener(top.OnSuiteStart);
        start.SetActive(false);
        var target = top.UI_EventTarget;
        // The banner object itself stands as UI_EventTargetObj, so any child of that name is left
        // over and removed below.
        target.UI_EventTargetObj = target.gameObject;
        // The children are copied to an array first, because destroying them while the transform
        // is enumerated would change the list under the loop.
        foreach (var child in target.transform.Cast<Transform>().ToArray())
            if (child.name == "UI_EventTargetObj") UnityEngine.Object.DestroyImmediate(child.gameObject);
        target.Title.MyRendererMode = Tool_iTween.RendererMode.Text;
        target.Title.gameObject.AddComponent<Text>();
        return top.gameObject;
    }
}
