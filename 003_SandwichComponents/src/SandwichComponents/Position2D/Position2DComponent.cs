/*
 * Stores 2D positions that other components reference by id. Ids from AddPlayer are also recorded,
 * so StorePreviousPosition copies current to previous only for those entries.
 * InitialiseSmoothingPositions instead resets both smoothing values of every stored entry to its
 * current position.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LorlaZa.SandwichComponents.Position2D
{
  public sealed class Position2DComponent : Component<Position2DData>
  {
    #region Fields

    private readonly List<int> players;

    #endregion

    #region Constructors

    public Position2DComponent()
    {
      players = new List<int>();
    }

    #endregion

    #region Methods

    public override void Initialise()
    {
      base.Initialise();

      // Player ids are dropped together with the data, since base.Initialise resets the count and
      // later adds reuse ids from 0.
      players.Clear();
    }

    public int Add(Vector2 position)
    {
      return AddComponentData(new Position2DData(position));
    }

    public void SetPosition(int id, Vector2 value)
    {
      Data[id].CurrentPosition = value;
    }

    public void StorePreviousPosition()
    {
      // Data is an array of structs, so writes go through the array element rather than a copy of
      // the struct.
      var position = Data;

      foreach (int id in players)
      {
        position[id].PreviousPosition = position[id].CurrentPosition;
      }
    }


    public int AddPlayer(Vector2 position)
    {
      var id = AddComponentData(new Position2DData(position));

      players.Add(id);

      return id;
    }

    public void SetSmoothingOldPosition(int id, Vector2 value)
    {
      Data[id].SmoothingOldPosition = value;
    }

    public void SetSmoothingNewPosition(int id, Vector2 value)
    {
      Data[id].SmoothingNewPosition = value;
    }

    public void InitialiseSmoothingPositions()
    {
      var position = Data;

      int numberOfItems = NumberOfItems;

      for (int i = 0; i < numberOfItems; i++)
      {
        position[i].SmoothingNewPosition = position[i].SmoothingOldPosition = position[i].CurrentPosition;
      }
    }

    public void SetSmoothingFlag(int id, bool value)
    {
      Data[id].SmoothingFlag = value;
    }

    #endregion
  }
}
