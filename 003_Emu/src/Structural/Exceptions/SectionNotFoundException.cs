/*
 * Exception reporting a missing cross-section by index; the integer constructor formats the number
 * and passes it to the string constructor.
 */
using Emu.Structural.CrossSection;
using System;

namespace Emu.Structural.Exceptions
{
    public class SectionNotFoundException : Exception
    {
        public SectionNotFoundException( string index) : base($"The section with the index {index} was not found")
        {
        }

        public SectionNotFoundException(int index) : this(index.ToString())
        {
        }
    }
}
