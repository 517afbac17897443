namespace Caltavex.Utils
{
    /// <summary>Handles an event that carries no data.</summary>
    public delegate void ActionHandler();

    /// <summary>Handles an event that carries one value.</summary>
    public delegate void ActionHandler<T>(T arg);
}
