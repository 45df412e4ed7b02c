namespace AlleTro.Timer
{
    /// <summary>
    /// Called by TimerManager when a timer runs out.
    /// </summary>
    public delegate void TimeOutEventHandler();
}
