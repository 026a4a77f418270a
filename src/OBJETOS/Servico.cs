/*
 * Holds a service's code, description, price and default commission rate, together with an
 * exception type for service errors.
 */
using System;

namespace Main.OBJETOS
{
    public class Servico
    {
        private string _descricao = "";

        public long id { get; set; }
        public long codigo { get; set; }
        /// <summary>
        /// Reads return uppercase, so "corte" reads back as "CORTE"; a null stays null, and an
        /// unset description reads as empty.
        /// </summary>
        public string descricao { get { return this._descricao?.ToUpper(); } set { this._descricao = value; } }
        public float valor { get; set; }
        public float taxa_comissao { get; set; }
    }

    public class ServicoException : Exception
    {
        public ServicoException() { }
        public ServicoException(string msg) : base(msg) { }
        public ServicoException(string msg, Exception ex) : base(msg, ex) { }
    }
}
