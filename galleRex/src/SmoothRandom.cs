using UnityEngine;

public class SmoothRandom
{
    private static FractalNoise s_Noise;
    public static Vector3 GetVector3(float speed)
    {
        // The offset grows with game time times speed; for example, speed 1 at 100 s gives 1. Each
        // axis reads its own noise track.
        float offset = Time.time*0.01f*speed;
        return new Vector3(Get().HybridMultifractal(offset, 15.73f, 0.58f), Get().HybridMultifractal(offset, 63.94f, 0.58f), Get().HybridMultifractal(offset, 0.2f, 0.58f));

    }

    public static float Get(float speed)
    {
        // note, time should not be added to grid at all, otherwise it's actually slower not faster
        // when at a high speed
        float offset = Time.time*0.01f*speed;
        // The extra 0.01 factor makes Get move 100 times slower than GetVector3 at the same speed.
        return Get().HybridMultifractal(offset*0.01f, 15.7f, 0.65f);
    }

    private static FractalNoise Get()
    {
        if (s_Noise == null)
        {
            s_Noise = new FractalNoise(1.27f, 2.04f, 8.36f);
        }
        return s_Noise;
    }
}
