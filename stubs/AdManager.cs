// Stand-in for the ad service's AdManager: no ads; it keeps which banners show and counts the other calls.
using System.Collections.Generic;
using UnityEngine;

public class AdManager : Singleton<AdManager>
{
    public readonly HashSet<string> Banners = new HashSet<string>();
    public readonly Dictionary<string, int> Calls = new Dictionary<string, int>();

    public void BannerShow(string name)
    {
        if (Banners.Add(name)) Debug.Log("Banner shown " + name);
    }

    public void BannerHide(string name)
    {
        if (Banners.Remove(name)) Debug.Log("Banner hidden " + name);
    }

    public void RectangleShow(string name) { Count("RectangleShow " + name); }
    public void MoreAppShow() { Count("MoreAppShow"); }
    public void NendInterstitialShow() { Count("NendInterstitialShow"); }
    public void GoodAdShow() { Count("GoodAdShow"); }

    void Count(string call)
    {
        Calls[call] = Calls.TryGetValue(call, out var n) ? n + 1 : 1;
        Debug.Log("Ad " + call);
    }
}
