// Stand-in for the CAD host's GH_IO serialization interfaces (Grasshopper), not the real one.
namespace GH_IO
{
    using GH_IO.Serialization;

    /// <summary>An object that can write itself to and read itself from an archive chunk.</summary>
    public interface GH_ISerializable
    {
        bool Read(GH_IReader reader);
        bool Write(GH_IWriter writer);
    }
}

namespace GH_IO.Serialization
{
    /// <summary>Archive chunk that is read from. The stand-in persists nothing.</summary>
    public interface GH_IReader { }

    /// <summary>Archive chunk that is written to. The stand-in persists nothing.</summary>
    public interface GH_IWriter { }
}
