/*
 * Checks how beams from a LightSource are traced and handed on: stopping at hits, reflecting,
 * refracting, lighting triggers and plants, burning objects, and spawning grids or rings of
 * sources. Each test loads a scene with one source at the origin whose beam runs along +X. It
 * places thin boxes in that beam, steps frames of 0.25 s, then reads segments, materials and log,
 * where events append single letters so their order is checked as one string. Probe counts only
 * sources spawned from the src prefab, not the scene's own source.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using E = LightTrigger.EventType;

public class LightTests : EngineTest
{
    /// <summary>
    /// The list is static and outlives a test, so the constructor clears it.
    /// </summary>
    class Probe : MonoBehaviour
    {
        public static List<LightSource> all = new();
        void Awake() => all.Add(GetComponent<LightSource>());
    }

    readonly GameObject seg, src;
    LightSource s;
    string log = "";

    public LightTests()
    {
        Probe.all.Clear();
        // Shared segment prefab; the first test shows that a box on the default layer stops the
        // beam while one on layer 8 does not.
        seg = EngineHost.Prefab("LightSegment", typeof(LineRenderer), typeof(LightSegment));
        seg.GetComponent<LightSegment>().lighthitLayer = 1;
        src = EngineHost.Prefab("Source", typeof(LightSource), typeof(Probe));
        src.GetComponent<LightSource>().lightPref = seg;
    }

    // A scene with the source s at the origin
    void Scene()
    {
        // s is set inside the scene builder, so it is only valid after Load returns.
        Load("L", () =>
        {
            s = new GameObject("Source").AddComponent<LightSource>();
            s.lightPref = seg;
            // Starting at full intensity and losing 0.1 per unit, the beam fades to zero at 10
            // units.
            s.attenuation = 0.1f;
        });
    }

    // A thin box at x facing -X, turned y degrees
    T Box<T>(float x, float y = 0) where T : Component
    {
        var go = new GameObject("Box", typeof(BoxCollider), typeof(MeshRenderer), typeof(T));
        go.transform.position = Vector3.right * x;
        go.transform.rotation = Quaternion.Euler(0, y, 0);
        // Half-thickness 0.1: an unturned box at x = 5 is hit at 4.9, and one turned 45 degrees is
        // hit 0.1 / cos 45 ≈ 0.14 before its centre, at 4.86.
        go.GetComponent<BoxCollider>().size = new Vector3(0.2f, 1, 2);
        if (go.GetComponent<T>() is LightInteractive l)
        {
            l.lightSegmentPref = seg;
            l.mRenderer = new[] { go.GetComponent<MeshRenderer>() };
        }
        return go.GetComponent<T>();
    }

    /// <summary>
    /// Four of these frames make one second.
    /// </summary>
    static void F(int n) => Frames(n, 0.25f);

    static LightSegment Beam(Component c) => c.GetComponentInChildren<LightSegment>();

    static Material M(string n) => new Material { name = n };

    UnityAction Log(string e) => () => log += e;

    /// <summary>
    /// Joins log with the first renderer's material name, so events and material are checked in one
    /// assertion.
    /// </summary>
    string Log(Renderer[] r) => log + " " + r[0].sharedMaterial.name;

    /// <summary>
    /// The zero section of the format prints any value that rounds to zero, even a small negative
    /// one, as a plain 0.
    /// </summary>
    static string V(params Vector3[] vs) => string.Join(";", vs.Select(v => $"{v.x:0.##;-0.##;0} {v.y:0.##;-0.##;0} {v.z:0.##;-0.##;0}"));

    // ends at the nearest hit on lighthitLayer but fromObject, else at its range (capped); fades
    [Fact]
    public void BeamStopsAtNearestHit()
    {
        Scene();
        GameObject far = Box<MeshRenderer>(8).gameObject, near = Box<MeshRenderer>(5).gameObject;
        F(2);
        LightSegment b = Beam(s);
        var line = b.GetComponent<LineRenderer>();
        // The end alpha is 1 − 0.1 × 4.9 = 0.51.
        Assert.Equal("0 0 0;4.9 0 0", V(line.GetPosition(0), line.GetPosition(1)));
        Assert.Equal(1, line.startColor.a, 3);
        Assert.Equal(0.51f, line.endColor.a, 3);
        // Ignoring near, the beam runs on to far's face at 7.9.
        b.fromObject = near;
        F(1);
        Assert.Equal(7.9f, b.endPoint.x, 3);
        far.layer = 8;
        F(1);
        // With far off the hit layer, nothing is hit and the beam stops at its range, 10.
        Assert.Equal(10, b.endPoint.x, 3);
        s.attenuation = 0;
        F(1);
        // With no attenuation the range is capped at 10000.
        Assert.Equal(10000, b.endPoint.x, 1);
    }

    // reflects from the hit point, turns with the mirror, goes when the beam leaves
    [Fact]
    public void MirrorReflects()
    {
        Scene();
        Mirror m = Box<Mirror>(5, 45);
        F(2);
        LightSegment b = Beam(s), c = b.children[0];
        Assert.Equal("4.86 0 0;0 0 1", V(c.startPoint, c.direction));
        Assert.Equal(b.GetIntensityAt(1), c.startIntensity, 3);
        m.transform.position = Vector3.right * 6;
        m.transform.rotation = Quaternion.Euler(0, -45, 0);
        F(1);
        Assert.Equal("5.86 0 0;0 0 -1", V(c.startPoint, c.direction));
        m.transform.position = Vector3.up * 5;
        F(1);
        // Unity's null check is true for a destroyed segment, so this shows the reflected child
        // was removed.
        Assert.True(c == null);
    }

    // Snell's law (45 deg in, index 1.5: sin 0.471 out); turned while lit, none on total reflection, then bent again
    [Fact]
    public void Refraction()
    {
        Scene();
        var r = Box<SimpleRefractionSurface>(5, 45);
        r.relativeRefractiveIndex = 1.5f;
        F(2);
        LightSegment b = Beam(s), c = b.children[0];
        // Incidence 45 degrees: sin r = 0.707 / 1.5 = 0.471, r ≈ 28.1 degrees from a normal 45
        // degrees off X, leaving 16.9 degrees off X: (0.96, 0, -0.29).
        Assert.Equal("0.96 0 -0.29", V(c.direction));
        Assert.Equal(b.endPoint, c.startPoint);
        Assert.Equal(b.GetIntensityAt(1), c.startIntensity, 3);
        r.relativeRefractiveIndex = 0.8f;
        r.transform.rotation = Quaternion.Euler(0, 60, 0);
        // At 60 degrees, sin 60 / 0.8 ≈ 1.08 exceeds 1, so no refracted child exists.
        F(1);
        Assert.Empty(b.children);
        r.transform.rotation = Quaternion.Euler(0, 45, 0);
        F(1);
        // At 45 degrees, sin r = 0.707 / 0.8 ≈ 0.884, r ≈ 62.1 degrees, 17.1 degrees past X on the
        // other side, so z turns positive.
        Assert.Equal("0.96 0 0.29", V(b.children[0].direction));
    }

    // (Not)Enough once a crossing, with material, to the door; Enter / Stay over threshold; zero
    [Fact]
    public void TriggerCrossings()
    {
        Scene();
        var t = Box<LightTrigger>(5);
        var d = new GameObject("Door").AddComponent<DoorController>();
        t.litUpMat = M("Lit");
        t.normalMat = M("Normal");
        t.totalIntensityRequestForTrigger = 0.5f;
        d.openEvents.AddListener(Log("O"));
        d.closeEvents.AddListener(Log("C"));
        t.events.Add(Scenes.Entry(E.IntensityEnough, d.Open));
        t.events.Add(Scenes.Entry(E.IntensityNotEnough, d.Close));
        t.events.Add(Scenes.Entry(E.LightEnter, Log("E")));
        t.events.Add(Scenes.Entry(E.LightStay, Log("s")));
        F(3);
        Assert.Equal(0.51f, t.totalIntensity, 3);
        // Enter and Open fire once, then Stay twice, with the material Lit.
        Assert.Equal("EOss Lit", Log(t.mRenderer));
        // The beam now arrives with 1 − 0.2 × 4.9 = 0.02, under 0.5: Close fires once, no Stay is
        // logged and the material returns to Normal.
        s.attenuation = 0.2f;
        F(2);
        Assert.Equal("EOssC Normal", Log(t.mRenderer));
        t.totalIntensityRequestForTrigger = 0;
        t.transform.position = Vector3.up * 5;
        F(1);
        t.transform.position = Vector3.right * 5;
        F(1);
        // With a zero threshold, moving the box away logs C and bringing it back logs E and O
        // again.
        Assert.Equal("EOssCCEO", log);
    }

    // drains, reddens, at 0 moves off; the copy at SpawnPoint burns too; old gone 0.5 s on
    [Fact]
    public void BurnAndRespawn()
    {
        Scene();
        s.attenuation = 0;
        s.startIntensity = 0.75f;
        var m = Box<Mirror>(5);
        m.respawnPoint = new GameObject("Spawn").AddComponent<SpawnPoint>();
        m.respawnPoint.transform.position = Vector3.right * 8;
        m.rootObjectTransform = m.transform;
        m.maxLightReceivedBeforeBurn = 1;
        F(3);
        // After 0.75 s lit, the mirror has reddened to (1, 0.625, 0.625) without burning yet.
        Assert.Equal(new Color(1, 0.625f, 0.625f), m.mRenderer[0].sharedMaterial.color);
        F(4);
        // Burnt, it is first moved to 10000 on each axis; it still exists one frame later and is
        // gone the frame after.
        Assert.Equal(Vector3.one * 10000, m.transform.position);
        F(1);
        Assert.True(m != null);
        F(1);
        Assert.True(m == null);
        Physics.Raycast(Vector3.zero, Vector3.right, out RaycastHit h);
        var copy = h.collider.transform;
        // The beam now hits a new copy standing at the SpawnPoint's x of 8.
        Assert.Equal(8, copy.position.x, 3);
        F(5);
        // The copy burns in turn and is moved away the same way.
        Assert.Equal(10000, copy.position.x, 3);
    }

    // A plant whose LightTrigger's LightEnter / LightExit switch it, lit by s
    Plant MakePlant()
    {
        Scene();
        s.attenuation = 0;
        var t = Box<LightTrigger>(5);
        var p = t.gameObject.AddComponent<Plant>();
        // A zero threshold makes Enter and Exit fire on any light, switching collection on and
        // off.
        t.totalIntensityRequestForTrigger = 0;
        t.events.Add(Scenes.Entry(E.LightEnter, () => p.SwitchCollectingLight(true)));
        t.events.Add(Scenes.Entry(E.LightExit, () => p.SwitchCollectingLight(false)));
        p.requiredIntensity = 1;
        p.mRenderer = new[] { p.gameObject.AddComponent<SkinnedMeshRenderer>() };
        p.litUpMat = M("Lit");
        p.normalMat = M("Normal");
        p.burntMat = M("Burnt");
        // Plant events append U for lit up, D for lit down, S for burn start and B for burnt.
        foreach (var (e, k) in new[] { (p.onLitUp, "U"), (p.onLitDown, "D"), (p.onStartBurn, "S"), (p.onBurnt, "B") })
            e.AddListener(Log(k));
        return p;
    }

    // lit at requiredIntensity of summed light, burnt under two beams with enableBurning
    [Fact]
    public void PlantLightsThenBurns()
    {
        Plant p = MakePlant();
        // At z = 5 the copy's beam passes beside the 2-wide box; moved to z = 0.5 it adds a second
        // beam on the plant.
        var b = Object.Instantiate(s, Vector3.forward * 5, Quaternion.identity);
        p.enableBurning = true;
        F(4);
        // Four frames, one second, are not enough; the fifth lights it.
        Assert.Equal("", log);
        F(1);
        Assert.Equal("U Lit", Log(p.mRenderer));
        b.transform.position = Vector3.forward * 0.5f;
        F(2);
        Assert.Equal("US", log);
        F(1);
        // S comes after two frames under both beams, and B one frame later with the Burnt
        // material.
        Assert.Equal("USB Burnt", Log(p.mRenderer));
    }

    // fixedRequiredTime counts seconds; dark, it goes down unless remainLitup, timed or not
    [Theory]
    [InlineData(0.75f, 0.5f)]
    [InlineData(0, 2)]
    public void PlantGoesDark(float time, float light)
    {
        Plant p = MakePlant();
        s.startIntensity = light;
        p.fixedRequiredTime = time;
        F(2);
        Assert.Equal("", log);
        F(1);
        // This takes the beam off the box, yet the plant is still Lit while remainLitup is set.
        s.transform.position = Vector3.forward * 5;
        F(1);
        Assert.Equal("U Lit", Log(p.mRenderer));
        // Cleared, the next dark frame fires D and restores Normal.
        p.remainLitup = false;
        F(1);
        Assert.Equal("UD Normal", Log(p.mRenderer));
    }

    // sources over dimension in the local Z-Y plane with the grid's light values; one column on the centre line
    [Fact]
    public void LightGrid()
    {
        Scene();
        foreach (int w in new[] { 3, 1 })
        {
            var g = new GameObject("Grid").AddComponent<SimpleLightBeam>();
            g.transform.position = new Vector3(1, 2, 3);
            g.lightSourcePref = src;
            g.gridNumWidth = w;
            g.gridNumHeight = 2;
            g.dimension = new Vector2(2, 1);
            g.startIntensity = 0.8f;
            g.attenuation = 0.2f;
            g.lightColor = Color.red;
        }
        F(1);
        // Sources span the whole dimension around (1, 2, 3): three columns give z = 2, 3, 4 (step
        // 2 / (3 − 1)), two rows y = 1.5, 2.5, and a single column sits at z = 3; each column
        // lists its rows in turn.
        Assert.Equal("1 1.5 2;1 2.5 2;1 1.5 3;1 2.5 3;1 1.5 4;1 2.5 4;1 1.5 3;1 2.5 3", V(Probe.all.Select(l => l.transform.position).ToArray()));
        Assert.All(Probe.all, l => Assert.Equal((0.8f, 0.2f, Color.red), (l.startIntensity, l.attenuation, l.lightColor)));
    }

    // h x V sources at start if enabledWhenStart, else at energy 60; only once
    [Fact]
    public void PointLight()
    {
        Scene();
        SimplePointLight p = null;
        // p ends up as the light with enabledWhenStart off.
        foreach (bool on in new[] { true, false })
        {
            p = new GameObject("Point").AddComponent<SimplePointLight>();
            p.lightSourcePref = src;
            p.VerticalNum = 2;
            p.enabledWhenStart = on;
        }
        F(1);
        // Only the starting light has spawned, 8 sources; listed is each one's local X axis in
        // world space.
        Assert.Equal("1 0 0;-1 0 0;0 1 0;0 1 0;-1 0 0;1 0 0;0 -1 0;0 -1 0", V(Probe.all.Select(l => l.transform.rotation * Vector3.right).ToArray()));
        // Energy adds up: 59 spawns nothing, one more reaches 60 and spawns 8, and a further 60
        // spawns none.
        p.AddEnergy(59);
        Assert.Equal(8, Probe.all.Count);
        p.AddEnergy(1);
        Assert.Equal(16, Probe.all.Count);
        p.AddEnergy(60);
        Assert.Equal(16, Probe.all.Count);
    }
}
