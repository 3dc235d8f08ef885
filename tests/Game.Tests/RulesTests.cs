/*
 * Unit tests for NotificationManager, a hub that maps notification names to registered components
 * and sends the named message to them with the sender as the argument, and for HSBColor
 * conversion. FreshScene resets the engine before each hub test and adds a new manager, which the
 * first test shows becomes the static instance.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class RulesTests
{
    class Listener : MonoBehaviour
    {
        public List<Component> heard = new List<Component>();
        /// <summary>
        /// Records each sender so the tests can check who posted.
        /// </summary>
        void Ping(Component sender) { heard.Add(sender); }
    }

    static NotificationManager FreshScene()
    {
        Engine.Reset(Path.GetTempFileName());
        return new GameObject("NotificationManager").AddComponent<NotificationManager>();
    }

    [Fact]
    public void NotificationReachesEachListenerWithTheSender()
    {
        NotificationManager hub = FreshScene();
        Listener first = new GameObject("first").AddComponent<Listener>(), second = new GameObject("second").AddComponent<Listener>();
        Component silent = new GameObject("silent").AddComponent<TextMesh>();
        hub.AddListener(first, "Ping");
        hub.AddListener(second, "Ping");
        // A TextMesh registered for Ping has no such method, and the other listeners must still be
        // reached.
        hub.AddListener(silent, "Ping");
        hub.PostNotification(silent, "Ping");
        // A name nobody registered for delivers nothing.
        hub.PostNotification(first, "Nobody");
        Assert.Equal(new Component[] { silent }, first.heard);
        Assert.Equal(new Component[] { silent }, second.heard);
        Assert.Same(hub, NotificationManager.instance);
    }

    [Fact]
    public void RemovedAndDestroyedListenersHearNothing()
    {
        NotificationManager hub = FreshScene();
        Listener kept = new GameObject("kept").AddComponent<Listener>(), removed = new GameObject("removed").AddComponent<Listener>();
        Listener gone = new GameObject("gone").AddComponent<Listener>();
        foreach (Listener l in new[] { kept, removed, gone }) hub.AddListener(l, "Ping");
        hub.RemoveListener(removed, "Ping");
        // The object is destroyed and then RemoveRedundancies runs, so the dead listener is pruned
        // before the post.
        Object.DestroyImmediate(gone.gameObject);
        hub.RemoveRedundancies();
        hub.PostNotification(kept, "Ping");
        Assert.Single(kept.heard);
        Assert.Empty(removed.heard);
    }

    [Theory]
    [InlineData(1f, 0f, 0f, 0f, 1f, 1f)]
    [InlineData(0f, 1f, 0f, 1f / 3f, 1f, 1f)]
    [InlineData(0f, 0f, 1f, 2f / 3f, 1f, 1f)]
    [InlineData(0.5f, 0.5f, 0.5f, 0f, 0f, 0.5f)]
    public void HsbConvertsBothWaysKeepingAlpha(float r, float g, float b, float h, float s, float v)
    {
        HSBColor hsb = new HSBColor(new Color(r, g, b, 0.25f));
        Assert.Equal(new[] { h, s, v, 0.25f }, new[] { hsb.h, hsb.s, hsb.b, hsb.a }, new Near());
        Color back = new HSBColor(h, s, v, 0.25f).ToColor();
        Assert.Equal(new[] { r, g, b, 0.25f }, new[] { back.r, back.g, back.b, back.a }, new Near());
        // The three-argument constructor defaults alpha to 1.
        Assert.Equal(1f, new HSBColor(h, s, v).ToColor().a);
    }

    /// <summary>
    /// Compares within 1e-5 so rounding in values like 1/3 does not fail the test.
    /// </summary>
    class Near : IEqualityComparer<float>
    {
        public bool Equals(float x, float y) { return System.Math.Abs(x - y) < 1e-5f; }
        /// <summary>
        /// A constant hash puts every value in one bucket, leaving the decision to Equals.
        /// </summary>
        public int GetHashCode(float f) { return 0; }
    }
}
