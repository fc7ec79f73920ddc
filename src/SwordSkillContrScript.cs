using UnityEngine;

/// <summary>
/// The sword skill's scene object; GameController only holds a reference to it.
/// </summary>
public class SwordSkillContrScript : MonoBehaviour
{
}
