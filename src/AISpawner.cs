/*
 * Spawns a fixed number of human and seagull prefabs at random points inside a box when the object
 * wakes, and parents each spawned object to this object's transform. Each axis is sampled on its
 * own between the matching min and max corner values.
 */
using System;
using UnityEngine;

public class AISpawner : MonoBehaviour
{
	private Transform myTransform;

	public int peopleAmount;

	public int seagullAmount;

	public Vector3 spawnAreaMin;

	public Vector3 spawnAreaMax;

	private GameObject humanObj;

	private GameObject seagullObj;

	private void Awake()
	{
		this.myTransform = base.transform;
		this.humanObj = Resources.Load("Prefabs/AI/human1") as GameObject;
		this.seagullObj = Resources.Load("Prefabs/AI/seagull1") as GameObject;
		for (int i = 0; i < this.peopleAmount; i++)
		{
			// Example: min (0,0,0) and max (10,0,5) give x in 0 to 10, y always 0 and z in 0 to 5.
			Vector3 humanPos = new Vector3(UnityEngine.Random.Range(this.spawnAreaMin.x, this.spawnAreaMax.x), UnityEngine.Random.Range(this.spawnAreaMin.y, this.spawnAreaMax.y), UnityEngine.Random.Range(this.spawnAreaMin.z, this.spawnAreaMax.z));
			GameObject human = UnityEngine.Object.Instantiate(this.humanObj, humanPos, Quaternion.identity) as GameObject;
			human.transform.parent = this.myTransform;
		}
		for (int j = 0; j < this.seagullAmount; j++)
		{
			Vector3 seagullPos = new Vector3(UnityEngine.Random.Range(this.spawnAreaMin.x, this.spawnAreaMax.x), UnityEngine.Random.Range(this.spawnAreaMin.y, this.spawnAreaMax.y), UnityEngine.Random.Range(this.spawnAreaMin.z, this.spawnAreaMax.z));
			GameObject seagull = UnityEngine.Object.Instantiate(this.seagullObj, seagullPos, Quaternion.identity) as GameObject;
			seagull.transform.parent = this.myTransform;
		}
	}
}
