/*
 * Labels a celestial map node with its resource name, adding " (locked)" and disabling the button
 * while the node is locked. It builds its Text, canvas group and button in AwakeBehavior. It
 * refreshes the label every frame, so lock changes show without any event. Pressing the button
 * asks MapManager to select the node through the hierarchy.
 */
using BellaLix;
using RSG;
using UnityEngine.UI;
using UserInterface_Old;

namespace MapSystem
{
    /// <summary>
    /// A celestial node's label on the map: its name (and whether it is locked); pressing it selects the node.
    /// </summary>
    public class CelestialMapNodeOverlay : MapNodeOverlay
    {
        protected UIButton _button;
        protected Text _text;
        protected UICanvasGroup _canvasGroup;

        public override void Initialize(MapNode node)
        {
            base.Initialize(node);

            // Names the overlay's GameObject after the resource; the node must be a
            // CelestialMapNode, or the cast gives null and this throws.
            name = (node as CelestialMapNode).resource.name;
            UpdateText();
        }

        public IPromise Show()
        {
            return _canvasGroup.visibility.Show();
        }

        public IPromise Hide()
        {
            return _canvasGroup.visibility.Hide();
        }

        protected void UpdateText()
        {
            // Re-read each frame from Update, e.g. "Mars" becomes "Mars (locked)" with the button
            // disabled while the node is locked.
            bool locked = node.lockedState == MapNode.LockedState.Locked;
            _text.text = locked ? (node as CelestialMapNode).resource.name + " (locked)" : (node as CelestialMapNode).resource.name;
            _button.interactable = !locked;
        }

        protected void OnButtonClicked()
        {
            Singleton<MapManager>.instance.SelectNodeThroughHierarchyAnimated(node);
        }

        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();

            // The components are added at runtime, so the overlay object needs none on its prefab.
            _text = gameObject.AddComponent<Text>();
            _canvasGroup = gameObject.AddComponent<UICanvasGroup>();
            _button = gameObject.AddComponent<UIButton>();
            // The button is wired once here; Initialize may run again on a pooled overlay without
            // rewiring.
            _button.callback = OnButtonClicked;
        }

        protected void Update()
        {
            UpdateText();
        }
    }
}
