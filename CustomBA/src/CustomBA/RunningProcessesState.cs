namespace CustomBA
{
    /// <summary>
    /// Whether the processes listed by <see cref="RunningProcessesViewModel"/> still run or have been stopped.
    /// </summary>
    public enum RunningProcessesState
    {
        Running,
        Stopped
    }
}
