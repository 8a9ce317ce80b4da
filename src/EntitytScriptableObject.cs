/*
 * Asset describing one entity kind: its prefab name under Resources/Prefabs and its type.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/EntityScriptabeObject", order = 1)]
public class EntitytScriptableObject : ScriptableObject
{
    public string prefabName;
    public string displayName;
    public int uid;
    public EntityType type;
}
