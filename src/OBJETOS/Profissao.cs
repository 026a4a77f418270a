/*
 * A profession record with an id and a description, plus an exception type that carries a message
 * and an optional inner exception.
 */
using System;

namespace Main.OBJETOS
{
    public class Profissao
    {
        public long id { get; set; }
        public string descricao { get; set; }
    }

    public class ProfissaoException : Exception
    {
        public ProfissaoException(string msg) : base(msg)
        {
        }

        public ProfissaoException(string msg, Exception ex)
            : base(msg, ex)
        {
        }
    }
}
