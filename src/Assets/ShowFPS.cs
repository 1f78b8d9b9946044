/*
 * Sets the target frame rate at startup and measures frames over fixed windows. It publishes the
 * latest rate to GameDate.FPS and keeps totals for a run average.
 */
using UnityEngine;

public class ShowFPS : MonoBehaviour {
    public bool FpsTo60;

    public float updateInterval = 0.5f;
    bool showFPS;
    float IntervalTimer = 0.0f;
    int frames = 0;

    public bool CalAveFPS;
    public int Totalframes = 0;
    public static int[] frameIntervalCount = new int[5];
    public float CalCount = 0;

    bool showGC;
    float frameInterval = 0f;
    float frameTimer = 0f;
    int GC0 = System.GC.CollectionCount( 0 );
    int GC1 = System.GC.CollectionCount( 1 );
    int GC2 = System.GC.CollectionCount( 2 );

    void Awake() {
        if( FpsTo60 ) {
            Application.targetFrameRate = 60;
        } else {
            Application.targetFrameRate = 50;
        }
    }

    void Start() {

    }

    void Update() {
        // Parsed as (!Pause && CalAveFPS) || not in the Game scene, so counting always runs
        // outside that scene.
        if( !GameDate.Pause && CalAveFPS || GameDate.NowScene != GameDate.SceneType.Game ) {
            IntervalTimer += Time.deltaTime;
            frames++;

            if( IntervalTimer > updateInterval ) {
                Totalframes += frames;
                CalCount++;
                // 30 frames in a 0.5 s window gives 60. Subtracting the interval carries the
                // overshoot into the next window.
                GameDate.FPS = frames / updateInterval;
                frames = 0;
                IntervalTimer -= updateInterval;
            }
        }
    }

    public float GetAveFPS() {
        if( CalCount <= 0 ) {
            return 0;
        }

        // Averages all completed windows: 87 frames over 3 windows of 0.5 s gives 58.
        return Totalframes / ( CalCount * updateInterval );
    }
}
