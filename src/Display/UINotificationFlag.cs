namespace GfxUI
{
    /// <summary>
    /// Notification flag passed with driver set calls.
    /// </summary>
    public enum UINotificationFlag : uint
    {
        NOTIFY_FLAG_NONE = 0
    }
}
