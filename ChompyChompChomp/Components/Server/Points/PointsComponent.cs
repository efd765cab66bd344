/*
 * On the frame the world entity's wave controller reports a new wave, tells every points item to
 * start it, passing whether it is a bonus round.
 */
namespace LorlaZa.ChompyChompChomp.Components.Server.Points {
    using Framework;

    using WaveController;

    internal sealed class PointsComponent : ServerComponent<PointsData> {
        internal PointsComponent(GameData gameData) : base(gameData) {
        }

        internal void Update() {
            DataItem<WaveControllerData> waveController = this.GameData.Get<WaveControllerData>(this.GameData.WorldEntityId);

            foreach (DataItem<PointsData> points in this.Data) {
                if (waveController.Data.NewWave) {
                    points.Data.NewWave(waveController.Data.BonusRound);
                }
            }
        }
    }
}
