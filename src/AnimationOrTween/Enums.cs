namespace AnimationOrTween
{
    /// <summary> Tween direction: forward or backward </summary>

    public enum Direction
    {
        /// <summary>
        /// Signed values let direction multiply tween progress; Toggle is 0 and flips the current
        /// direction.
        /// </summary>
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    /// <summary> When the tween finishes, object can become disabled. </summary>

    public enum DisableCondition
    {
        /// <summary>
        /// Sign matches Direction, so the disable is tied to finishing in that direction.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }

    /// <summary> When the tween gets enabled, object can be made visible, reset, or played. </summary>

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
        IgnoreDisabledState = 2,
    }

    /// <summary> Where the user interaction causes the tween to play. </summary>

    public enum Trigger
    {
        OnClick,
        OnHover,
        OnPress,
        /// <summary>
        /// True and False variants fire on just one edge of the state change, unlike the plain
        /// trigger.
        /// </summary>
        OnHoverTrue,
        OnHoverFalse,
        OnPressTrue,
        OnPressFalse,
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse,
    }
}
