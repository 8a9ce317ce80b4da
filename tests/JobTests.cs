/*
 * Drives the example scene through GameScene's typed commands and checks each job of the game,
 * reading a region's contents from what PrintEntity writes to the console. Every test starts with
 * Load, which reseeds Random, registers the prefabs and scene from Data.json and runs one frame so
 * the scene is built and its behaviours have run Awake, Start and Update. Engine, input, console
 * and scene state are all static, which is why the assembly attribute turns off parallel test
 * runs. Reload trims the live scene's asset and builds the scene again, and the next Load re-reads
 * Data.json.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job of the game through the example's scene and commands, then the rules that they rest on.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Read through Planet.Instance on each use, so after a scene load it gives the new planet's
    /// regions.
    /// </summary>
    private static List<Region> Regions => Planet.Instance.Regions;

    private static void Load()
    {
        // A fixed seed makes any counts drawn from UnityEngine.Random repeat from run to run.
        Random.InitState(7);
        GameScene.Register();
        SceneManager.LoadScene(GameScene.Name);
        // Nothing is built until this frame, because a scene load only takes effect at the start
        // of the next frame.
        Engine.Frame();
    }

    /// <summary>
    /// Loads the scene again from the data asset with only the entities and relations kept.
    /// </summary>
    private static void Reload(System.Func<EntitytScriptableObject, bool> keepEntity, System.Func<RelationScriptableObject, bool> keepRelation)
    {
        // Build gave Config the same asset object that the scene's build closure holds, so
        // trimming its arrays here changes what the next load builds.
        EntityRelationConfigScriptableObject asset = (EntityRelationConfigScriptableObject)typeof(Config)
            .GetField("config", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Config.Instance);
        asset.entities = asset.entities.Where(keepEntity).ToArray();
        asset.relations = asset.relations.Where(keepRelation).ToArray();
        SceneManager.LoadScene(GameScene.Name);
        Engine.Frame();
    }

    private static string Log(System.Action action)
    {
        StringWriter log = new StringWriter();
        // Output stays redirected to this writer after the call and goes to a new one at the next
        // Log.
        System.Console.SetOut(log);
        action();
        return log.ToString();
    }

    /// <summary>
    /// A region's count of each kind, as key E logs it.
    /// </summary>
    private static Dictionary<string, int> Counts(Region region) => Regex.Matches(Log(region.PrintEntity), @"([a-z]+)(\d+)")
        .ToDictionary(m => m.Groups[1].Value, m => int.Parse(m.Groups[2].Value));

    /// <summary>
    /// Sums each kind over all regions in enum order, counting 0 where a region's log has no line
    /// for that kind.
    /// </summary>
    private static int[] WorldCounts() => System.Enum.GetNames<EntityType>()
        .Select(kind => Regions.Sum(region => Counts(region).GetValueOrDefault(kind))).ToArray();

    private static void MouseOver(int region)
    {
        // The region's centre is projected to screen pixels and truncated; the mouse command also
        // runs one frame so the game sees it.
        Vector3 point = Camera.main.WorldToScreenPoint(Regions[region].GetCenterPosition());
        GameScene.Run($"mouse {(int)point.x} {(int)point.y}");
    }

    /// <summary>
    /// Fills region 0 with the given counts (carnivore first) alone and runs one step on it.
    /// </summary>
    private static int[] Step(params int[] counts)
    {
        // For each of the six kinds, -15 first empties region 0 of that kind (spawning stops at 15
        // and never goes below 0), and then the wanted count is added.
        for (int kind = 0; kind < 6; kind++)
        {
            Regions[0].Spawn((EntityType)kind, -15);
            Regions[0].Spawn((EntityType)kind, counts[kind]);
        }
        // The step runs directly, with no frame, so nothing else changes the counts before they
        // are read in logged order.
        Regions[0].CheckRelations();
        return Counts(Regions[0]).Values.ToArray();
    }

    [Fact]
    public void ConfigLoadsTheAssetAndDropsRelationsOfKindsWithoutPrefab()
    {
        Load();
        Assert.Equal(6, Config.Instance.entityTypes.Count);
        Assert.Equal(new[] { "Deer", "Rabbit" }, Config.Instance.entityPrefabs[EntityType.herbivore].Select(e => e.entitySO.prefabName));
        // Eight relations are left once those involving kinds without a prefab are dropped.
        Assert.Equal(8, Config.Instance.entityRelations.Values.Sum(relations => relations.Count));

        RelationScriptableObject kept = new RelationScriptableObject { type = EntityType.plant, typeEffected = EntityType.plant };
        Config config = new GameObject("Config").AddComponent<Config>();
        GameScene.SetField(config, "config", new EntityRelationConfigScriptableObject
        {
            entities = new[] { Config.Instance.entityPrefabs[EntityType.plant][0].entitySO },
            relations = new[] { kept, new RelationScriptableObject { type = EntityType.plant, typeEffected = EntityType.cloud },
                new RelationScriptableObject { type = EntityType.water, typeEffected = EntityType.plant } }
        });
        // This frame runs the second Config's Awake, which keeps plant to plant only: cloud and
        // water have no entity in its asset.
        Engine.Frame();
        Assert.Equal(new[] { kept }, config.entityRelations.Values.SelectMany(relations => relations));
    }

    [Fact]
    public void RegionsAreTrianglesWithEdgeNeighbours()
    {
        Load();
        Assert.Equal(8, Regions.Count);
        Assert.All(Regions, region => Assert.Equal(3, region.GetAdjacentRegions().Count));
        // In the octahedron, triangle 0 (0,1,2) shares edge 0-2 with triangle 1, edge 0-1 with
        // triangle 3 (0,4,1) and edge 1-2 with triangle 4 (5,2,1).
        Assert.Equal(new[] { 1, 3, 4 }, Regions[0].GetAdjacentRegions().Select(region => Regions.IndexOf(region)));
    }

    [Fact]
    public void RegionsStartWithThreeAndSpawningStopsAtFifteen()
    {
        Load();
        Assert.All(Regions, region => Assert.Equal(3, Counts(region).Values.Sum()));
        Regions[0].Spawn(EntityType.plant, 20);
        Assert.Equal(15, Counts(Regions[0]).Values.Sum());
        Regions[1].Spawn(EntityType.cloud, -16);
        // Removing 16 clouds leaves 0, not a negative count.
        Assert.Equal(0, Counts(Regions[1])["cloud"]);
    }

    [Fact]
    public void StepComesFromOneSnapshotAndChangesAtLeastOne()
    {
        Load();
        // Plant over 20 adds a herbivore, water under 20 a cloud (at least one each); water and
        // sunlight over 10 add half the snapshot's 4 plants each.
        Assert.Equal(new[] { 0, 1, 8, 1, 1, 1 }, Step(0, 0, 4, 0, 1, 1));
        // Herbivore over 30 takes half the 2 plants, over 20 adds a carnivore.
        Assert.Equal(new[] { 1, 3, 1, 1, 0, 0 }, Step(0, 2, 2, 0, 0, 0));
        // Shares right at a threshold (herbivore 30, water 20) are neither over nor under it.
        Assert.Equal(new[] { 1, 4, 7, 0, 2, 0 }, Step(0, 3, 5, 0, 2, 0));
        // A kind that no relation starts from changes nothing.
        Reload(entity => true, relation => relation.type != EntityType.carnivore);
        Assert.Equal(new[] { 1, 0, 0, 1, 0, 0 }, Step(1, 0, 0, 0, 0, 0));
    }

    [Fact]
    public void SlidersShowEachKindsShare()
    {
        Load();
        GameScene.Run("give 0");
        int[] counts = WorldCounts();
        // Each slider shows its kind's percentage of all entities; give 0 adds a carnivore and
        // runs the frame that refreshes the sliders.
        Assert.Equal(counts.Select(count => (float)count / counts.Sum() * 100), GameScene.Sliders.Select(slider => slider.value));
        // A kind with no entity in the asset shows 0.
        Reload(entity => entity.type != EntityType.sunlight, relation => true);
        counts = WorldCounts();
        Assert.Equal(counts.Select(count => (float)count / counts.Sum() * 100), GameScene.Sliders.Select(slider => slider.value));
    }

    [Fact]
    public void ClickOnHighlightedNeighbourStepsAndMoves()
    {
        Load();
        // 600 frames of 0.02 s is 12 s, enough for the player to settle on region 0's centre.
        GameScene.Run("wait 600");
        Assert.Equal(Regions[0].GetCenterPosition(), GameScene.Player.transform.position);
        MouseOver(2);
        // Region 2 is not next to region 0 (its neighbours are 1, 3 and 4), so it gets no
        // highlight and the click changes no count.
        Assert.False(GameScene.Highlight.enabled);
        int[] before = WorldCounts();
        GameScene.Run("click");
        Assert.Equal(before, WorldCounts());
        MouseOver(1);
        Assert.True(GameScene.Highlight.enabled);
        // The highlight's first corner is vertex 0 of triangle 1, at radius 2.
        Assert.Equal(new Vector3(0, 2, 0), GameScene.Highlight.GetPosition(0));
        GameScene.Run("click");
        GameScene.Run("wait 600");
        Assert.NotEqual(before, WorldCounts());
        Assert.Equal(Regions[1].GetCenterPosition(), GameScene.Player.transform.position);
        Assert.Equal(Regions[1].NormalRotation, GameScene.Player.transform.rotation);
    }

    [Fact]
    public void KeyELogsTheRegionUnderTheMouse()
    {
        Load();
        GameScene.Run("wait 600");
        MouseOver(2);
        string counts = Log(Regions[2].PrintEntity);
        // One line per kind, in enum order, as name and count.
        Assert.Matches("^carnivore\\d+\nherbivore\\d+\nplant\\d+\ncloud\\d+\nwater\\d+\nsunlight\\d+\n$", counts);
        Assert.Equal(counts, Log(() => GameScene.Run("key E")));
    }

    [Fact]
    public void ButtonsGiveAndTakeInThePlayersRegion()
    {
        Load();
        int plants = Counts(Regions[0])["plant"];
        GameScene.Run("give 2");
        Assert.Equal(plants + 1, Counts(Regions[0])["plant"]);
        GameScene.Run("take 2");
        Assert.Equal(plants, Counts(Regions[0])["plant"]);
        // A kind with no entity in the asset can be neither given nor taken.
        Reload(entity => entity.type != EntityType.sunlight, relation => true);
        GameScene.Run("give 5");
        GameScene.Run("take 5");
        Assert.Equal(3, Counts(Regions[0]).Values.Sum());
    }

    [Fact]
    public void CameraTurnsToPlayerThenOrbitsAndZooms()
    {
        Load();
        Transform camera = Camera.main.transform;
        GameScene.Run("wait 600");
        Vector3 settled = camera.position;
        Vector3 offset = settled - GameScene.Player.transform.position;
        Assert.True(settled.y > 4 && System.Math.Abs(offset.x) < 0.2 && System.Math.Abs(offset.z) < 0.2);
        GameScene.Run("drag 5 0");
        Vector3 moved = camera.position;
        GameScene.Run("wait 10");
        // Drag input lasts one frame, so the camera stays put over the next ten.
        Assert.Equal(moved, camera.position);
        Assert.NotEqual(settled, moved);
        // Orbiting keeps the camera's distance of 5 from the planet at the origin, where it
        // started at (0, 0, -5).
        Assert.Equal(25, moved.x * moved.x + moved.y * moved.y + moved.z * moved.z, 2);
        GameScene.Run("scroll 1");
        // One scroll step takes the field of view from 60 to 40.
        Assert.Equal(40, Camera.main.fieldOfView);
        Assert.Equal(7, camera.GetComponent<CameraControl>().rotateSpeed);
    }

    [Fact]
    public void SpinsTenDegreesASecond()
    {
        Load();
        // Load's frame plus 49 more make 50 updates of 0.02 s, which is one second, so the
        // expected angle is 10 degrees.
        GameScene.Run("wait 49");
        Vector3 right = GameScene.Spinner.right;
        Assert.Equal(10, System.Math.Atan2(-right.z, right.x) * 180 / System.Math.PI, 3);
    }

    [Fact]
    public void ShowRevealsTheSliders()
    {
        Load();
        // Build deactivates every slider, so none are shown before the show command.
        Assert.DoesNotContain(GameScene.Sliders, slider => slider.gameObject.activeSelf);
        GameScene.Run("show");
        Assert.All(GameScene.Sliders, slider => Assert.True(slider.gameObject.activeSelf));
    }

    [Fact]
    public void SceneLoadBuildsAFreshSceneAndAnUnknownNameChangesNothing()
    {
        Load();
        Planet planet = Planet.Instance;
        // An unknown name logs an error through Debug.LogError and leaves the current scene in
        // place.
        Assert.StartsWith("Error", Log(() => GameScene.Run("scene Nowhere")));
        Assert.Same(planet, Planet.Instance);
        GameScene.Run("scene " + GameScene.Name);
        // The old planet was destroyed by the load, so it now compares equal to null.
        Assert.True(planet == null && Planet.Instance != null);
        Assert.All(Regions, region => Assert.Equal(3, Counts(region).Values.Sum()));
    }
}
