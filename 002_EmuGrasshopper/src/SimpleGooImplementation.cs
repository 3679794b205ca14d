using Grasshopper.Kernel.Types;
using GH_IO;
using GH_IO.Serialization;

namespace Emu.Grasshopper
{
	/// <summary>
	/// Minimal goo implementation. It always reports itself as valid, refuses every cast from or to
	/// another type, and reads and writes nothing when serialized.
	/// </summary>
	public class SimpleGooImplementation : IGH_Goo, GH_ISerializable
	{

		bool IGH_Goo.IsValid { get { return true; } }

		string IGH_Goo.IsValidWhyNot { get { return ""; } }

		string IGH_Goo.TypeDescription { get { return GetType().Name; } }

		string IGH_Goo.TypeName { get { return GetType().Name; } }

		bool IGH_Goo.CastFrom(object source)
		{
			// Nothing is copied from the source, so no cast can succeed.
			return false;
		}

		bool IGH_Goo.CastTo<T>(out T target)
		{
			target = default(T);
			return false;
		}

		/// <summary>
		/// MemberwiseClone makes a shallow copy, so any cached engine object is shared between the
		/// original and the duplicate.
		/// </summary>
		IGH_Goo IGH_Goo.Duplicate()
		{
			return (IGH_Goo)this.MemberwiseClone();
		}

		IGH_GooProxy IGH_Goo.EmitProxy()
		{
			return null;
		}

		object IGH_Goo.ScriptVariable()
		{
			return this;
		}

		bool GH_ISerializable.Read(GH_IReader reader)
		{
			return true;
		}

		bool GH_ISerializable.Write(GH_IWriter writer)
		{
			return true;
		}

	}
}
