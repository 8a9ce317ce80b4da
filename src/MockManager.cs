/*
 * Activates every game object in the serialized reveals list each time Show is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MockManager : MonoBehaviour
{
    [SerializeField] private List<GameObject> reveals = null;

    public void Show()
    {
        foreach (GameObject reveal in reveals)
        {
            reveal.SetActive(true);
        }
    }
}
