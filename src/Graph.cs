/*
 * Tracks how many entities of each type exist across all regions and shows each type's share of
 * the total on a slider. Region calls CountEntity whenever it creates or removes an entity, and
 * every call refreshes all six sliders.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Graph : MonoBehaviour
{
    public static Graph Instance;

    public Slider carnivoreSlider;
    public Slider herbivoreSlider;
    public Slider plantSlider;
    public Slider cloudSlider;
    public Slider waterSlider;
    public Slider sunlightSlider;

    /// <summary>
    /// Values are floats, so the division in UpdateSliders gives fractional shares instead of
    /// integer division.
    /// </summary>
    private Dictionary<EntityType, float> entityCounts;
    private int entityCount;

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
        entityCounts = new Dictionary<EntityType, float>();
        // Only types with prefabs get a key. GetValueOrDefault in UpdateSliders reports zero for
        // the others.
        foreach (EntityType entityType in Config.Instance.entityTypes)
        {
            entityCounts.Add(entityType, 0);
        }
    }

    public void CountEntity(EntityType entityType, int count)
    {
        entityCounts[entityType] +=  count;
        entityCount += count;
        UpdateSliders();
    }

    private void UpdateSliders()
    {
        // Each slider shows a percentage: for example, 3 plants out of 12 entities gives 25.
        carnivoreSlider.value = entityCounts.GetValueOrDefault(EntityType.carnivore) / entityCount * 100;
        herbivoreSlider.value = entityCounts.GetValueOrDefault(EntityType.herbivore) / entityCount * 100;
        plantSlider.value = entityCounts.GetValueOrDefault(EntityType.plant) / entityCount * 100;
        cloudSlider.value = entityCounts.GetValueOrDefault(EntityType.cloud) / entityCount * 100;
        waterSlider.value = entityCounts.GetValueOrDefault(EntityType.water) / entityCount * 100;
        sunlightSlider.value = entityCounts.GetValueOrDefault(EntityType.sunlight) / entityCount * 100;
    }
}
