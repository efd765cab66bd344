/*
 * One tracked position with its previous value and two smoothing values; the constructor sets all
 * four to the given point and the smoothing flag to true.
 */
using Microsoft.Xna.Framework;

namespace LorlaZa.SandwichComponents.Position2D
{
  public struct Position2DData
  {
    public Vector2 CurrentPosition;
    public Vector2 PreviousPosition;
    public Vector2 SmoothingOldPosition;
    public Vector2 SmoothingNewPosition;
    public bool SmoothingFlag;

    #region Constructors

    internal Position2DData(Vector2 position)
    {
      CurrentPosition = position;
      PreviousPosition = position;
      SmoothingOldPosition = position;
      SmoothingNewPosition = position;
      SmoothingFlag = true;
    }

    #endregion
  }
}
