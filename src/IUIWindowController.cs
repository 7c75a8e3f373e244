/*
 * Window contract: manager setup, show and hide with callbacks, background toggle, depth layering,
 * destruction.
 */
using System;

public interface IUIWindowController
{
    Action OnHide { get; set; }

    Action OnShow { get; set; }

    void Initialize(UIManager manager);

    void Show();

    void Hide();

    void SetBackground(bool background);

    void Destroy();

    void SetDepth(Int32 value, UILayerType nextLayer);
}
