/*
 * Exception for cash register errors, with the three usual constructors passing the message and
 * inner exception to Exception.
 */
using System;

namespace Main.OBJETOS
{
    public class CaixaException : Exception
    {
        public CaixaException()
        {
        }

        public CaixaException(string msg)
            : base(msg)
        {
        }

        public CaixaException(string msg, Exception ex)
            : base(msg, ex)
        {
        }
    }
}
