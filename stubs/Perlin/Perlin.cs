// Stands in for the outside noise sample (Perlin, FractalNoise): 3D gradient noise and a hybrid multifractal built on it.
using System;

public class Perlin
{
	// Shuffled 0..255, repeated once so lookups of index+1 need no wrap.
	private int[] m_perm = new int[512];

	public Perlin()
	{
		Random rnd = new Random(0);
		for (int i = 0; i < 256; i++)
			m_perm[i] = i;
		for (int i = 255; i > 0; i--)
		{
			int j = rnd.Next(i + 1);
			int t = m_perm[i];
			m_perm[i] = m_perm[j];
			m_perm[j] = t;
		}
		Array.Copy(m_perm, 0, m_perm, 256, 256);
	}

	// Gradient noise in about -1..1: each lattice corner's gradient (one of 12 cube edge
	// directions) is dotted with the offset to it and the eight results are blended with a
	// quintic fade.
	public float Noise(float x, float y, float z)
	{
		int xi = (int)Math.Floor(x), yi = (int)Math.Floor(y), zi = (int)Math.Floor(z);
		x -= xi;
		y -= yi;
		z -= zi;
		xi &= 255;
		yi &= 255;
		zi &= 255;
		float u = Fade(x), v = Fade(y), w = Fade(z);
		int a = m_perm[xi] + yi, aa = m_perm[a] + zi, ab = m_perm[a + 1] + zi;
		int b = m_perm[xi + 1] + yi, ba = m_perm[b] + zi, bb = m_perm[b + 1] + zi;
		return Lerp(w,
			Lerp(v, Lerp(u, Grad(m_perm[aa], x, y, z), Grad(m_perm[ba], x - 1, y, z)),
				Lerp(u, Grad(m_perm[ab], x, y - 1, z), Grad(m_perm[bb], x - 1, y - 1, z))),
			Lerp(v, Lerp(u, Grad(m_perm[aa + 1], x, y, z - 1), Grad(m_perm[ba + 1], x - 1, y, z - 1)),
				Lerp(u, Grad(m_perm[ab + 1], x, y - 1, z - 1), Grad(m_perm[bb + 1], x - 1, y - 1, z - 1))));
	}

	private static float Fade(float t)
	{
		return t * t * t * (t * (t * 6 - 15) + 10);
	}

	private static float Lerp(float t, float a, float b)
	{
		return a + t * (b - a);
	}

	private static float Grad(int hash, float x, float y, float z)
	{
		int h = hash & 15;
		float u = h < 8 ? x : y;
		float v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
		return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
	}
}

public class FractalNoise
{
	private Perlin m_noise = new Perlin();
	private float m_lacunarity;
	private float m_octaves;
	// Weight of each octave: lacunarity^(-i*H), so higher H damps the fine detail more.
	private float[] m_exponent;

	public FractalNoise(float inH, float inLacunarity, float inOctaves)
	{
		m_lacunarity = inLacunarity;
		m_octaves = inOctaves;
		m_exponent = new float[(int)inOctaves + 2];
		for (int i = 0; i < m_exponent.Length; i++)
			m_exponent[i] = (float)Math.Pow(inLacunarity, -i * inH);
	}

	// Musgrave's hybrid multifractal: each octave is weighted by the running result, so
	// smooth low areas stay smooth and rough ones gain detail; a fractional octave count
	// adds that part of one more octave.
	public float HybridMultifractal(float x, float y, float offset)
	{
		float result = (m_noise.Noise(x, y, 0) + offset) * m_exponent[0];
		float weight = result;
		x *= m_lacunarity;
		y *= m_lacunarity;
		int i;
		for (i = 1; weight > 0.001f && i < m_octaves; i++)
		{
			if (weight > 1)
				weight = 1;
			float signal = (m_noise.Noise(x, y, 0) + offset) * m_exponent[i];
			result += weight * signal;
			weight *= signal;
			x *= m_lacunarity;
			y *= m_lacunarity;
		}
		float remainder = m_octaves - (int)m_octaves;
		if (remainder != 0)
			result += remainder * m_noise.Noise(x, y, 0) * m_exponent[i];
		return result;
	}
}
