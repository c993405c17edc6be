// Stand-in for the banner-ad service: no ad is fetched or shown; a request prints one line.
using System;
using UnityEngine;

public class admobbanner : MonoBehaviour
{
    public static admobbanner instance;

    void Awake()
    {
        instance = this;
    }

    public void RequestBanner()
    {
        Console.WriteLine("banner requested");
    }
}
