using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shrinks cell width and horizontal spacing in proportion when the grid at its maximums is wider
/// than its parent, restoring them otherwise.
/// </summary>
public class GridScaler : MonoBehaviour
{
  [SerializeField]
  private GridLayoutGroup _grid;
  [SerializeField]
  private int _spacing;
  [SerializeField]
  private int _gridMaxCellSize;
  [SerializeField]
  private RectTransform _rectTransform;
  [SerializeField]
  private RectTransform _parentRect;
  float _maxCellSize;
  float _maxSpacingX;
  float _maxSpacingY;
  
  float _evaluatedParentWidth;
  /// <summary>
  /// The initial sizes are taken as the maximums, so the grid never grows beyond its designed
  /// layout.
  /// </summary>
  void Start()
  {
    _maxCellSize = _grid.cellSize.x;
    _maxSpacingX = _grid.spacing.x;
    _maxSpacingY = _grid.spacing.y;
  }

  void Update()
  {
    if (_evaluatedParentWidth != _parentRect.rect.width)
    {
      // The grid's width at the stored maximums, also when it is shrunk already.
      float maxWidth = _rectTransform.rect.width * _maxCellSize / _grid.cellSize.x;
      if (maxWidth > _parentRect.rect.width)
      {
        // E.g. grid 1200 wide in a 900 parent: scale 0.75, scaled from the stored maximums.
        float scale = _parentRect.rect.width / maxWidth;
        _grid.cellSize = new Vector2(_maxCellSize * scale, _grid.cellSize.y);
        _grid.spacing = new Vector2(_maxSpacingX * scale , _grid.spacing.y);
        _evaluatedParentWidth = _parentRect.rect.width;
      }
      else
      {
        _grid.cellSize = new Vector2(_maxCellSize, _grid.cellSize.y);
        _grid.spacing = new Vector2(_maxSpacingX, _grid.spacing.y);
        _evaluatedParentWidth = _parentRect.rect.width;
      }
    }
  }
}
