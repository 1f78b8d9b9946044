/*
 * While the attached AudioSource plays, samples a 64-bin spectrum each frame, plus 1024 bins if
 * enabled. The bin sum, weighted by frame time, goes into roughly one-second buckets in
 * SpectrumEnergy, a running TotalEnergy and an AverageEnergy per second of playback.
 * SpectrumEnergyAverage reads recent buckets, and InitialData resets all of it.
 */
using UnityEngine;

public class Spectrum : MonoBehaviour {
    public bool CalspectrumEvent = true;
    public bool Calspectrum1024;
    public float[] spectrum;
    public float[] spectrum64;
    public float NewAmplitude;
    public float TotalEnergy;
    public float AverageEnergy;
    public System.Collections.Generic.List<float> SpectrumEnergy = new System.Collections.Generic.List<float>();
    private float SamplingInterval = 1f;
    /// <summary>
    /// Starts at the interval, so the first playing frame opens a bucket before the loop writes to
    /// SpectrumEnergy[Count - 1].
    /// </summary>
    private float timer = 1f;
    private AudioSource AudioPlayer;

    void Start() {
        AudioPlayer = GetComponent<AudioSource>();

        if( Calspectrum1024 ) {
            spectrum = new float[1024];
            AudioPlayer.GetSpectrumData( spectrum , 0 , FFTWindow.BlackmanHarris );
        }

        spectrum64 = new float[64];
        AudioPlayer.GetSpectrumData( spectrum64 , 0 , FFTWindow.BlackmanHarris );

        TotalEnergy = 0;
        AverageEnergy = 0;
    }

    void Update() {
        if( AudioPlayer.isPlaying ) {
            if( Calspectrum1024 ) {
                AudioPlayer.GetSpectrumData( spectrum , 0 , FFTWindow.BlackmanHarris );
            }

            AudioPlayer.GetSpectrumData( spectrum64 , 0 , FFTWindow.BlackmanHarris );

            if( CalspectrumEvent ) {
                timer += Time.deltaTime;
                if( timer >= SamplingInterval ) {
                    timer = 0; SpectrumEnergy.Add( 0 );
                }

                NewAmplitude = 0;
                for( int i = 0; i < 64; i++ ) {
                    SpectrumEnergy[SpectrumEnergy.Count - 1] += spectrum64[i] * Time.deltaTime;
                    TotalEnergy += spectrum64[i] * Time.deltaTime;
                    NewAmplitude += spectrum64[i];
                }

                if( AudioPlayer.time > 0 ) {
                    // Energy per second of playback time, skipped at time 0 so the division never
                    // has a zero divisor.
                    AverageEnergy = TotalEnergy / AudioPlayer.time;
                }
            }
        }
    }

    public float SpectrumEnergyAverage( int Second ) {
        float Average;
        float _Energy = 0; int Count = 0;

        // Starts at Count - 2, which skips the bucket still filling. With 5 buckets and Second 3
        // it averages indices 3, 2 and 1. A single bucket is returned as is. A Second of zero or
        // less with several buckets gives the float division 0/0, which is NaN.
        for( int i = SpectrumEnergy.Count - 2; i >= 0 && Count < Second; i-- ) {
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

    public float PreviewEnergy( float IntervalTime ) {
        // A one-off reading scaled by IntervalTime. It overwrites spectrum64 but leaves the
        // accumulators untouched.
        AudioPlayer.GetSpectrumData( spectrum64 , 0 , FFTWindow.BlackmanHarris );
        float NewAmplitude = 0;
        for( int i = 0; i < 64; i++ ) {
            NewAmplitude += spectrum64[i] * IntervalTime;
        }

        return NewAmplitude;
    }

    public void InitialData() {
        if( Calspectrum1024 ) {
            spectrum = new float[1024];
        }

        spectrum64 = new float[64];
        NewAmplitude = 0;
        TotalEnergy = 0;
        AverageEnergy = 0;
        timer = 1;
        SpectrumEnergy.Clear();
    }
}
