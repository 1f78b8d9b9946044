/*
 * While the AudioSource plays, samples the spectrum every 0.5 s and stores each 64-bin sum as one
 * bucket. AverageEnergy divides the total of all samples by the number of samples above 0.02.
 * CalEndTime compares the buckets, newest first, against that average to set QuietTime and EndTime
 * below the song or time-mode length from GameDate.
 */
using UnityEngine;

public class SpectrumPreview : MonoBehaviour {
    public float[] spectrum64;
    public float TotalEnergy;
    public float AverageEnergy;
    public System.Collections.Generic.List<float> SpectrumEnergy = new System.Collections.Generic.List<float>();
    private float SamplingInterval = 0.5f;
    private float timer = 1f;
    private AudioSource AudioPlayer;
    public float EndTime;
    public int RealCount = 0;
    public float QuietTime;

    void Start() {
        AudioPlayer = GetComponent<AudioSource>();
        spectrum64 = new float[64];
        AudioPlayer.GetSpectrumData( spectrum64 , 0 , FFTWindow.BlackmanHarris );
        TotalEnergy = 0;
        AverageEnergy = 0;
    }

    void Update() {
        if( AudioPlayer.isPlaying ) {
            timer += Time.deltaTime;
            if( timer >= SamplingInterval ) {
                AudioPlayer.GetSpectrumData( spectrum64 , 0 , FFTWindow.BlackmanHarris );
                timer = 0;
                SpectrumEnergy.Add( 0 );
                float TempEnergy = 0;
                for( int i = 0; i < 64; i++ ) {
                    TempEnergy += spectrum64[i];
                }

                SpectrumEnergy[SpectrumEnergy.Count - 1] += TempEnergy;
                TotalEnergy += TempEnergy;
                if( TempEnergy > 0.02f ) {
                    RealCount++;
                }

                if( RealCount > 0 ) {
                    AverageEnergy = TotalEnergy / RealCount;
                }
            }
        }
    }

    public float SpectrumEnergyAverage( int Second ) {
        float Average;
        float _Energy = 0; int Count = 0;

        // The limit is Second * 3 / SamplingInterval, so Second 2 allows up to 12 buckets. The
        // start at Count - 2 skips the newest.
        for( int i = SpectrumEnergy.Count - 2; i >= 0 && Count < Second * 3 / SamplingInterval; i-- ) {
            Count++; _Energy += SpectrumEnergy[i];
        }

        if( SpectrumEnergy.Count > 1 ) {
            Average = _Energy / Count;
        } else if( SpectrumEnergy.Count == 1 ) {
            Average = SpectrumEnergy[0];
        } else {
            Average = 0;
        }

        return Average;
    }

    public float CalEndTime() {
        if( SpectrumEnergy.Count > 0 ) {
            if( GameDate.TimeMode ) {
                QuietTime = GameDate.TimeModeLength;
            } else {
                QuietTime = GameDate.SongLength;
            }

            // If no bucket exceeds the average, EndTime stays one second before the length.
            EndTime = QuietTime - 1;
            bool FirstSound = false;
            // i = 1 is the newest bucket, and each step back counts as SamplingInterval * 3 = 1.5
            // s. The first bucket above 2% of AverageEnergy sets QuietTime, and the first above
            // AverageEnergy sets EndTime and stops. Example: with length 120, a silent newest
            // bucket, a second above 2% but below average and a third above average, QuietTime =
            // 120 − 3 = 117 and EndTime = 119 − 4.5 = 114.5.
            for( int i = 1; i <= SpectrumEnergy.Count; i++ ) {
                if( !FirstSound && SpectrumEnergy[SpectrumEnergy.Count - i] > AverageEnergy * 0.02f ) {
                    QuietTime -= i * SamplingInterval * 3f;
                    FirstSound = true;
                }

                if( SpectrumEnergy[SpectrumEnergy.Count - i] > AverageEnergy ) {
                    EndTime -= i * SamplingInterval * 3f;
                    break;
                }
            }
        } else {
            if( GameDate.TimeMode ) {
                QuietTime = GameDate.TimeModeLength;
            } else {
                QuietTime = GameDate.SongLength;
            }

            // With no samples, EndTime falls back to two seconds before the length.
            EndTime = QuietTime - 2;
        }

        return EndTime;
    }

    public float PreviewEnergy() {
        // Instant 64-bin sum, not scaled by time, and it leaves the stored buckets unchanged.
        AudioPlayer.GetSpectrumData( spectrum64 , 0 , FFTWindow.BlackmanHarris );
        float NewAmplitude = 0;
        for( int i = 0; i < 64; i++ ) {
            NewAmplitude += spectrum64[i];
        }

        return NewAmplitude;
    }

    public void InitialData() {
        spectrum64 = new float[64];
        TotalEnergy = 0;
        AverageEnergy = 0;
        timer = 1;
        // RealCount resets together with TotalEnergy, so AverageEnergy does not mix values from
        // earlier data.
        RealCount = 0;
        SpectrumEnergy.Clear();
    }
}
