/*
 * Exception for professional-service errors; the three constructors pass message and inner
 * exception to Exception.
 */
using System;

namespace Main.OBJETOS
{
    public class ServicosProfissionalException : Exception
    {

        public ServicosProfissionalException() : base() { }
        public ServicosProfissionalException(string msg) : base(msg) { }
        public ServicosProfissionalException(string msg, Exception ex) : base(msg, ex) { }

    }
}
