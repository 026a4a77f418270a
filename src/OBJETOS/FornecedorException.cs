/*
 * Supplier-specific exception type whose three constructors each pass their arguments straight to
 * the base Exception.
 */
using System;
using System.Xml.Serialization;

namespace Main.OBJETOS
{
    public class FornecedorException : Exception
    {
        public FornecedorException()
            : base()
        {
        }
        public FornecedorException(String msg)
            : base(msg)
        {
        }
        public FornecedorException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
