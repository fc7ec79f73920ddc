using UnityEngine;

public class MillSpawnerScript : MonoBehaviour
{
    public GameObject SpawnObject;
    public GameObject SpawnRef;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void OnEnable()
    {
        // Spawns only the first time. Later enables reuse the existing object and only parent it
        // to this spawner again.
        if (SpawnObject == null)
            SpawnObject = Instantiate(SpawnRef, transform.position, Quaternion.identity);
        SpawnObject.transform.parent = transform;
    }
}
