/*
 * Exception with no message or data, built only through its default constructor.
 */
using System;

namespace Emu.Internal
{
    internal class InternalException : Exception
    {
        public InternalException()
        {
        }
    }
}
