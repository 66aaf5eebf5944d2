/*
 * Picks the one platform manager prefab whose ShouldBeActive returns true, spawns it under this
 * object and calls Initialise on the copy. If a PlatformManager already exists in the scene, the
 * loader destroys its own object and spawns nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlatformLoader : MonoBehaviour
{
    [SerializeField] private List<GameObject> platforms = new List<GameObject>();

    private void Awake()
    {
        var platformManager = FindAnyObjectByType(typeof(PlatformManager));

        if(platformManager != null)
        {
            Debug.Log("A platform manager is already loaded");
            Destroy(gameObject);
            return;
        }

        GameObject loadedPlatform = null;

		// Exactly one prefab may report active: a second active one throws naming both prefabs,
		// and none at all throws after the loop.
		foreach (GameObject checkedPlatform in platforms)
        {
            if(checkedPlatform.GetComponent<PlatformManager>().ShouldBeActive())
            {
                if(loadedPlatform == null)
                {
                    loadedPlatform = checkedPlatform;
                }
                else
                {
                    throw new System.Exception("More than one PlatformManagers are attempting to load " + loadedPlatform.name + " " + checkedPlatform.name);
                }
            }
        }

        if(loadedPlatform == null)
        {
            throw new System.Exception("No Platformmanager loaded");
        }

        Debug.Log("Loaded platform: " + loadedPlatform.gameObject.name);

        // The copy is parented under this loader, and Initialise is called on the spawned
        // instance, not on the prefab.
        GameObject spawnedObject = Instantiate(loadedPlatform, this.transform);
        spawnedObject.GetComponent<PlatformManager>().Initialise();
    }

    /// <summary>
    /// Editor check that logs an error for each listed prefab lacking a PlatformManager, since
    /// Awake calls ShouldBeActive on that component for every entry.
    /// </summary>
    void OnValidate()
    {
        foreach(GameObject platform in platforms)
        {
            PlatformManager manager;
            if(!platform.TryGetComponent(out manager))
            {
                Debug.LogError(platform.name + " DOES NOT HAVE A PLATFORM MANAGER SCRIPT");
            }
        }

    }
}
