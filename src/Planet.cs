/*
 * Turns every triangle of the collider mesh into a Region in world space, links each region to
 * those sharing an edge, and seeds them with random entities at start. Player maps raycast
 * triangle indices straight into Regions, and CalculateRegions advances the relation simulation
 * across all regions at once.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshCollider))]
public class Planet : MonoBehaviour
{
    public static Planet Instance;

    private MeshCollider meshCollider;
    private List<Region> regions;
    public List<Region> Regions { get => regions; }

    private Region selectedRegion;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        
        meshCollider = GetComponent<MeshCollider>();
        regions = new List<Region>();

        Mesh mesh = meshCollider.sharedMesh;
        int[] triangles = mesh.triangles;
        Vector3[] vertices = mesh.vertices;
        // Region index i / 3 equals the mesh triangle index that RaycastHit.triangleIndex reports,
        // so this order must stay aligned.
        for (int i = 0; i < triangles.Length; i += 3)
        {
            regions.Add(new Region(i / 3, new Vector3[] {
                transform.TransformPoint(vertices[triangles[i]]),
                transform.TransformPoint(vertices[triangles[i + 1]]),
                transform.TransformPoint(vertices[triangles[i + 2]])
            }));
        }

        // Adjacency is built only after all regions exist, because each region searches the full
        // list.
        foreach (Region region in regions)
        {
            region.InitiateAdjacentRegions(regions);
        }
    }

    void Start()
    {
        // Each region gets three spawn calls, each with a type drawn at random from the types that
        // have prefabs.
        PopulateWorld(3);
    }

    private void PopulateWorld(int entitiesPerRegion)
    {
        List<EntityType> entities = new List<EntityType>(Config.Instance.entityPrefabs.Keys);

        foreach (Region region in regions)
        {
            for (int i = 0; i < entitiesPerRegion; i++)
            {
                region.Spawn(entities[Random.Range(0, entities.Count)], 1);
            }
        }
    }

    public void CalculateRegions()
    {
        foreach(Region region in regions)
        {
            region.CheckRelations();
        }
    }
}
