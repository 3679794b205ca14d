namespace Emu.Structural.MatrixStiffness
{
    /// <summary>
    /// A degree of freedom: its row in the global stiffness matrix and the direction it acts in.
    /// </summary>
    public class Dof
    {
        public Dof(int index, DofType type)
        {
            Index = index;
            DofType = type;
        }

        public int Index { get; }

        public DofType DofType { get; }
    }
}
