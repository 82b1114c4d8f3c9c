/*
 * At start, attaches one randomly chosen food prefab to attachTransform, using that entry's local
 * position and rotation offsets.
 */
using UnityEngine;

[System.Serializable]
public class FoodAttachData
{
    public Transform foodPrefab;
    public Vector3 positionOffset;
    public Vector3 rotationOffset;
}

public class FatGuyFoodSpawner : MonoBehaviour {

    public Transform attachTransform;
    public FoodAttachData[] food;
    
	void Start () 
    {
        // Integer Random.Range excludes food.Length, so any index it returns is valid for a
        // non-empty array.
        int foodIndex = Random.Range(0, food.Length);
        
        Transform spawnedFood = (Transform)Instantiate  (food[foodIndex].foodPrefab);
        // Parenting comes first so the offsets below are local to attachTransform.
        spawnedFood.parent = attachTransform;
        spawnedFood.localPosition = food[foodIndex].positionOffset;
        spawnedFood.localRotation = Quaternion.Euler(food[foodIndex].rotationOffset);
	}
}
