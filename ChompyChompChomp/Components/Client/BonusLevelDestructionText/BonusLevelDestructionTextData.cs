/*
 * Pairs an entity id with a user-interface Text widget in a small value type; the constructor sets
 * both readonly fields once, and they cannot change afterwards.
 */
using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.ChompyChompChomp.Components.Client.UserInterface.UserInterfaceWidgets;

namespace LorlaZa.ChompyChompChomp.Components.Client.BonusLevelDestructionText
{
    struct BonusLevelDestructionTextData
    {
        internal readonly EntityId EntityId;
        internal readonly Text Text;

        internal BonusLevelDestructionTextData(EntityId entityId, Text text)
        {
            EntityId = entityId;
            Text = text;
        }
    }
}
