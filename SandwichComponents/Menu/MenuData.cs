/*
 * Contract for a menu item's activation, selection handoff that takes the previous or next index,
 * item id and per-frame update.
 */
namespace LorlaZa.SandwichComponents.Menu {
    internal interface MenuData {
        bool Active { get; }

        void Activate();

        void Deactivate();

        void Deselect(int next);

        void Select(int previous);

        void SetItemId(int itemId);

        void Update(float elapsedTime);
    }
}
