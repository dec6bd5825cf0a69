// Stand-in for the ad scripts, an ad service that is not rebuilt: it shows no ad and prints a line
// for each call.
using System;

public class AdmobScript
{
    public static readonly AdmobScript instance = new AdmobScript();

    public static void Hidee() => Console.WriteLine("ad: banner hidden");

    public void showInterstitial() => Console.WriteLine("ad: interstitial shown");
}

public static class UnityAdsHelper
{
    public static void ShowAd() => Console.WriteLine("ad: video shown");
}
