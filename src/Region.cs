/*
 * Models one triangle of the planet surface and the entities spawned on it. CheckRelations
 * compares each type's share of the region against the configured relations, totals the resulting
 * changes per type, then applies them through Spawn. Seeding and player input use Spawn as well.
 * Every creation or removal also updates Graph, so global counts move with entitiesCount.
 */
using System.Collections.Generic;
using UnityEngine;

public class Region
{

    /// <summary>
    /// Cap on entities of all types combined in one region. Spawning stops at this count, but
    /// removal is unaffected.
    /// </summary>
    private static int MAX_ENTITIES = 15;

    private int id;
    private Config config;

    private Vector3[] vertices;
    private List<Region> adjacentRegions;
    private Dictionary<EntityType, List<Entity>> entities;
    private int entitiesCount;

    private Quaternion normalRotation;
    public Quaternion NormalRotation { get => normalRotation; }

    public Region(int id, Vector3[] vertices)
    {
        this.id = id;
        config = Config.Instance;
        this.vertices = vertices;
        // Forward runs along the first edge. The up hint is v0 minus the cross product of edges
        // v2-v0 and v1-v0, which LookRotation projects perpendicular to forward.
        normalRotation = Quaternion.LookRotation(vertices[1] - vertices[0],
            vertices[0] - Vector3.Cross(vertices[2] - vertices[0], vertices[1] - vertices[0]));

        entities = new Dictionary<EntityType, List<Entity>>();
        foreach (EntityType entityType in Config.Instance.entityPrefabs.Keys)
        {
            entities.Add(entityType, new List<Entity>());
        }
    }

    public void CheckRelations()
    {
        if (entitiesCount < 0)
            Debug.LogError("Entity dictionary and count are out of sync.");

        Dictionary<EntityType, int> spawningEntities = new Dictionary<EntityType, int>();
        foreach (EntityType entityType in entities.Keys)
        {
            spawningEntities.Add(entityType, 0);
        }

        foreach (var entity in entities)
        {
            foreach (RelationScriptableObject relation in config.entityRelations[entity.Key])
            {
                // The type's share of the region as a whole percent: 5 plants of 15 entities gives
                // 33.
                int percentage = entitiesCount == 0 ? 0 : (int)((float)entity.Value.Count / entitiesCount * 100);
                if ((relation.over && percentage > relation.threshold) || (!relation.over && percentage < relation.threshold))
                {
                    int factor = relation.increase ? 1 : -1;
                    // The change is effectQuantity percent of the affected type's current count,
                    // in integer arithmetic: 4 herbivores at 50 gives 2. A result of 0 is raised
                    // to 1, so a triggered relation always moves at least one entity.
                    int spawnAmount = Mathf.FloorToInt(entities[relation.typeEffected].Count * relation.effectQuantity / 100);
                    spawningEntities[relation.typeEffected] += ((spawnAmount == 0) ? 1 : spawnAmount) * factor;
                }
            }
        }

        // Changes are summed per type before spawning, so opposing relations cancel and the counts
        // read above stay fixed during the pass.
        foreach (var spawnEntity in spawningEntities)
        {
            Spawn(spawnEntity.Key, spawnEntity.Value);
        }
    }

    public Vector3 GetCenterPosition()
    {
        // Takes the point halfway along the first edge and shifts it a quarter of the way along
        // the second: v0 (0,0,0), v1 (4,0,0), v2 (0,4,0) give (2,1,0).
        return vertices[0] + (vertices[1] - vertices[0]) / 2 + (vertices[2] - vertices[0]) / 4;
    }

    public List<Region> GetAdjacentRegions()
    {
        if (adjacentRegions == null)
        {
            Debug.LogError("Adjacent Regions were not initialized. Please Initiate them before using");
        }
        return adjacentRegions;
    }

    /// <summary>
    /// Search for the regions that has 2 elements in common in its vertices with this region and store them in adjacentRegions
    /// </summary>
    /// <param name="searchInRegions">List of Regions</param>
    public void InitiateAdjacentRegions(List<Region> searchInRegions)
    {
        adjacentRegions = new List<Region>();
        foreach (Region region in searchInRegions)
        {
            int sameElements = 0;
            foreach (Vector3 vertice1 in vertices)
            {
                foreach (Vector3 vertice2 in region.vertices)
                {
                    // Vector3.Equals compares components exactly, so shared corners must have
                    // identical world positions.
                    if (vertice1.Equals(vertice2))
                        sameElements++;
                }
            }
            // A region matches itself on all three corners, and neighbours sharing only a corner
            // match once, so only edge neighbours are kept.
            if (sameElements == 2)
                adjacentRegions.Add(region);
        }
    }

    public void Spawn(EntityType entityType, int amount)
    {
        if (!entities.ContainsKey(entityType))
            return;
        bool spawning = amount > 0;

        // Positive amounts create entities while the region is under MAX_ENTITIES. Negative
        // amounts remove random instances while any remain. Zero does nothing.
        for (int i = 0; i < Mathf.Abs(amount); i++)
        {
            if (spawning)
            {
                List<Entity> entityPrefabs = config.entityPrefabs[entityType];
                if (entitiesCount < MAX_ENTITIES)
                    CreateEntity(entityPrefabs[Random.Range(0, entityPrefabs.Count)]);
            }
            else
            {
                List<Entity> entityInstances = entities[entityType];
                if (entityInstances.Count > 0)
                    RemoveEntity(entityInstances[Random.Range(0, entityInstances.Count)]);
            }
        }
    }

    private void CreateEntity(Entity entity)
    {
        Vector3 pos = GetRandomPointInTriangle(vertices[0], vertices[1], vertices[2]);
        entities[entity.entitySO.type].Add(GameObject.Instantiate(entity, pos, normalRotation));
        Graph.Instance.CountEntity(entity.entitySO.type, 1);
        entitiesCount++;
    }

    private void RemoveEntity(Entity entity)
    {
        entities[entity.entitySO.type].Remove(entity);
        GameObject.Destroy(entity.gameObject);
        Graph.Instance.CountEntity(entity.entitySO.type, -1);
        entitiesCount--;
    }


    private Vector3 GetRandomPointInTriangle(Vector3 a, Vector3 b, Vector3 c)
    {
        float f1 = Random.Range(0f, 1f);
        float f2 = Random.Range(0f, 1f);
        float f3 = Random.Range(0f, 1f);
        Vector3 v1 = (b - a) * f1;
        Vector3 v2 = (c - a) * f2;
        // Picks a point on the segment between a point on edge ab and a point on edge ac. Both lie
        // in the triangle, so the result does too.
        return (v1 - v2) * f3 + v2 + a;
    }


    /* Highlighting */

    public void DrawTriangle(LineRenderer lineRenderer)
    {
        // Repeating the first corner closes the outline.
        lineRenderer.SetPositions(new Vector3[] { vertices[0], vertices[1], vertices[2], vertices[0] });
    }

    public void PrintEntity()
    {
        foreach (EntityType entityType in entities.Keys)
        {
            Debug.Log(entityType.ToString() + entities[entityType].Count);
        }
    }

}
