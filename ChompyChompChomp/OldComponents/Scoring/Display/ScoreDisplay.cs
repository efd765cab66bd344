/*
 * Contract for a score display that is told of eaten targets, pick-ups gained and used, score
 * changes and frame time.
 */
namespace LorlaZa.ChompyChompChomp.OldComponents.Scoring.Display {
    internal interface ScoreDisplay {
        void AteTarget(int playerId, int targetId);

        void PickedUpPickUp(int playerId, string texture);

        void SetScore(int playerId, int score);

        void Update(float elapsedTime);

        void UsedPickUp(int playerId);
    }
}
