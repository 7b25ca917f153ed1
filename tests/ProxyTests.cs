/*
 * Tests how game objects and their components are captured in serializable proxies, compared,
 * written to JSON and rebuilt in a scene. Small helpers build pickups, run one in-scene check
 * component and return its result, round-trip a snapshot through type-hinted JSON, or make a proxy
 * from bare component names. The tests cover a whole GameObjectProxy, each component proxy's copy,
 * paste and equality, the type identifier, prefab placement with its fallback markers, and the
 * order in which asset references are gathered across a game.
 */
using System;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class ProxyTests : EngineTest
{
    /// <summary>
    /// Components come in the order given, after the Transform every GameObject has, so proxies of
    /// these objects list Transform, BoxCollider, WeaponPickup, Rigidbody, then any extra types.
    /// </summary>
    static GameObject Pickup(string name, int weaponNumber, float mass, params Type[] more)
    {
        var go = new GameObject(name, new[] { typeof(BoxCollider), typeof(WeaponPickup), typeof(Rigidbody) }.Concat(more).ToArray());
        go.GetComponent<WeaponPickup>().weaponNumber = weaponNumber;
        go.GetComponent<Rigidbody>().mass = mass;
        return go;
    }

    /// <summary>Adds an in-scene check, lets its Start run and returns what it reported.</summary>
    static bool? Check<T>(Action<T> setup) where T : MonoBehaviour
    {
        // Cleared first so that a check whose Start never reports returns null instead of the
        // result left by an earlier check.
        IntegrationTestEx.lastResult = null;
        setup(new GameObject("Check").AddComponent<T>());
        // One engine step is enough for the new component's Start to run and set lastResult.
        EngineHost.Step();
        return IntegrationTestEx.lastResult;
    }

    /// <summary>A snapshot as it is saved and read back: JSON with type hints.</summary>
    static GameObjectProxy Saved(GameObject go, Func<string, string> edit = null)
    {
        string json = JsonMapper.ToJson(new GameObjectProxy(go), JsonOptions.UseTypeHinting);
        // The edit hook lets a test rewrite the JSON text before it is read back, for example to
        // rename a component type.
        return JsonMapper.ToObject<GameObjectProxy>(edit == null ? json : edit(json), JsonOptions.UseTypeHinting);
    }

    static GameObjectProxy Proxy(string name, params string[] componentNames)
    {
        // Only names are filled in, which is all the identifier needs in these tests.
        return new GameObjectProxy { name = name, components = componentNames.Select(n => new ComponentDetails { name = n }).ToArray() };
    }

    [Fact]
    public void AGameObjectSnapshotRoundTripsThroughTypeHintedJsonAndSerializeGameObjectChecksIt()
    {
        GameObject crate = Pickup("Crate", 4, 3f);
        crate.transform.localPosition = new Vector3(1, 2, 3);

        var proxy = new GameObjectProxy(crate);
        string json = JsonMapper.ToJson(proxy, JsonOptions.UseTypeHinting);
        // Renaming after the first serialization makes otherJson differ from json only in the
        // object's name.
        proxy.name = "Barrel";
        string otherJson = JsonMapper.ToJson(proxy, JsonOptions.UseTypeHinting);

        Assert.Equal(new[] { "Transform", "BoxCollider", "WeaponPickup", "Rigidbody" }, proxy.GetComponentNames());
        Assert.Contains("\"TransformProxy, Game\"", json);
        // A proxy read back from JSON equals a fresh proxy of the same object, so equality is by
        // value and not by reference.
        Assert.Equal(new GameObjectProxy(crate), JsonMapper.ToObject<GameObjectProxy>(json, JsonOptions.UseTypeHinting));
        // A string is never equal to a proxy, even the JSON made from that proxy.
        Assert.False(proxy.Equals(json));
        Assert.True(Check<SerializeGameObject>(c => { c.testObject = crate; c.desiredResult = json; }));
        // The mismatching JSON fails the check, writes a failure report and logs the name
        // difference asserted below.
        Assert.False(Check<SerializeGameObject>(c => { c.testObject = crate; c.desiredResult = otherJson; }));
        Assert.StartsWith("Integration test failed", IntegrationTestEx.lastReport);
        Assert.Contains(Debug.Lines, l => l.Contains("Proxy GameObject A is named Barrel, but B is Crate"));
        AssertNoScriptErrors();
    }

    [Fact]
    public void SerializeTransformReadsPlainJsonAndMatchTransformsCopiesATransformThroughJson()
    {
        Transform target = new GameObject("Target").transform;
        target.localPosition = new Vector3(5, 0, -2);
        target.localRotation = Quaternion.Euler(0, 90, 0);
        target.localScale = new Vector3(2, 2, 2);
        Transform subject = new GameObject("Subject").transform;

        Assert.True(Check<SerializeTransform>(c => { c.testObject = target; c.desiredResult = JsonMapper.ToJson(new TransformProxy(target)); }));
        // Same position except z is 2 instead of -2, so the check must fail.
        Assert.False(Check<SerializeTransform>(c => { c.testObject = target; c.desiredResult = "{\"localPosition\":{\"x\":5,\"y\":0,\"z\":2}}"; }));
        // MatchTransforms copies the target's transform onto the subject, which the next two
        // asserts confirm.
        Assert.True(Check<MatchTransforms>(c => { c.subject = subject; c.target = target; }));
        Assert.Equal(target.localPosition, subject.localPosition);
        Assert.Equal(target.localScale, subject.localScale);
        AssertNoScriptErrors();
    }

    /// <summary>Copies source into a proxy, pastes it onto a fresh component and compares a copy of that.</summary>
    static void AssertCopiesPastesAndCompares<TProxy, TComponent>(Action<TComponent> setSource)
        where TProxy : ComponentProxy, new() where TComponent : Component
    {
        TComponent source = new GameObject("Source").AddComponent<TComponent>();
        TComponent target = new GameObject("Target").AddComponent<TComponent>();
        setSource(source);
        var proxy = new TProxy();
        proxy.CopyComponentValuesIntoProxy(source);
        // A proxy of the untouched target must differ from the source's proxy; without this the
        // final equality would also pass when setSource changes nothing the proxy records.
        var before = new TProxy();
        before.CopyComponentValuesIntoProxy(target);
        Assert.False(proxy.Equals(before), typeof(TProxy).Name);

        // Paste returns the same component it was given.
        Assert.Same(target, proxy.PasteProxyValuesIntoComponent(target));
        var after = new TProxy();
        after.CopyComponentValuesIntoProxy(target);
        Assert.True(proxy.Equals(after), typeof(TProxy).Name);
    }

    [Fact]
    public void EachComponentProxyCopiesPastesAndCompares()
    {
        AssertCopiesPastesAndCompares<RigidbodyProxy, Rigidbody>(r => { r.mass = 7; r.isKinematic = true; });
        AssertCopiesPastesAndCompares<MeshFilterProxy, MeshFilter>(f => f.sharedMesh = new Mesh { name = "Crate" });
        AssertCopiesPastesAndCompares<MeshRendererProxy, MeshRenderer>(r => r.receiveShadows = false);
        AssertCopiesPastesAndCompares<MeshColliderProxy, MeshCollider>(c => c.convex = true);
        AssertCopiesPastesAndCompares<NPCAttackProxy, NPCAttack>(a => a.flashTime = 0.5f);
        // Properties is set through SetFieldValue rather than a public member.
        AssertCopiesPastesAndCompares<EnemyWeaponProxy, EnemyWeapon>(w => ComponentProxy.SetFieldValue(w, "properties", new BaseEnemyWeapon.Properties { damage = 5 }));
        AssertCopiesPastesAndCompares<WeaponPickupProxy, WeaponPickup>(p => p.removeOnUse = true);
        AssertCopiesPastesAndCompares<RemoveBodyProxy, RemoveBody>(b => b.GunPickup = new GameObject("Rifle"));

        // MeshFilterProxy compares meshes by reference, and each filter reads its own instance.
        var shared = new Mesh();
        MeshFilter[] filters = { new GameObject().AddComponent<MeshFilter>(), new GameObject().AddComponent<MeshFilter>() };
        // Both filters point at the same mesh, but the test expects each to read its own instance,
        // so the two proxies differ.
        MeshFilterProxy[] meshProxies = filters.Select(f => { f.sharedMesh = shared; var p = new MeshFilterProxy(); p.CopyComponentValuesIntoProxy(f); return p; }).ToArray();
        Assert.False(meshProxies[0].Equals(meshProxies[1]));
        // Proxies without a mesh match; a proxy of another kind is simply not equal.
        Assert.True(new MeshFilterProxy().Equals(new MeshFilterProxy()));
        Assert.All(new ComponentProxy[] { new MeshFilterProxy(), new MeshRendererProxy(), new MeshColliderProxy() }, p => Assert.False(p.Equals(new RemoveBodyProxy())));
        // MeshRendererProxy compares only its two flags.
        var renderer = new GameObject().AddComponent<MeshRenderer>();
        var rendererProxy = new MeshRendererProxy();
        rendererProxy.CopyComponentValuesIntoProxy(renderer);
        renderer.enabled = false;
        var disabledProxy = new MeshRendererProxy();
        disabledProxy.CopyComponentValuesIntoProxy(renderer);
        Assert.True(rendererProxy.Equals(disabledProxy));
        // EnemyStateMachineProxy holds nothing: any two are equal.
        Assert.Equal(new EnemyStateMachineProxy(), new EnemyStateMachineProxy());
        AssertNoScriptErrors();
    }

    [Theory]
    [InlineData("BlockNPC-Sniper (3)", 10f, 3f, 0, 160f)]
    [InlineData("BlockNPC-Rifle", 40f, 0.5f, 3, 50f)]
    public void EnemyWeaponProxyWidensInaccuracyAndGivesSnipersTheSniperValues(string objectName, float damage, float fireRate, int burstShots, float range)
    {
        var weapon = new GameObject(objectName).AddComponent<EnemyWeapon>();
        // Both cases start from rifle-like values with an inaccuracy of -0.1 to 0.1 and 2 random
        // shots.
        var properties = new BaseEnemyWeapon.Properties { inaccuracy = new FloatRange(-0.1f, 0.1f), damage = 40, fireRate = 0.5f, burstShots = 3, randomShots = 2, range = 50 };
        ComponentProxy.SetFieldValue(weapon, "properties", properties);

        var proxy = new EnemyWeaponProxy();
        proxy.CopyComponentValuesIntoProxy(weapon);

        // The copy widens the inaccuracy from ±0.1 to ±0.9 for both cases.
        Assert.Equal(new FloatRange(-0.9f, 0.9f), proxy.properties.inaccuracy);
        Assert.Equal(damage, proxy.properties.damage);
        Assert.Equal(fireRate, proxy.properties.fireRate);
        Assert.Equal(burstShots, proxy.properties.burstShots);
        // The sniper case expects 0 burst shots and 0 random shots; the rifle case keeps 3 and 2.
        Assert.Equal(burstShots == 0 ? 0 : 2, proxy.properties.randomShots);
        Assert.Equal(range, proxy.properties.range);
        // Copying into the proxy leaves the component's own properties as they were.
        Assert.Equal(properties, ComponentProxy.GetFieldValue(weapon, "properties"));
    }

    [Fact]
    public void RemoveBodyProxyKeepsThePickupAsAReferenceThatResolvesBackThroughJson()
    {
        GameObject rifle = new GameObject("Rifle");
        var body = new GameObject("Corpse").AddComponent<RemoveBody>();
        body.GunPickup = rifle;
        var proxy = new RemoveBodyProxy();
        proxy.CopyComponentValuesIntoProxy(body);

        // Plain JSON without type hints is enough for a RemoveBodyProxy on its own.
        var read = JsonMapper.ToObject<RemoveBodyProxy>(JsonMapper.ToJson(proxy));
        var target = new GameObject("Corpse").AddComponent<RemoveBody>();
        read.PasteProxyValuesIntoComponent(target);

        // The pickup is held as an AssetReference that equals a fresh reference to the same
        // object, and pasting turns it back into that very GameObject.
        Assert.Equal(new AssetReference(rifle), read.GunPickup);
        Assert.Same(rifle, target.GunPickup);
    }

    [Fact]
    public void RigidbodyExtensionSetsAndMatchesTheFiveSettings()
    {
        var body = new GameObject().AddComponent<Rigidbody>();
        var other = new GameObject().AddComponent<Rigidbody>();
        // The five constructor values are written onto the body and read back below as an equal
        // proxy.
        body.Set(new RigidbodyProxy(5f, 0.3f, 1f, false, true));

        Assert.Equal(new RigidbodyProxy(5f, 0.3f, 1f, false, true), new RigidbodyProxy(body));
        Assert.False(body.Matches(other));
        other.Set(new RigidbodyProxy(body));
        Assert.True(body.Matches(other));
        // Matching against null gives false.
        Assert.False(body.Matches(null));
    }

    [Fact]
    public void IdentifyGivesTheTypeOfAnExactOrderedComponentListAndUnrecognizedOtherwise()
    {
        var identifier = new GameObjectIdentifier();
        // The corpse is recognized by its components, whatever its name.
        var corpse = new GameObject("Whatever", typeof(RemoveBody));
        string[] zombie = { "Transform", "NavMeshAgent", "BoxCollider", "Enemy", "EnemyStateMachine", "EnemyWeapon", "Stats", "AudioSource", "Rigidbody" };

        Assert.Equal(RecognizedType.Corpse, identifier.Identify(corpse));
        Assert.Equal(RecognizedType.PeasantZombie, identifier.Identify(Proxy("Zombie", zombie)));
        // The same nine names in reverse order are not recognized, so order matters as well as
        // content.
        Assert.Equal(RecognizedType.Unrecognized, identifier.Identify(zombie.Reverse().ToArray()));
        Assert.Equal(RecognizedType.Unrecognized, identifier.Identify(new[] { "Transform", "Light" }));
        // One extra component is enough to lose the Corpse match.
        corpse.AddComponent<BoxCollider>();
        Assert.Equal(RecognizedType.Unrecognized, identifier.Identify(corpse));
    }

    [Fact]
    public void PlaceInSceneInstantiatesTheNamedPrefabWithTheProxysValues()
    {
        Transform level = new GameObject("Level").transform;
        // The root object named Crate serves as the prefab for any saved object named Crate with a
        // numbered suffix.
        Pickup("Crate", 1, 8f);
        GameObject placed = Pickup("Crate (2)", 6, 2f);
        placed.transform.localPosition = new Vector3(4, 0, 0);
        // The proxy goes through JSON first, as a saved level would.
        var proxy = Saved(placed);

        Assert.True(proxy.PlaceInScene(level));
        Transform copy = level.GetChild(0);
        Assert.Equal("Crate (2)", copy.name);
        Assert.Equal(new Vector3(4, 0, 0), copy.localPosition);
        Assert.Equal(6, copy.GetComponent<WeaponPickup>().weaponNumber);
        Assert.Equal(8f, copy.GetComponent<Rigidbody>().mass); // marked to keep the prefab's values
        AssertNoScriptErrors();
    }

    [Fact]
    public void PlaceInSceneLeavesAMarkerWhenThePrefabIsMissingOrDiffers()
    {
        Transform level = new GameObject("Level").transform;
        Pickup("Crate", 1, 8f);
        // No root object is named Barrel, so placing fails and leaves a marker named in the first
        // expected string.
        var missing = new GameObjectProxy(Pickup("Barrel (1)", 6, 2f));
        // The extra MeshCollider gives a component list that does not fit the Crate prefab, so
        // pasting fails and leaves the second marker.
        var differs = new GameObjectProxy(Pickup("Crate (3)", 6, 2f, typeof(MeshCollider)));

        Assert.False(missing.PlaceInScene(level));
        Assert.False(differs.PlaceInScene(level));
        // Markers are added as children of the level in the order the placements were tried.
        Assert.Equal(new[] { "Missing prefab 'Barrel': no loaded root object has that name", "Could not paste settings from 'Crate (3)' into 'Crate'" },
            level.Cast<Transform>().Select(t => t.name));
    }

    [Fact]
    public void PlaceInSceneConvertsAProxyFromTheOlderEngineNavMeshAgent()
    {
        Transform level = new GameObject("Level").transform;
        // This root object is the prefab for Walker (1).
        new GameObject("Walker", typeof(NavMeshAgent), typeof(WeaponPickup));
        var walker = new GameObject("Walker (1)", typeof(NavMeshAgent), typeof(WeaponPickup));
        walker.GetComponent<WeaponPickup>().weaponNumber = 3;
        // The stored component type name is rewritten from AI.NavMeshAgent to plain NavMeshAgent,
        // as an older engine would write it.
        var proxy = Saved(walker, json => json.Replace("\"AI.NavMeshAgent\"", "\"NavMeshAgent\""));

        // The rewritten name reads back unchanged; placement must still work with it.
        Assert.Equal("NavMeshAgent", proxy.components[1].name);
        Assert.True(proxy.PlaceInScene(level));
        Assert.Equal("Walker (1)", level.GetChild(0).name);
        Assert.Equal(3, level.GetChild(0).GetComponent<WeaponPickup>().weaponNumber);
    }

    [Fact]
    public void AssetReferencesComeFromEveryLevelThenTheTitleThenThePrefabs()
    {
        // Builds a corpse snapshot whose only asset reference is the given gun.
        Func<string, GameObject, GameObjectProxy> corpse = (name, gun) =>
        {
            var body = new GameObject(name).AddComponent<RemoveBody>();
            body.GunPickup = gun;
            return new GameObjectProxy(body.gameObject);
        };
        GameObject rifle = new GameObject("Rifle"), shotgun = new GameObject("Shotgun");
        var game = new GameProxy
        {
            levels = new[]
            {
                new LevelProxy { gameObjects = new[] { corpse("A", shotgun) } },
                new LevelProxy { gameObjects = new[] { new GameObjectProxy(new GameObject("Tree")), corpse("B", rifle) } },
            },
            title = new AssetReference(new GameObject("Title")),
            prefabs = new GameObjectProxyGroup { gameObjects = new[] { corpse("C", shotgun) } },
        };

        // One corpse yields one reference, to its gun.
        Assert.Equal(new[] { new AssetReference(shotgun) }, game.levels[0].gameObjects[0].GetAllAssetReferences());
        // Order is level by level, then the title, then the prefabs; the Tree gives nothing and
        // Shotgun is listed twice, so duplicates are kept.
        Assert.Equal(new[] { "Shotgun", "Rifle", "Title", "Shotgun" }, game.GetAllAssetReferences().Select(a => a.name));
    }
}
