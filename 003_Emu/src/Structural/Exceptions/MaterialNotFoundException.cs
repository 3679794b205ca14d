/*
 * Exception reporting a missing material by index; the integer constructor turns the index into
 * text and reuses the string constructor's message.
 */
using Emu.Structural.CrossSection;
using System;

namespace Emu.Structural.Exceptions
{
    public class MaterialNotFoundException : Exception
    {
        public MaterialNotFoundException(int index) : this(index.ToString())
        {
        }

        public MaterialNotFoundException(string index) : base($"The material with the index {index} was not found")
        {

        }
    }
}
