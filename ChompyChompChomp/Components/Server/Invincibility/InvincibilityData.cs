/*
 * Per-entity invincibility state, created switched off with no time remaining.
 */
namespace LorlaZa.ChompyChompChomp.Components.Server.Invincibility
{
    using Framework;

    internal struct InvincibilityData
    {
        internal readonly EntityId EntityId;

        internal bool Activated;

        internal float TimeRemaining;

        internal InvincibilityData(EntityId entityId)
        {
            EntityId = entityId;
            Activated = false;
            TimeRemaining = 0.0f;
        }
    }
}
