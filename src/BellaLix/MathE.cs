// The maker's maths: modulo that wraps negatives, fixed-interval ranges, lines through two points, logistic curves.
using System;
using System.Collections.Generic;

public static class MathE
{
	// Floored modulo: the result takes the divisor's sign, so negative values wrap around.
	public static double Mod(this double value, double divisor)
	{
		return value - divisor * Math.Floor(value / divisor);
	}

	public static float Mod(this float value, float divisor)
	{
		return (float)Mod((double)value, (double)divisor);
	}

	// Modulo that is never negative, whatever the signs.
	public static double AbsMod(double value, double divisor)
	{
		return Mod(value, Math.Abs(divisor));
	}

	// The multiple of modulus nearest to value: below it (direction < 0), above it (direction > 0) or either (0).
	public static double NearestMod(this double value, double modulus, int direction)
	{
		double below = value - Mod(value, modulus);

		if (direction < 0 || below == value)
		{
			return below;
		}

		if (direction > 0 || value - below >= modulus / 2.0)
		{
			return below + modulus;
		}

		return below;
	}

	// The multiples of interval in [start, end).
	public static IEnumerable<double> FixedIntervalRange(double start, double end, double interval)
	{
		double first = Math.Ceiling(start / interval);
		int count = FixedIntervalRangeLength(start, end, interval);

		for (int i = 0; i < count; i++)
		{
			yield return (first + i) * interval;
		}
	}

	public static int FixedIntervalRangeLength(double start, double end, double interval)
	{
		if (interval <= 0.0 || end <= start)
		{
			return 0;
		}

		return Math.Max(0, (int)(Math.Ceiling(end / interval) - Math.Ceiling(start / interval)));
	}

	// The y at x of the line through (x1, y1) and (x2, y2).
	public static double EvaluateLineThroughPoints(double x, double x1, double y1, double x2, double y2)
	{
		if (x2 == x1)
		{
			return y1;
		}

		return y1 + (x - x1) * (y2 - y1) / (x2 - x1);
	}

	public static float EvaluateLineThroughPoints(float x, float x1, float y1, float x2, float y2)
	{
		return (float)EvaluateLineThroughPoints((double)x, (double)x1, (double)y1, (double)x2, (double)y2);
	}

	// The logistic curve rising from 0 to 1 with the given rate, through 0.5 at midpoint.
	public static double Logistic(double x, double rate, double midpoint)
	{
		return 1.0 / (1.0 + Math.Exp(-rate * (x - midpoint)));
	}

	// An S-curve over [0, 1] from 0 to 1: slow at the ends, steeper the higher the rate.
	public static float LogisticIncreaseTo1(this float x, float rate)
	{
		if (rate == 0f)
		{
			return x;
		}

		double start = Logistic(0.0, rate, 0.5);
		double end = Logistic(1.0, rate, 0.5);
		return (float)((Logistic(x, rate, 0.5) - start) / (end - start));
	}
}
