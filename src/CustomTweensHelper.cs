/*
 * Easing curves that map a progress value from 0 to 1 onto an eased coefficient. GetCoeff selects
 * a curve by Easing value.
 */
using UnityEngine;

public static class CustomTweensHelper
{
	public enum Easing
	{
		OutBack = 0,
		InElastic = 1,
		InOutBack = 2,
		InExpo = 3,
		OutBounce = 4,
		OutExpo = 5,
		InOutElastic = 6,
		Normal = 7,
		OutElastic = 8,
		InOutExpo = 9,
		InOutCubic = 10,
	}

	// coeff from 0 to 1
	public static float easeOutBack(float coeff)
	{
		float s = 1.70158f;
		coeff = coeff - 1;
		// At coeff 0 this gives 0, and at 1 it gives 1. In between it rises above 1: at 0.8 it
		// gives about 1.0465.
		return ( coeff * coeff * ( ( s + 1 ) * coeff + s ) + 1 );
	}

	public static float easeInElastic(float coeff)
	{
		// The endpoints are returned exactly, because the exponential would not reach them.
		if (Mathf.Approximately(coeff, 0)) return 0f;
		if (Mathf.Approximately(coeff, 1)) return 1f;
		float s = 1.70158f;
		float p = 0.3f;
		// The first value of s is overwritten; with p = 0.3 this gives s = p / 4 = 0.075.
		s = (p / (2 * Mathf.PI)) * (Mathf.PI / 2);
		coeff = coeff - 1f;
		return -(Mathf.Pow(2, 10 * (coeff)) * Mathf.Sin( (coeff - s) * (2 * Mathf.PI) / p ));
	}

	public static float easeInOutBack(float t)
	{
		float s = 2.5949094f;
		// The two halves meet at t = 0.5 with value 0.5.
		t = t * 2;
		if( t < 1 )
			return 0.5f * (t * t * (((s+1) * t) - s));
		else       
		{
			t -= 2;
			return 0.5f * (t * t * (((s+1) * t) + s) + 2);
		}
	}

	public static float easeInExpo(float t) {
		// Without the check, t = 0 would give 2^-10, about 0.001, instead of 0.
		return t==0 ? 0 : (float)Mathf.Pow(2, 10 * (t - 1));
	}
	
	public static float easeOutExpo(float t) {
		return t==1 ? 1 : -Mathf.Pow(2, -10 * t) + 1;
	}

	private static float easeOutBounceHelper_(float t, float c, float a)
	{
	    // The four parabolas split at 4/11, 8/11 and 10/11. With c = 1 the first one reaches
	    // 7.5625 * (4/11)² = 1. The value a sets how far each bounce drops: at t = 6/11 the result
	    // is c - 0.25a, which is about 0.625 for the default a.
	    if (t == 1.0f) return c;
		
		if (t < (4/11.0f)) {
			return c * (7.5625f * t * t);
		} else if (t < (8/11.0f)) {
			t -= (6/11.0f);
			return -a * (1.0f - (7.5625f * t * t + .75f)) + c;
		} else if (t < (10/11.0f)) {
			t -= (9/11.0f);
			return -a * (1.0f - (7.5625f * t * t + .9375f)) + c;
		} else {
			t -= (21/22.0f);
			return -a * (1.0f - (7.5625f * t * t + .984375f)) + c;
		}
	}

	public static float easeOutBounce(float t, float a=1.50158f)
	{
		return easeOutBounceHelper_(t, 1.0f, a);
	}

	public static float easeInOutElastic(float t, float amplitude, float period)
	{
		if (t==0) return 0;
		if (t==1) return 1;
		t *= 2;
		float s;
		// Amplitudes below 1 are raised to 1 with phase period / 4. GetCoeff passes 1 and 1, so s
		// = asin(1) / 2π = 0.25 either way.
		if (amplitude < 1) {
			amplitude = 1;
			s = period / 4;
		} else {
			s = period / (2 * Mathf.PI) * Mathf.Asin(1/amplitude);
		}

		if(t < 1)
			return -0.5f * (amplitude * Mathf.Pow(2, 10 * (t-=1)) * Mathf.Sin((t-s)*(2*Mathf.PI) / period));
		return amplitude * Mathf.Pow(2, -10 * (t-=1)) * Mathf.Sin((t-s)*(2*Mathf.PI)/period)*.5f + 1;
	}

	private static float easeOutElasticHelper_(float t, float b, float c, float d, float a, float p)
	{
	    if (t == 0) return 0.0f;
	    if (t == 1) return c;
		
		float s;
		// Amplitude a is raised to at least c, and s is the phase shift used in the sine.
		if(a < c) {
			a = c;
			s = p / 4;
		} else {
			s = p / (2 * Mathf.PI) * Mathf.Asin(c / a);
		}
		
		return a * (float)Mathf.Pow(2, -10 * t) * Mathf.Sin((t - s) * (2 * Mathf.PI) / p) + c;
	}

	public static float easeOutElastic(float t, float amplitude, float period)
	{
		return easeOutElasticHelper_(t, 0, 1, 1, amplitude, period);
	}

	public static float easeInOutExpo(float t) {
		if(t==0 || t==1) return t;
		t *= 2;

		if(t < 1) {
			return 0.5f * (float)Mathf.Pow(2, 10 * (t - 1));
		}
		return 0.5f * (-(float)Mathf.Pow(2, -10 * (t - 1)) + 2);
	}

	public static float easeInOutCubic(float t)
	{
		t *= 2;
		// The first half rises as a cubic and the second mirrors it, so t = 0.5 gives 0.5.
		if( t < 1 )
			return 0.5f * t * t * t;
		else {
		   t -= 2;
			return 0.5f * (t * t * t + 2);
		}
	}

	public static float GetCoeff(float factor, Easing style)
	{
		switch(style)
		{
		case Easing.InElastic:
			// The InElastic curve is mirrored around the centre, so the oscillation comes at the
			// end.
			return 1f - CustomTweensHelper.easeInElastic(1f - factor);
		case Easing.OutBack:
			return CustomTweensHelper.easeOutBack(factor);
		case Easing.InOutBack:
			return CustomTweensHelper.easeInOutBack(factor);
		case Easing.InExpo:
			return CustomTweensHelper.easeInExpo(factor);
		case Easing.OutBounce:
			return CustomTweensHelper.easeOutBounce(factor, 1.50158f);
		case Easing.OutExpo:
			return CustomTweensHelper.easeOutExpo(factor);
		case Easing.InOutElastic:
			return CustomTweensHelper.easeInOutElastic(factor, 1f, 1f);
		case Easing.Normal:
			return factor;
		case Easing.OutElastic:
			return CustomTweensHelper.easeOutElastic(factor, 1.2f, 1f);
		case Easing.InOutExpo:
			return CustomTweensHelper.easeInOutExpo(factor);
		// Covers InOutCubic and any Easing value not listed.
		default:
			return CustomTweensHelper.easeInOutCubic(factor);
		}
	}
}
