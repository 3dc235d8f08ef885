// Stand-in for the Flurry analytics plug-in: each call is written to the debug log, nothing is sent.
using UnityEngine;

public class FlurryAgent
{
    public static readonly FlurryAgent Instance = new FlurryAgent();

    public void onStartSession(string apiKey) { Debug.Log("FlurryAgent: session started"); }
    public void onPageView() { Debug.Log("FlurryAgent: page view"); }
    public void logEvent(string eventName) { Debug.Log("FlurryAgent: event " + eventName); }
    public void onEndSession() { Debug.Log("FlurryAgent: session ended"); }
}
