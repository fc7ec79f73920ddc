/*
 * Spawns a child object at its position each time it is enabled, destroying the previous one
 * first. A normal spawn uses SpawnRef_2 with a one-in-three chance, otherwise SpawnRef, otherwise
 * a random _spawnPrefAlt entry. A boss spawn skips this and waits in Update until the player is
 * close, then instantiates SpawnRef once.
 */
using UnityEngine;

public class UnlockableSpawn : MonoBehaviour
{
    public GameObject SpawnObject;
    public GameObject SpawnRef;
    public GameObject SpawnRef_2;
    [SerializeField] private GameObject[] _spawnPrefAlt;
    [SerializeField] private bool _isBossSpawn;
    private Transform _transform;
    private bool _isSpawned;

    private void Start()
    {
    }

    private void Update()
    {
        if (_isBossSpawn && SpawnObject == null && !_isSpawned)
        {
            // The difference is negative once the player has passed, so the condition also holds
            // then, not only within 10 units ahead.
            if (_transform.position.x - GameController.PlayerCharacter.CachedTransform.position.x < 10)
            {
                SpawnObject = Instantiate(SpawnRef, transform.position, Quaternion.identity);
                SpawnObject.transform.parent = transform;
                _isSpawned = true;
            }
        }
    }

    private void OnEnable()
    {
        _transform = gameObject.GetComponent<Transform>();
        if (SpawnObject)
        {
            Destroy(SpawnObject.gameObject);
        }

        // Clearing the flag lets a boss spawn fire again after the object is re-enabled.
        _isSpawned = false;
        if (_isBossSpawn)
            return;
        // Integer Random.Range(1, 4) gives 1, 2 or 3, so the alternative prefab is chosen one time
        // in three.
        if (SpawnRef_2 && Random.Range(1, 4) == 3)
            SpawnObject = Instantiate(SpawnRef_2, transform.position, Quaternion.identity);
        else if (SpawnRef)
            SpawnObject = Instantiate(SpawnRef, transform.position, Quaternion.identity);
        else if (_spawnPrefAlt.Length > 0)
            SpawnObject =
                    Instantiate(_spawnPrefAlt[Random.Range(0, _spawnPrefAlt.Length)], transform.position,
                        Quaternion.identity);

        SpawnObject.transform.parent = transform;
    }
}
