/*
 * Base for server components: creates a ServerData store of 128 items and registers it with the
 * shared GameData, through which components read each other's data.
 */
namespace LorlaZa.ChompyChompChomp.Framework {

    internal abstract class ServerComponent<T> where T : struct {
        protected readonly ServerData<T> Data;
        protected readonly GameData GameData;

        protected ServerComponent(GameData gameData) {
            this.GameData = gameData;
            this.Data = new ServerData<T>(128);
            this.GameData.AddServerData<T>(this.Data);
        }
    }
}
