namespace PririVio.Model.EventModels
{
    /// <summary>
    /// Declared in the order a message goes through: received, target found, then before and after
    /// the call.
    /// </summary>
    public enum CEFMessageLifeState
    {
        Received=0,
        FindTaget,
        BeforeInvoke,
        AfterInvoke,
        CREATED = Received,
        READYSEND = FindTaget,
        Start = BeforeInvoke,
        ExecFinished = AfterInvoke,
        Sent = AfterInvoke,
        end = AfterInvoke,
    }
}
