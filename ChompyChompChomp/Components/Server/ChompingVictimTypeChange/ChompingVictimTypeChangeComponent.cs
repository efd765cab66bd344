/*
 * Advances an entity's chomping-victim type through a cyclic list whenever its TypeChanged flag is
 * set. It then clears the flag, so each request moves exactly one step and writes the new type to
 * the entity's ChompingVictimData.
 */
using LorlaZa.ChompyChompChomp.Components.Server.ChompingVictim;
using LorlaZa.ChompyChompChomp.Framework;

namespace LorlaZa.ChompyChompChomp.Components.Server.ChompingVictimTypeChange
{
    internal sealed class ChompingVictimTypeChangeComponent : ServerComponent<ChompingVictimTypeChangeData>
    {
        internal ChompingVictimTypeChangeComponent(GameData gameData)
            : base(gameData)
        {
        }

        internal void Update()
        {
            foreach (DataItem<ChompingVictimTypeChangeData> chompingVictimTypeChangeDataItem in Data)
            {
                if (chompingVictimTypeChangeDataItem.Data.TypeChanged)
                {
                    chompingVictimTypeChangeDataItem.Data.CurrentTypeIndex++;
                    // Wraps the index: with three types, index 2 becomes 3 and then 0, so the list
                    // repeats in order.
                    chompingVictimTypeChangeDataItem.Data.CurrentTypeIndex %= chompingVictimTypeChangeDataItem.Data.Types.Length;
                    GameData.Get<ChompingVictimData>(chompingVictimTypeChangeDataItem.Data.EntityId).Data.Type = chompingVictimTypeChangeDataItem.Data.Types[chompingVictimTypeChangeDataItem.Data.CurrentTypeIndex];
                    chompingVictimTypeChangeDataItem.Data.TypeChanged = false;
                }
            }
        }
    }
}
