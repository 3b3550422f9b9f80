/*
 * Holds two byte constants, named as interstitial and video ad thresholds.
 */
using UnityEngine;

public class ADsValue 
{
    public const byte INTERSTITIAL_THRESHOLD = 1;
    public const byte VIDEO_AD_THRESHOLD = 2;
}
