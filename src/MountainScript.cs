/*
 * Scrolls a background piece along x at its own Speed plus SpeedCoef times
 * LevelController.CurSpeed, and keeps it within _destroyDist of the level controller. Outside the
 * tutorial, a piece more than that distance behind is destroyed if IsIsland; otherwise it moves 20
 * units ahead at a random height. A piece too far ahead moves 20 units behind. Reset and GoToStart
 * both return it to the position saved in Start.
 */
using UnityEngine;

public class MountainScript : MonoBehaviour
{
    private Vector3 _curPos;
    [SerializeField] private float _destroyDist = 22f;
    public LevelController LevelController;
    private Transform _lcTransform;

    private Vector3 _startPos;
    public float Speed;

// per second
    public float SpeedCoef = 0.1f; //для того что бы двигаться и по отношению к игроку тоже
    private Transform _transform;

    public bool IsIsland;
    private Vector3 _vector3x = new Vector3(1, 0, 0);
    private Vector3 _vector3y = new Vector3(0, 1, 0);
    private Vector3 _vector3z = new Vector3(0, 0, 1);

    private void Start()
    {
        _transform = transform;
        _lcTransform = LevelController.transform;
        _curPos = _transform.position;

        _startPos = _transform.position;
    }

    private void Update()
    {
        // With Speed 1, CurSpeed 10 and SpeedCoef 0.1, the piece moves 2 units per second along x.
        _transform.position += _vector3x*(Speed + LevelController.CurSpeed*SpeedCoef)*Time.deltaTime;

        // The piece counts as behind when the controller's x exceeds its own x by more than
        // _destroyDist (22 by default).
        if (_lcTransform.position.x - _transform.position.x > _destroyDist)
            if (LevelController.GameController.IsTutorial == false)
                if (IsIsland)
                {
                    Destroy(gameObject); 
                }
                else
                {
                    // The new x is 20 ahead, inside the 22 limit, so the piece is not moved again
                    // at once. Integer Random.Range gives a height offset of -10 to 9, and z is
                    // kept so draw depth stays the same.
                    _transform.position = _vector3x*(_lcTransform.position.x + 20) +
                                          _vector3y*(_lcTransform.position.y + Random.Range(-10, 10)) +
                                          _vector3z*(_transform.position.z);
                }

        // This mirrors the case above for a piece that has drifted more than _destroyDist ahead of
        // the controller.
        if (_transform.position.x - _lcTransform.position.x > _destroyDist)
        {
            if (LevelController.GameController.IsTutorial == false)
                _transform.position = _vector3x*(_lcTransform.position.x - 20) +
                                      _vector3y*(_lcTransform.position.y + Random.Range(-10, 10)) +
                                      _vector3z*(_transform.position.z);
        }
    }

    /// <summary>
    /// Does the same as GoToStart.
    /// </summary>
    public void Reset()
    {
        _transform.position = _startPos;
    }

    public void GoToStart()
    {
        _transform.position = _startPos;
    }
}
