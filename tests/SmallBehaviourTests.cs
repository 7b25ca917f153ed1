/*
 * Each test checks one small MonoBehaviour. It builds game objects in code and sets fields, using
 * ComponentProxy.SetFieldValue for private ones. It then advances simulated time with
 * EngineHost.Run or a single EngineHost.Step and asserts on the result: transforms, audio
 * counters, velocities, materials, blits or gizmo calls. The test engine records effects such as
 * AudioSource.playCount, Graphics.lastBlit and Gizmos.calls, so the tests read those instead of
 * rendering or listening. Every test ends with AssertNoScriptErrors, so a logged script error
 * fails it even when the values match.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class SmallBehaviourTests : EngineTest
{
    /// <summary>
    /// Vectors are compared by distance under 1e-3 rather than exactly, because scales and
    /// velocities build up through float arithmetic over many frames; the message shows both
    /// values.
    /// </summary>
    static void AssertVector(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 1e-3f, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void RotateSpinsAroundYAtOneHundredDegreesASecondKeepingXAndZ()
    {
        GameObject go = new GameObject("Spinner");
        // X and Z are nonzero so the assertion can show that only Y turns.
        go.transform.eulerAngles = new Vector3(10f, 0f, 20f);
        go.AddComponent<Rotate>();
        // Half a second at 100 degrees a second gives the expected yaw of 50.
        EngineHost.Run(0.5f);
        // Unity's Quaternion == allows a tiny difference, so the frame-by-frame sum need not match
        // exactly.
        Assert.True(go.transform.rotation == Quaternion.Euler(10f, 50f, 20f), "rotation " + go.transform.eulerAngles);
        AssertNoScriptErrors();
    }

    [Fact]
    public void RotateLevelsTurnsByItsSpeedPerSecond()
    {
        RotateLevels levels = new GameObject("Levels").AddComponent<RotateLevels>();
        levels.rotationSpeed = new Vector3(0f, 90f, 0f);
        levels.space = Space.World;
        // At 90 degrees a second in world space, one second ends at a yaw of 90.
        EngineHost.Run(1f);
        Assert.True(levels.transform.rotation == Quaternion.Euler(0f, 90f, 0f), "rotation " + levels.transform.eulerAngles);
        AssertNoScriptErrors();
    }

    [Fact]
    public void PingPongScalerKeepsMirroredAxesHonoursACustomMinimumAndKeeps2DDepth()
    {
        PingPongScaler mirrored = new GameObject("Mirrored").AddComponent<PingPongScaler>();
        // Negative X and Y must keep their signs while the size grows.
        mirrored.transform.localScale = new Vector3(-1f, -1f, 1f);
        PingPongScaler custom = new GameObject("Custom").AddComponent<PingPongScaler>();
        // customMinSize and customMin are private, so they are set by reflection.
        ComponentProxy.SetFieldValue(custom, "customMinSize", true);
        ComponentProxy.SetFieldValue(custom, "customMin", 0.5f);
        PingPongScaler flat = new GameObject("Flat").AddComponent<PingPongScaler>();
        flat.bIs2DObject = true;

        EngineHost.Run(1.2f); // PingPong(1.2, 1) = 0.8; PingPong(1.2, 1.5) = 1.2

        // 1 + 0.8 gives 1.8 on each axis, with the mirrored signs kept.
        AssertVector(new Vector3(-1.8f, -1.8f, 1.8f), mirrored.transform.localScale);
        // The custom minimum of 0.5 plus the ping-pong value of 1.2 gives 1.7.
        AssertVector(new Vector3(1.7f, 1.7f, 1.7f), custom.transform.localScale);
        // A 2D object grows in X and Y only, and Z stays at 1.
        AssertVector(new Vector3(1.8f, 1.8f, 1f), flat.transform.localScale);
        AssertNoScriptErrors();
    }

    [Fact]
    public void PlayAudioPlaysEachTimeItIsEnabled()
    {
        GameObject go = new GameObject("Sound");
        AudioSource source = go.AddComponent<AudioSource>();
        go.AddComponent<PlayAudio>();
        // AddComponent on an active object already enabled it once; switching the object off and
        // on enables it a second time, hence two plays.
        go.SetActive(false);
        go.SetActive(true);
        Assert.Equal(2, source.playCount);
        AssertNoScriptErrors();
    }

    [Fact]
    public void PlayAudioDelayedStartsItsClipTimerSecondsAfterStart()
    {
        GameObject go = new GameObject("Sound");
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = new AudioClip { length = 1f };
        go.AddComponent<playAudioDelayed>().timer = 2f;

        EngineHost.Run(2.9f); // started at 0.02: plays from 2.02 to 3.02
        Assert.True(source.isPlaying);
        // By 3.12 s the one-second clip has ended, and playCount still at 1 shows it was not
        // restarted.
        EngineHost.Run(0.2f);
        Assert.False(source.isPlaying);
        Assert.Equal(1, source.playCount);
        AssertNoScriptErrors();
    }

    [Fact]
    public void AddForceRBodyPushesOnceAlongTheCameraInTheFirstPhysicsStep()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.rotation = Quaternion.Euler(0f, 90f, 0f); // forward +x, up +y
        GameObject thrown = new GameObject("Thrown");
        thrown.AddComponent<Rigidbody>().mass = 2f;
        AddForceRBody push = thrown.AddComponent<AddForceRBody>();
        push.thrustback = 10f;
        push.thrustup = 5f;

        // A single fixed step of 0.02 s is enough for the push to land.
        EngineHost.Step();
        AssertVector(new Vector3(0.1f, 0.05f, 0f), push.rb.velocity); // (10, 5, 0) * 0.02 s / 2 kg
        // Later steps must leave the velocity unchanged, so the push is applied only once.
        EngineHost.Run(0.5f);
        AssertVector(new Vector3(0.1f, 0.05f, 0f), push.rb.velocity);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ZbufferFixMakesTheThirteenthMaterialOfItsOwnRendererWriteDepth()
    {
        // Thirteen shared materials give the renderer an index 12 for the component to change.
        Material[] shared = new Material[13];
        for (int i = 0; i < shared.Length; i++) shared[i] = new Material(Shader.Find("Standard"));
        GameObject go = new GameObject("Model");
        MeshRenderer renderer = go.AddComponent<MeshRenderer>();
        renderer.sharedMaterials = shared;
        go.AddComponent<ZbufferFix>();
        EngineHost.Step();

        // renderer.materials returns per-renderer copies, so only the copy at index 12 writes
        // depth, while its neighbour and the shared original keep _ZWrite at 0.
        Assert.Equal(1, renderer.materials[12].GetInt("_ZWrite"));
        Assert.Equal(0, renderer.materials[11].GetInt("_ZWrite"));
        Assert.Equal(0, shared[12].GetInt("_ZWrite"));
        AssertNoScriptErrors();
    }

    [Fact]
    public void OnTriggerEnterMessageInvokesItsActionOnlyForItsTag()
    {
        OnTriggerEnterMessage trigger = new GameObject("Trigger").AddComponent<OnTriggerEnterMessage>();
        trigger.targetTag = "Player";
        trigger.action = new UnityEvent();
        int calls = 0;
        trigger.action.AddListener(() => calls++);
        GameObject enemy = new GameObject("Enemy") { tag = "Enemy" };
        GameObject player = new GameObject("Player") { tag = "Player" };

        // SendMessage calls OnTriggerEnter directly with the collider, with no physics contact;
        // the Enemy tag must not fire the action.
        trigger.SendMessage("OnTriggerEnter", enemy.AddComponent<BoxCollider>());
        Assert.Equal(0, calls);
        trigger.SendMessage("OnTriggerEnter", player.AddComponent<BoxCollider>());
        Assert.Equal(1, calls);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SepiaToneEffectBlitsThroughItsMaterial()
    {
        GameObject go = new GameObject("Camera");
        Camera camera = go.AddComponent<Camera>();
        // The target texture gives the blit a destination to compare against.
        camera.targetTexture = new RenderTexture(8, 8, 24);
        Shader sepia = Shader.Find("Hidden/Sepia Tone");
        go.AddComponent<SepiaToneEffect>().shader = sepia;
        EngineHost.Step();

        // One render runs the image effect once, recorded as a single blit from a source texture
        // into the target through a material built on the sepia shader.
        camera.Render();
        Assert.Equal(1, Graphics.blitCount);
        Assert.Same(camera.targetTexture, Graphics.lastBlit.dest);
        Assert.NotNull(Graphics.lastBlit.source);
        Assert.Same(sepia, Graphics.lastBlit.material.shader);
        AssertNoScriptErrors();
    }

    [Fact]
    public void PlaceEnemiesWindowHelperDrawsItsRadiusWhenSelected()
    {
        GameObject go = new GameObject("Placer");
        go.transform.position = new Vector3(1f, 2f, 3f);
        go.AddComponent<PlaceEnemiesWindowHelper>().AreaRadius = 20f;
        go.SendMessage("OnDrawGizmosSelected"); // as the editor does for the selection
        // Exactly one gizmo call is expected: a blue wire sphere at the object's position, with
        // AreaRadius as its radius.
        Gizmos.Call call = Assert.Single(Gizmos.calls);
        Assert.Equal("WireSphere", call.kind);
        Assert.Equal(new Vector3(1f, 2f, 3f), call.center);
        Assert.Equal(20f, call.radius);
        Assert.Equal(Color.blue, call.color);
        AssertNoScriptErrors();
    }
}
