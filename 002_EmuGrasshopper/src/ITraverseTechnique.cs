namespace Emu.Grasshopper
{
    /// <summary>
    /// Interface for different types of vertex travering in meshes.
    /// </summary>
    public interface ITraverseTechnique
    {
        /// <summary>
        /// Get mesh vertex index
        /// </summary>
        int GetCurrentVertexIndex();
        /// <summary>
        /// Get next vertex index
        /// </summary>
        int GetNextVertexIndex();
        /// <summary>
        /// Check if all vertices has been visited
        /// </summary>
        bool AllVerticesHasBeenVisited();
        /// <summary>
        /// Reset Traverser
        /// </summary>
        void ResetTraverser();
    }
}
