using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One per scene. Components subscribe to a notification by name; posting it calls the method of
/// that name on each subscriber, with the sender as its argument.
/// </summary>
public class NotificationManager : MonoBehaviour {
	public static NotificationManager instance = null;
	private Dictionary<string, List<Component>> listeners = new Dictionary<string, List<Component>>();

	void Awake() {
		instance = this;
	}

	public void AddListener(Component listener, string notificationName) {
		if (!listeners.ContainsKey(notificationName)) {
			listeners.Add(notificationName, new List<Component>());
		}
		listeners[notificationName].Add(listener);
	}

	public void RemoveListener(Component listener, string notificationName) {
		if (listeners.ContainsKey(notificationName)) {
			listeners[notificationName].Remove(listener);
		}
	}

	// A listener without the method is skipped. One that has been destroyed can't be reached, so
	// callers drop those first with RemoveRedundancies.
	public void PostNotification(Component sender, string notificationName) {
		if (!listeners.ContainsKey(notificationName)) {
			return;
		}
		foreach (Component listener in listeners[notificationName].ToArray()) {
			listener.SendMessage(notificationName, sender, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void RemoveRedundancies() {
		foreach (List<Component> list in listeners.Values) {
			list.RemoveAll(item => item == null);
		}
	}
}
