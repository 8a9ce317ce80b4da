/*
 * Asset holding the entity definitions and relations that Config loads when the game starts.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/EntityRelationConfigScriptableObject", order = 1)]
public class EntityRelationConfigScriptableObject : ScriptableObject
{
    public EntitytScriptableObject[] entities;
    public RelationScriptableObject[] relations;
}
