/*
 * Component on spawned prefabs that links an instance to its entity data asset.
 */
using UnityEngine;

public class Entity : MonoBehaviour
{
    public EntitytScriptableObject entitySO;
}
