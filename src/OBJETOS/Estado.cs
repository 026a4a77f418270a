/*
 * Holds the id, sigla and nome of an Estado, together with an EstadoException that offers the
 * three usual Exception constructors.
 */
using System;

namespace Main.OBJETOS
{
    public class Estado
    {
        public Int64 id { get; set; }
        public String sigla { get; set; }
        public String nome { get; set; }
    }

    public class EstadoException : Exception
    {
        public EstadoException()
        {
        }

        public EstadoException(String msg)
            : base(msg)
        {
        }

        public EstadoException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

    }
}
