/*
 * Drives the LightningObject component through the host's EngineLoop and checks the mesh it builds
 * (vertex and index counts, end points, vertex alpha) and how its transform behaves while shown,
 * fading and restored. Make resets the loop, adds a tagged camera and the bolt, and can hold the
 * bolt inactive so a callback sets private fields by reflection before Awake runs. Time moves only
 * through EngineLoop.Step or Run with the fixed Dt. The tests share static engine state, so the
 * assembly attribute turns off parallel runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Lightning;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LightningTests
{
    /// <summary>
    /// One frame's time step. 0.125 is exact in binary, so 1 - frame * Dt has no rounding error,
    /// and eight steps make one second in the fade test.
    /// </summary>
    const float Dt = 0.125f;

    /// <summary>
    /// Each call resets the EngineLoop on the same temp folder before building, so every test
    /// starts with its own camera and bolt. The camera sits at z = -10 and carries the MainCamera
    /// tag.
    /// </summary>
    static LightningObject Make(Vector3 position, bool withCamera = true, Action<LightningObject> beforeAwake = null)
    {
        EngineLoop.Reset(Path.Combine(Path.GetTempPath(), "lightning-tests"));
        EngineLoop.EchoLogs = false;
        if (withCamera)
        {
            new GameObject("Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0, 0, -10);
        }
        var go = new GameObject("Bolt");
        go.transform.position = position;
        // With a callback, the object stays inactive while the component is added, because Unity
        // holds Awake back until the GameObject becomes active. Without one, Awake runs inside
        // AddComponent.
        go.SetActive(beforeAwake == null);
        var bolt = go.AddComponent<LightningObject>();
        if (beforeAwake != null)
        {
            // The callback sees the component before Awake, so fields and the Target it sets are
            // already in place when Awake reads them.
            beforeAwake(bolt);
            go.SetActive(true);
        }
        return bolt;
    }

    /// <summary>
    /// GetField returns null for a misspelled name, and SetValue then throws. A wrong field name
    /// therefore fails the test.
    /// </summary>
    static void SetField(LightningObject bolt, string name, object value) =>
        typeof(LightningObject).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(bolt, value);

    /// <summary>
    /// Re-read after every step, because the restrike test shows the component swapping between
    /// mesh objects.
    /// </summary>
    static Mesh MeshOf(LightningObject bolt) => bolt.GetComponent<MeshFilter>().sharedMesh;

    static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True((expected - actual).magnitude < 1e-3f, $"expected {expected}, got {actual}");

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Show_DrawsBoltToTarget_FadesOverDuration_ThenRestoresPoseAndDeactivates(bool showAtTransform)
    {
        // The parent is at the origin, so local (1, 2, 0) is also the bolt's world start point.
        var bolt = Make(Vector3.zero);
        var parent = new GameObject("Parent").transform;
        bolt.transform.parent = parent;
        bolt.transform.localPosition = new Vector3(1, 2, 0);
        bolt.OrientUpToCamera = true;
        var target = new GameObject("Target").transform;
        target.position = new Vector3(4, 6, 0);

        if (showAtTransform) bolt.Show(target);
        else bolt.Show(target.position);

        Assert.True(bolt.gameObject.activeSelf);
        Mesh mesh = MeshOf(bolt);
        Vector3[] v = mesh.vertices;
        // The default bolt has 32 segments, each built from four vertices and six indices.
        Assert.Equal(32 * 4, v.Length);
        Assert.Equal(32 * 6, mesh.GetIndices(0).Length);
        Near(new Vector3(1, 2, 0), bolt.transform.TransformPoint(v[0]));
        // The third-to-last vertex is taken as the bolt's far end, here the target at (4, 6, 0).
        Near(target.position, bolt.transform.TransformPoint(v[v.Length - 3]));
        // The bolt faces the target only when shown at a Transform: (4, 6, 0) - (1, 2, 0) = (3, 4,
        // 0), which normalises to (0.6, 0.8, 0).
        if (showAtTransform) Near(new Vector3(0.6f, 0.8f, 0), bolt.transform.forward);

        // The bolt's first vertices fade in from 255 - 23 * generations, its last ones end at alpha 0.
        Color32[] c = mesh.colors32;
        Assert.Equal(255 - 23 * bolt.GenerationCount, c[0].a);
        Assert.Equal(255, c[v.Length / 2].a);
        Assert.Equal(0, c[v.Length - 3].a);

        Vector3 shownLocal = bolt.transform.localPosition, shownWorld = bolt.transform.position;
        Quaternion shownRotation = bolt.transform.localRotation;
        // The parent moves while the bolt fades, but the per-frame check expects the bolt to keep
        // the world position it had when shown.
        parent.position = new Vector3(5, 0, 0);
        for (int frame = 1; frame <= 8; frame++)
        {
            EngineLoop.Step(Dt);
            // Middle alpha after each step, e.g. frame 1: (byte)(255 * 0.875) = 223; frame 8: 0.
            // The bolt is still active at zero alpha.
            Assert.Equal((byte)(255f * (1 - frame * Dt)), MeshOf(bolt).colors32[v.Length / 2].a);
            Near(shownWorld, bolt.transform.position);
        }
        Assert.True(bolt.gameObject.activeSelf);

        // The ninth step deactivates the bolt and puts back its local pose, so its world position
        // follows the moved parent: (5, 0, 0) + (1, 2, 0) = (6, 2, 0).
        EngineLoop.Step(Dt);
        Assert.False(bolt.gameObject.activeSelf);
        Near(shownLocal, bolt.transform.localPosition);
        Assert.True(shownRotation == bolt.transform.localRotation);
        Near(new Vector3(6, 2, 0), bolt.transform.position);
    }

    [Fact]
    public void ContinuousRestrikeAndFollow_StrikesEachDuration_AlternatingMeshes_AndFollowsTarget()
    {
        var bolt = Make(new Vector3(0, 0, 0));
        SetField(bolt, "lightningRenderingType", LightningObject.LightningRenderingType.ContinuousRestrikeAndFollow);
        bolt.LightningDuration = 0.5f;
        var target = new GameObject("Target").transform;
        target.position = new Vector3(3, 0, 0);
        bolt.Show(target);

        // The list starts with the mesh from Show. A new entry is added only when the current mesh
        // differs from the last one, so the list counts strikes.
        var meshes = new List<Mesh> { MeshOf(bolt) };
        // The target moves after the first strike. The last strike's end is expected to reach this
        // new position.
        target.position = new Vector3(0, 5, 0);
        for (int frame = 0; frame < 20; frame++)
        {
            EngineLoop.Step(Dt);
            if (MeshOf(bolt) != meshes[meshes.Count - 1]) meshes.Add(MeshOf(bolt));
        }

        // The timer reloads to LightningDuration when it runs below zero: one strike every 5 frames of 0.125 s.
        Assert.Equal(5, meshes.Count);
        // Four restrikes in 20 frames switch between only two mesh objects, so entries 0 and 2,
        // and entries 1 and 3, are the same.
        Assert.True(meshes[0] != meshes[1]);
        Assert.True(meshes[0] == meshes[2] && meshes[1] == meshes[3]);
        Assert.True(bolt.gameObject.activeSelf);
        Vector3[] v = MeshOf(bolt).vertices;
        Near(target.position, bolt.transform.TransformPoint(v[v.Length - 3]));
        // Right after a restrike the middle vertices are fully opaque.
        Assert.Equal(255, MeshOf(bolt).colors32[v.Length / 2].a);
    }

    [Fact]
    public void WithoutMainCamera_LogsErrorAndDisablesItself()
    {
        var errors = new List<string>();
        var bolt = Make(Vector3.zero, withCamera: false, beforeAwake: b =>
        {
            b.Target = new GameObject("Target").transform;
            // Subscribed inside the callback, before the object becomes active, so the error that
            // Awake logs is caught.
            EngineLoop.Logged += (type, text) => { if (type == LogType.Error) errors.Add(text); };
        });

        Assert.Single(errors);
        Assert.Contains("no main camera", errors[0]);
        Assert.False(bolt.enabled);
        // Awake still shows the bolt at its Target; disabled, it never fades or deactivates.
        EngineLoop.Run(2f, Dt);
        Assert.Single(errors);
        Assert.True(bolt.gameObject.activeSelf);
        Vector3[] v = MeshOf(bolt).vertices;
        Assert.Equal(255, MeshOf(bolt).colors32[v.Length / 2].a);
    }

    [Fact]
    public void LastGeneration_WithSubGenerations_HasFourVerticesAndSixIndicesPerSegment()
    {
        var bolt = Make(Vector3.zero, beforeAwake: b =>
        {
            // Both fields are set before Awake, which builds the bolt with them.
            SetField(b, "complexityLevel", 3);
            SetField(b, "generationsCount", 1);
        });

        bolt.Show(new Vector3(0, 10, 0));

        Mesh mesh = MeshOf(bolt);
        // With complexity 3 and a single generation, 12 segments are expected, still four vertices
        // and six indices each.
        Assert.Equal(12 * 4, mesh.vertices.Length);
        Assert.Equal(12 * 6, mesh.GetIndices(0).Length);
    }

    [Fact]
    public void ShowToAChildTarget_TurnsTheBoltAlone_EveryOtherChildStaysWhereItWas()
    {
        var bolt = Make(Vector3.zero);
        bolt.OrientUpToCamera = true;
        var children = new List<Transform>();
        for (int i = 0; i < 3; i++)
        {
            var child = new GameObject("Child" + i).transform;
            child.parent = bolt.transform;
            // Three children at x = 1, 2 and 3 in world space. The third becomes the target and is
            // moved to (0, 4, 0).
            child.position = new Vector3(i + 1, 0, 0);
            children.Add(child);
        }
        var target = children[2];
        target.position = new Vector3(0, 4, 0);

        bolt.Show(target);

        // Seen from the bolt at the origin, the target lies straight up, so forward becomes
        // Vector3.up.
        Near(Vector3.up, bolt.transform.forward);
        for (int i = 0; i < 3; i++)
        {
            Assert.True(children[i].parent == bolt.transform);
        }
        // The other children keep their world positions and their parent, even though the bolt has
        // turned beneath them.
        Near(new Vector3(1, 0, 0), children[0].position);
        Near(new Vector3(2, 0, 0), children[1].position);
        Near(new Vector3(0, 4, 0), target.position);
    }

    [Theory]
    [InlineData("LightningStrike", new object[] { 3, 4, 0.2f, 0.7f })]
    [InlineData("LightningStrikeNoChildren", new object[] { 3, 0.2f })]
    public void OlderStrikes_WithAnUpVector_JitterSidewaysFromTheirOwnEndpoints(string strikeType, object[] settings)
    {
        Type type = typeof(LightningObject).Assembly.GetType("Lightning.Strike." + strikeType);
        // The strike types' constructors are reached through NonPublic binding. Each InlineData
        // row supplies that type's own argument list.
        object strike = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic, null, settings, null);
        MethodInfo create = Array.Find(type.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic), m => m.Name == "Create" && m.GetParameters().Length == 5);
        // The array is fetched once, before either Create call. Both checks read what that array
        // holds after each call.
        var segments = (Array)type.BaseType.GetField("segments", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(strike);
        FieldInfo end = segments.GetValue(0).GetType().GetField("end", BindingFlags.Instance | BindingFlags.NonPublic);

        // A fresh strike along y with z as up jitters along x; later one along x jitters along y.
        foreach (var (to, sideways) in new[] { (new Vector3(0, 10, 0), 0), (new Vector3(10, 0, 0), 1) })
        {
            // The same strike instance is used for both directions, so the second check also shows
            // that the first call's sideways axis is not carried over.
            create.Invoke(strike, new object[] { Vector3.zero, to, new Vector3(0, 0, 1), -1f, -1f });
            float most = 0;
            foreach (object segment in segments)
            {
                Vector3 e = (Vector3)end.GetValue(segment);
                most = Math.Max(most, Math.Abs(sideways == 0 ? e.x : e.y));
            }
            // The largest offset on the sideways axis across all segment ends must exceed 0.1.
            Assert.True(most > 0.1f, $"{strikeType} to {to}: sideways jitter {most}");
        }
    }
}
