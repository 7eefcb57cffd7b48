namespace DralaVia.Pooling
{
    /// <summary>
    /// A component of a pooled object: the ObjectPoolingManager calls Initialize when it hands the object out
    /// and Deactivate when it takes it back.
    /// </summary>
    public interface iPoolable
    {
        /// <summary>
        /// Called after activation, only if this component's object is active.
        /// </summary>
        void Initialize();
        void Deactivate();
    }
}
