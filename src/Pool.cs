/*
 * Fixed-size pool of inactive clones of one prefab. CreatePool must run before GetObject, which
 * activates and hands out the first inactive clone.
 */
using UnityEngine;

public class Pool : MonoBehaviour 
{
	GameObject[] ObjectPool;
	GameObject ObjectToPool;
	
	public void CreatePool(GameObject ObjectToPool, int numberOfObjects)
	{
		ObjectPool = new GameObject[numberOfObjects];
		this.ObjectToPool = ObjectToPool;
		for (int i = 0; i < ObjectPool.Length; i++)
		{
			ObjectPool[i] = Instantiate(ObjectToPool);
			ObjectPool[i].SetActive(false);
		}
	}

	public GameObject GetObject()
	{
		for (int i = 0; i < ObjectPool.Length; i++)
		{
			if (ObjectPool [i] != null) {
				if (!ObjectPool [i].activeSelf) {
					ObjectPool [i].SetActive (true);
					return ObjectPool [i];
				}
			} else {
				// A destroyed slot is refilled with a fresh inactive clone, but that clone is not
				// returned in this pass.
				ObjectPool[i] = Instantiate(ObjectToPool);
				ObjectPool[i].SetActive(false);
			}
			
		}
		// Reached when no inactive clone is found; the pool never grows past numberOfObjects.
		return null;
	}
}
