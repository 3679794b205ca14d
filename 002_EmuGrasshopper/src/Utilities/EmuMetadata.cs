/*
 * Holds a single settable string Guid and nothing else.
 */
using System;

namespace Emu.Grasshopper.Utilities
{
	public class EmuMetadata
	{
		public string Guid { get; set; }

	}
}
