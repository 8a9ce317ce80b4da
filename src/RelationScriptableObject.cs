/*
 * When type's percentage share of a region is over or under threshold, typeEffected grows or
 * shrinks by effectQuantity percent of its count, at least one.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/RelationScriptabeObject", order = 1)]
public class RelationScriptableObject : ScriptableObject
{
    public EntityType type;
    public bool over;
    [Range(0f, 100f)] public int threshold;

    public bool increase;
    public EntityType typeEffected;
    [Range(0f, 100f)] public int effectQuantity;
}
