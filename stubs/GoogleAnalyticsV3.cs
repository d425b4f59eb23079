// Plain stand-in for the Google Analytics v3 plug-in (GoogleAnalyticsV3, EventHitBuilder): each
// session, screen and event it is given is printed.
using UnityEngine;

public class EventHitBuilder
{
	public string category, action, label;
	public long value;
	public EventHitBuilder SetEventCategory(string eventCategory) { category = eventCategory; return this; }
	public EventHitBuilder SetEventAction(string eventAction) { action = eventAction; return this; }
	public EventHitBuilder SetEventLabel(string eventLabel) { label = eventLabel; return this; }
	public EventHitBuilder SetEventValue(long eventValue) { value = eventValue; return this; }
	public EventHitBuilder Validate() => category == null || action == null ? null : this;
}

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void StartSession() => Player.Print("[analytics] session start");
	public void LogScreen(string title) => Player.Print("[analytics] screen \"" + title + "\"");
	/// <summary>
	/// Only prints the hit; unlike the plug-in, nothing is sent to Google Analytics.
	/// </summary>
	public void LogEvent(EventHitBuilder builder) => Player.Print("[analytics] event " + builder.category + " / " + builder.action + " / \"" + builder.label + "\" / " + builder.value);
}
