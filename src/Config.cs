/*
 * Builds lookup tables at startup from one relation config asset: prefabs grouped by entity type,
 * the list of types that have prefabs, and relations keyed by their source type. Graph, Planet and
 * Region read these through the static Instance, so this Awake has to run before theirs.
 */
using System.Collections.Generic;
using UnityEngine;

public enum EntityType
{
    carnivore,
    herbivore,
    plant,
    cloud,
    water,
    sunlight
}

public class Config : MonoBehaviour
{
    public static Config Instance;

    [SerializeField] private EntityRelationConfigScriptableObject config = null;


    public List<EntityType> entityTypes;
    public Dictionary<EntityType, List<Entity>> entityPrefabs;
    public Dictionary<EntityType, List<RelationScriptableObject>> entityRelations;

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

        entityPrefabs = new Dictionary<EntityType, List<Entity>>();
        foreach (EntitytScriptableObject entity in config.entities)
        {
            if (!entityPrefabs.ContainsKey(entity.type))
                entityPrefabs.Add(entity.type, new List<Entity>());

            // Several prefabs may share a type, and Region.Spawn picks one of them at random.
            entityPrefabs[entity.type].Add(Resources.Load<Entity>("Prefabs/" + entity.prefabName));
        }

        entityTypes = new List<EntityType>(entityPrefabs.Keys);
        entityRelations = new Dictionary<EntityType, List<RelationScriptableObject>>();
        foreach (EntityType entityType in entityTypes)
        {
            entityRelations.Add(entityType, new List<RelationScriptableObject>());
        }
        foreach (RelationScriptableObject relation in config.relations)
        {
            // Relations naming a type with no prefab are skipped, so every kept relation can index
            // entityRelations and each region's entity table.
            if (!entityTypes.Contains(relation.type) || !entityTypes.Contains(relation.typeEffected))
                continue;

            entityRelations[relation.type].Add(relation);
        }
    }
}
