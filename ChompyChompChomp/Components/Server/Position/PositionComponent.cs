using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.Position
{
    /// <summary>
    /// Remembers where each entity was before it moves this frame.
    /// </summary>
    internal sealed class PositionComponent : ServerComponent<PositionData>
    {
        internal PositionComponent(GameData gameData)
            : base(gameData)
        {
        }

        internal void Update()
        {
            // The copy must be taken before any movement this frame, so this update runs ahead of
            // the movement components.
            foreach (DataItem<PositionData> position in Data)
            {
                position.Data.PreviousPosition = position.Data.Position;
            }
        }
    }
}
